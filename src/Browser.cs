/*
 * Loads named survey links from bfdata.xml in the working directory and opens each link in the
 * browser at most once. A missing file leaves both dictionaries empty, so every OpenNamedURL call
 * then does nothing.
 */
using UnityEngine;
using System.IO;
using System.Xml;
using System.Collections.Generic;



public class Browser 
{
	public Dictionary<string, string> _links = new Dictionary<string, string>();
	public Dictionary<string, bool> _linksTriggered = new Dictionary<string, bool>();


	public Browser()
	{
		string pathselected = Directory.GetCurrentDirectory();


		if(!File.Exists(pathselected + "/bfdata.xml"))
		{
			Debug.Log("FILE DOES NOT EXIST: " + pathselected + "/bfdata.xml");
			return;
		}

		XmlDocument doc = new XmlDocument ();
		// With no resolver, loading does not fetch external DTDs or entities.
		doc.XmlResolver = null;
		doc.Load(pathselected + "/bfdata.xml");

		XmlNodeList elements = doc.GetElementsByTagName("surveylink");

		foreach(XmlNode nod in elements)
		{
			string lname = nod.Attributes.GetNamedItem("name").Value;
			string lurl = nod.Attributes.GetNamedItem("url").Value;
			// A repeated name makes Dictionary.Add throw, which ends the load.
			_links.Add(lname, lurl);
			_linksTriggered.Add(lname, false);

		}
	}


	public void OpenNamedURL(string name)
	{
		if(!_links.ContainsKey(name))
		{
			return;
		}

		if(!_linksTriggered[name])
		{
			Application.OpenURL(_links[name]);
			_linksTriggered[name] = true;
		}

	}


}
