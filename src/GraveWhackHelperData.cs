/*
 * Holds one town's settings for a helper: a bonus time and a table mapping a zombie count to a
 * percentage chance. The settings are loaded from and saved to whackhelper_<townID> XML. Load
 * expects a properties child followed by a chances child. It replaces the table each time, and
 * Save writes one chance element per entry.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using UnityEngine;
using System.Globalization;

public class GraveWhackHelperData
{
	/// <summary>
	/// Stays -1 until Load or the setter sets it, and Save uses it in the file name.
	/// </summary>
	private int		_townID;		
	
	// bonus time for choppin when wife there - in seconds
	private float 	_bonusTime; 
	
	// key: zombie count, value: percentage of wife chance
	private Dictionary<int,int> _chances; 
	
	/*-------------------------------------------------------------------------------------------*/	
	
	public GraveWhackHelperData()
	{
		_townID = -1;
		_bonusTime = 0.0f;
		_chances = new Dictionary<int, int>();
	}
	
	public int TownID 
	{
	    get { return _townID; }
		set { _townID = value; }
		
	}
	
	public float BonusTime
	{
	    get { return _bonusTime; }
		set { _bonusTime = value; }
		
	}
	
	public Dictionary<int, int> Chances
	{
	    get { return _chances; }
		set { _chances = value; }
	}
	
	/*-------------------------------------------------------------------------------------------*/
	
	public void Load(int id)
	{		
		_townID = id;
        
		XmlNodeList nodes = XMLReaderUtils.GetMainNodesUtf8Xml("Data/GraveWhackHelperData/whackhelper_" + _townID, "GraveWhackHelperData");
		// On an empty result it logs and returns, keeping the earlier bonus time and chances.
		if (nodes.Count == 0)
		{
			Debug.Log("Loading of file " + id + " was cancelled, no nodes seen");
			return;
		}
		
		XmlNode propertiesNode = nodes[0].ChildNodes[0];
		XmlNode chancesNode = nodes[0].ChildNodes[1];
		
		_bonusTime = float.Parse(propertiesNode.Attributes.GetNamedItem("bonus_time").Value, CultureInfo.InvariantCulture);
		
		// Cleared first, so no entries from an earlier load remain; Add throws if a count appears
		// twice in the file.
		_chances.Clear();
		for (int iterator = 0; iterator < chancesNode.ChildNodes.Count; ++iterator)
		{
			// For example, <chance count="3" percentage="40"/> stores the entry 3 → 40.
			int zombieCount = int.Parse(chancesNode.ChildNodes[iterator].Attributes.GetNamedItem("count").Value);
			int percentage	= int.Parse(chancesNode.ChildNodes[iterator].Attributes.GetNamedItem("percentage").Value);
			
			_chances.Add(zombieCount, percentage);            
		}
	}

	public void Save()
	{
	    XmlWriterSettings settings = new XmlWriterSettings();
        settings.Indent = true;

        settings.Encoding = Encoding.UTF8;     			

		string filepath = "Assets/Game/Resources/Data/GraveWhackHelperData/whackhelper_" + _townID + ".xml";
		
		XmlWriter writer = XmlWriter.Create(filepath, settings);

        try
        {

            writer.WriteStartDocument();
            writer.WriteStartElement("GraveWhackHelperData");
        
            writer.WriteStartElement("properties");
            // town_id is written, but Load takes the ID from its argument instead.
            WriterUtils.WriteAttribute(writer, "town_id",  _townID.ToString());
            WriterUtils.WriteAttribute(writer, "bonus_time", _bonusTime.ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();   
        
            writer.WriteStartElement("chances");        
            // Writes one chance element per table entry, so Load can rebuild the same pairs.
            foreach (int chanceZombieCount in _chances.Keys)
            {
                writer.WriteStartElement("chance");
                WriterUtils.WriteAttribute(writer, "count", chanceZombieCount.ToString()); 
                WriterUtils.WriteAttribute(writer, "percentage", _chances[chanceZombieCount].ToString());            
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        
            writer.WriteEndElement();  
        }
        finally
         {
            writer.Close();
         }    
	
	}
	
}
