/*
 * Keeps string key-value pairs in memory and moves them to and from an XML file. GameAppData is
 * the store, and its int and float accessors convert to and from the stored strings.
 * GameAppDataReader empties the store it was given and then refills it from the key and value
 * attributes of each entry element. GameAppDataWriter walks the same store and writes it back as
 * one data element holding an entry per pair. Both build the file path by joining the location and
 * the file name with a slash.
 */
using System;
using System.Text;
using System.Xml;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Enumerating yields the dictionary's own pairs, which is how the writer reaches every stored key.
/// </summary>
class GameAppData : IEnumerable<KeyValuePair<string, string>> {
	private IDictionary<string, string> dataMap;

	public GameAppData() {
		dataMap = new Dictionary<string, string>();
	}

	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
		return GetEnumerator();
	}

	public void SetString(string key, string value) {
		dataMap.Remove(key); // Make sure we remove it first because it does not update the value of an existing element.
		dataMap.Add(key, value);
	}

	/// <summary>
	/// A missing key returns the default, which is an empty string unless the caller passes one.
	/// </summary>
	public string GetString(string key, string defaultValue = "") {
		if (!HasKey(key)) {
			return defaultValue;
		}
		return dataMap[key];
	}
	
	public void SetInt(string key, int value) {
		SetString(key, value.ToString());
	}

	/// <summary>
	/// The default only covers a missing key. A stored value such as "4.5" makes Int32.Parse throw
	/// a FormatException. SetInt(key, 42) stores "42", which reads back as 42.
	/// </summary>
	public int GetInt(string key, int defaultValue = 0) {
		if (!HasKey(key)) {
			return defaultValue;
		}
		string stringValue = GetString(key, string.Empty);
		return Int32.Parse(stringValue);
	}
	
	/// <summary>
	/// ToString here and float.Parse in GetFloat both use the current culture's number format.
	/// </summary>
	public void SetFloat(string key, float value) {
		SetString(key, value.ToString());
	}
	
	public float GetFloat(string key, float defaultValue) {
		if (!HasKey(key)) {
			return defaultValue;
		}
		string stringValue = GetString(key, string.Empty);
		return float.Parse(stringValue);
	}
	
	public bool HasKey(string key) {
		return dataMap.ContainsKey(key);
	}

	public void DeleteKey(string key) {
		dataMap.Remove(key);
	}
	
	public void DeleteAll() {
		dataMap.Clear();
	}

	public IEnumerator<KeyValuePair<string, string>> GetEnumerator() {
		return dataMap.GetEnumerator();
	}
}

class GameAppDataReader {
	private GameAppData appData;
	private string appDataLocation;
	private string appDataFileName;

	public GameAppDataReader(GameAppData appData, string appDataLocation, string appDataFileName) {
		this.appData = appData;
		this.appDataLocation = appDataLocation;
		this.appDataFileName = appDataFileName;
	}

	public void Execute() {
		// Clearing first means a missing file leaves the store empty rather than keeping keys from
		// an earlier read.
		appData.DeleteAll();

		if (!File.Exists(appDataLocation + "/" + appDataFileName)) {
			return;
		}

		string xmlString = File.ReadAllText(appDataLocation + "/" + appDataFileName);
		
		XmlDocument xmlDocument = new XmlDocument();   // Create an XML document object
		// With no resolver, external entities and DTDs referenced by the file are not fetched
		// while loading.
		xmlDocument.XmlResolver = null;
		xmlDocument.LoadXml(xmlString); // Load the XML document from the specified file
		
		// Get a list of all elements in the record
		XmlNodeList nodeList;
		// GetElementsByTagName matches entry elements at any depth, not only direct children of
		// the root.
		nodeList = xmlDocument.GetElementsByTagName("entry");
		
		// Add every element to AppData
		foreach (XmlNode node in nodeList) {
			// GetNamedItem returns null when an attribute is absent, so an entry without key or
			// value throws here. A repeated key keeps the value of its last entry, because
			// SetString replaces the earlier one.
			string key = node.Attributes.GetNamedItem("key").Value;
			string value = node.Attributes.GetNamedItem("value").Value;			
			appData.SetString(key, value);
		}
	}
}

class GameAppDataWriter
{
	private GameAppData appData;
	private string appDataLocation;
	private string appDataFileName;

	public GameAppDataWriter(GameAppData appData, string appDataLocation, string appDataFileName) {
		this.appData = appData;
		Assertion.AssertNotNull(this.appData, "appData");
		
		this.appDataLocation = appDataLocation;
		this.appDataFileName = appDataFileName;
		
		// The directory is created up front so that XmlWriter.Create in Execute has a folder to
		// write into.
		if (!Directory.Exists(appDataLocation)) {
			Directory.CreateDirectory(appDataLocation);
		}
	}
	
	public void Execute() {

		// Create an XML Writer
		XmlWriterSettings settings = new XmlWriterSettings();
		settings.Indent = true;
		settings.Encoding = Encoding.UTF8;
		// XmlWriter.Create replaces any existing file at this path.
		XmlWriter writer = XmlWriter.Create(appDataLocation + "/" + appDataFileName, settings);

		try {
			writer.WriteStartDocument();
			writer.WriteStartElement("data");
			
			foreach (KeyValuePair<string, string> pair in appData) {
				writer.WriteStartElement("entry");
				WriterUtils.WriteAttribute(writer, "key", pair.Key);
				WriterUtils.WriteAttribute(writer, "value", pair.Value);
				writer.WriteEndElement();
			}
			
			writer.WriteEndElement();
			writer.WriteEndDocument();
		} finally {
			// Closing inside finally releases the file handle even when a write throws part way
			// through.
			writer.Close(); // Close the document
		}
	}
}
