/*
 * Loads XML text from Unity Resources, trims anything before the first '<', parses it and returns
 * selected nodes. Four methods repeat that load-and-parse step and differ in the nodes they return
 * and in what they log or return for a missing resource. GetChildNodes only filters an existing
 * node.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

internal class XMLReaderUtils
{
	public XMLReaderUtils ()
	{
	}

	public static List<XmlNode> ParseXMLByElementName(string toParse, string tag, string elementname)
	{
		// The path is relative to a Resources folder and has no extension; the asset is loaded
		// twice, once for this check and once for its text.
		if (Resources.Load(toParse) == null)
		{
			Debug.Log("FAIL:" + toParse);
		}
						
		string xmlString = Resources.Load(toParse).ToString(); //make sure the path is within your Resources folder
		
		// Drops leading characters, such as a byte order mark, that would make LoadXml reject the
		// text; one stray character puts '<' at index 1, and the text is cut from there. Index 0
		// or -1 leaves it unchanged.
		int illegalStart = xmlString.IndexOf('<');
		if (illegalStart > 0)
		{
			xmlString = xmlString.Substring(illegalStart, xmlString.Length - illegalStart);
		}
		
		XmlDocument xmlDoc = new XmlDocument();
		
		xmlDoc.LoadXml(xmlString);
		
		List<XmlNode> parsedList = new List<XmlNode>();
		
		XmlNodeList list1 = xmlDoc.GetElementsByTagName(tag);
		// Every element named tag anywhere in the document is searched, but only its direct
		// children named elementname are kept, in document order.
		foreach (XmlNode node1 in list1)
		{
			foreach (XmlNode node2 in node1)
			{
				if (elementname.Equals(node2.Name))
				{
					parsedList.Add (node2);			
				}
			}
		}
		
		return parsedList;
	}
	
	public static Dictionary<string, XmlNode> ParseXMLByElementNameMap (string toParse, string tag, string elementname)
	{
		if (Resources.Load(toParse) == null)
		{
			Debug.Log("FAIL:" + toParse);
		}
						
		string xmlString = Resources.Load(toParse).ToString(); //make sure the path is within your Resources folder
		
		int illegalStart = xmlString.IndexOf('<');
		if (illegalStart > 0)
		{
			xmlString = xmlString.Substring(illegalStart, xmlString.Length - illegalStart);
		}
		
		XmlDocument xmlDoc = new XmlDocument();
		
		xmlDoc.LoadXml(xmlString);
		
		Dictionary<string, XmlNode> parsedDictionary = new Dictionary<string, XmlNode>();
		
		XmlNodeList list1 = xmlDoc.GetElementsByTagName(tag);
		foreach (XmlNode node1 in list1)
		{
			foreach (XmlNode node2 in node1)
			{
				if (elementname.Equals(node2.Name))
				{
					// Keyed by the Name attribute with a capital N; two matching children with the
					// same Name make Dictionary.Add throw.
					parsedDictionary.Add (node2.Attributes.GetNamedItem ("Name").Value, node2);
				}
			}
		}
		
		return parsedDictionary;
	}
	
	public static XmlNodeList GetMainNodes (string toParse, string tag)
	{
		if (Resources.Load(toParse) == null)
		{
			Debug.LogError("FAIL:" + toParse);
		}
						
		string xmlString = Resources.Load(toParse).ToString(); //make sure the path is within your Resources folder
		
		int illegalStart = xmlString.IndexOf('<');
		if (illegalStart > 0)
		{
			xmlString = xmlString.Substring(illegalStart, xmlString.Length - illegalStart);
		}
		
		XmlDocument xmlDoc = new XmlDocument();
		
		xmlDoc.LoadXml(xmlString);
		
		XmlNodeList topNodesList =  xmlDoc.GetElementsByTagName(tag);
		
		return topNodesList;
	}
	
	public static List<XmlNode> GetChildNodes (XmlNode main, string tag)
	{
		List<XmlNode> specificChildNodes = new List<XmlNode>();
													
		foreach (XmlNode childNode in main.ChildNodes)
		{
			// Matches direct children only, by exact, case-sensitive name.
			if (childNode.Name.Equals(tag))
			{
				specificChildNodes.Add (childNode);			
			}
		}	
		
		return specificChildNodes;
	}
	
	public static XmlNodeList GetMainNodesUtf8Xml (string toParse, string tag)
	{
		// Unlike the other loaders, this returns null for a missing resource, so callers must
		// check for it.
		if (Resources.Load(toParse) == null)
		{
			Debug.LogWarning("Missing XML :" + toParse);
			return null;
		}
						
		string xmlString = Resources.Load(toParse).ToString(); //make sure the path is within your Resources folder
		
		int illegalStart = xmlString.IndexOf('<');
		if (illegalStart > 0)
		{
			xmlString = xmlString.Substring(illegalStart, xmlString.Length - illegalStart);
		}
		
		XmlDocument xmlDoc = new XmlDocument();
		
		xmlDoc.LoadXml(xmlString);
		
		XmlNodeList topNodesList =  xmlDoc.GetElementsByTagName(tag);
		
		return topNodesList;
	}
}
