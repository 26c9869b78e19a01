// Stand-in for the Hashtable-based XMLParser/XMLNode/XMLNodeList script (read through System.Xml).
using System.Collections;
using System.Xml;

// Parse gives the document as nested tables: each element is an XMLNode whose "@name" keys hold
// its attributes, "_text" its text and each child element name an XMLNodeList of those children.
// The root table holds the document element under its name, e.g. nodes["spritedata"][0].
public class XMLParser
{
	public XMLNode Parse(string content)
	{
		XmlDocument doc = new XmlDocument();
		int start = content.IndexOf('<');
		doc.LoadXml(start > 0 ? content.Substring(start) : content);
		XMLNode root = new XMLNode();
		Add(root, doc.DocumentElement);
		return root;
	}

	static void Add(XMLNode parent, XmlElement element)
	{
		XMLNode node = new XMLNode();
		foreach (XmlAttribute a in element.Attributes) node["@" + a.Name] = a.Value;
		string text = null;
		foreach (XmlNode child in element.ChildNodes)
		{
			if (child is XmlElement) Add(node, (XmlElement)child);
			else if (child is XmlText || child is XmlCDataSection) text += child.Value;
		}
		if (text != null) node["_text"] = text;
		XMLNodeList list = parent[element.Name] as XMLNodeList;
		if (list == null)
		{
			list = new XMLNodeList();
			parent[element.Name] = list;
		}
		list.Add(node);
	}
}

public class XMLNode : Hashtable
{
}

public class XMLNodeList : ArrayList
{
}
