/*
 * Holds the setup of one feeding microgame: a time limit, plus the food type at each plate
 * position and at each menu position, and moves it to and from an XML file named by its ID. Load
 * reads through XMLReaderUtils from a path with no folder prefix or extension, and Save writes to
 * an Assets path ending in ".xml", with the same feeding_<id> name. Both expect the root's
 * children in a fixed order: Properties, then Plate, then Menu. Reset gives defaults before Load
 * fills in the file's values.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using System.Text;
using System.Globalization;

using UnityEngine;


public class FeedingGameData
{	
	/// <summary>
	/// Stays -1 until Load or the setter sets it, and Save puts it into the file name as it stands.
	/// </summary>
	private int _feedingGameDataID = -1;
	
	// time before zombie will leave bad food - in seconds
	private float					_gameTime = 0; 
	
	// key: position, value: type
	private Dictionary<FoodItemPos,FoodItemType> _foodsOnPlate = null; 
	private Dictionary<FoodMenuItemPos,FoodItemType> _foodsOnMenu = null;
	
	/*-------------------------------------------------------------------------------------------*/	
	
	public FeedingGameData()
	{
		_feedingGameDataID = -1;
		_foodsOnPlate = new Dictionary<FoodItemPos, FoodItemType>();
		_foodsOnMenu = new Dictionary<FoodMenuItemPos, FoodItemType>();
	}
	
	public int feedingGameDataID
	{
	    get { return _feedingGameDataID; }
		set { _feedingGameDataID = value; }
		
	}
	
	public float gameTime
	{
	    get { return _gameTime; }
		set { _gameTime = value; }
		
	}
	
	public Dictionary<FoodItemPos, FoodItemType> foodsOnPlate
	{
	    get { return _foodsOnPlate; }
		set { _foodsOnPlate = value; }
	}
	public Dictionary<FoodMenuItemPos, FoodItemType> foodsOnMenu
	{
	    get { return _foodsOnMenu; }
		set { _foodsOnMenu = value; }
	}
	
	/*-------------------------------------------------------------------------------------------*/
	public void Reset()
	{
		// The default time is 10 seconds here, unlike the 0 that the field starts with.
		_gameTime = 10.0f;
		_foodsOnPlate.Clear();
		_foodsOnMenu.Clear();
	}
	
	public void Load(int id)
	{
		// The ID is replaced before the file is checked, so a failed load still leaves the new ID
		// in place.
		_feedingGameDataID = id;
		  
		XmlNodeList nodes = XMLReaderUtils.GetMainNodesUtf8Xml("Data/MicrogameData/feeding_" + _feedingGameDataID, "FeedingGame");
		if (nodes == null || nodes.Count == 0)
		{
			// On failure the plate, menu and time keep the values they had before the call.
			Debug.LogError("Loading of file " + id + " was cancelled, no nodes seen");
			return;
		}
		
		// Runs only after the file check, so a missing file does not wipe the current data.
		Reset();
		
		// Children are taken by position, not by name, so the file must keep Save's order of
		// Properties, Plate, Menu.
		XmlNode propertyNode = nodes[0].ChildNodes[0];
		XmlNode plateNode = nodes[0].ChildNodes[1];
		XmlNode menuNode = nodes[0].ChildNodes[2];
		
		// Parsing with the invariant culture matches the way Save formats the time, so a dot is
		// always the decimal separator.
		_gameTime = float.Parse(propertyNode.Attributes.GetNamedItem("time").Value, CultureInfo.InvariantCulture);
		
		for (int iterator = 0; iterator < plateNode.ChildNodes.Count; ++iterator)
		{
			// The position is parsed from the enum name that Save writes with ToString;
			// Dictionary.Add throws if a position appears twice.
			_foodsOnPlate.Add((FoodItemPos) Enum.Parse(typeof(FoodItemPos), plateNode.ChildNodes[iterator].Attributes.GetNamedItem("position").Value), 
			                 FoodItem.GetType(plateNode.ChildNodes[iterator].Attributes.GetNamedItem("type").Value));            
		}
		
		for (int iterator = 0; iterator < menuNode.ChildNodes.Count; ++iterator)
		{
			_foodsOnMenu.Add((FoodMenuItemPos) Enum.Parse(typeof(FoodMenuItemPos), menuNode.ChildNodes[iterator].Attributes.GetNamedItem("position").Value), 
			                 FoodItem.GetType(menuNode.ChildNodes[iterator].Attributes.GetNamedItem("type").Value));            
		}

	}
	
	public void Save()
	{
	     XmlWriterSettings settings = new XmlWriterSettings();
         settings.Indent = true;

         settings.Encoding = Encoding.UTF8;        
		
		// The file name has the same feeding_<id> form that Load reads.
		string filepath = "Assets/Game/Resources/Data/MicrogameData/feeding_" + _feedingGameDataID + ".xml";
		
		XmlWriter writer = XmlWriter.Create(filepath, settings);

        try
        {

            writer.WriteStartDocument();
            writer.WriteStartElement("FeedingGame");

            writer.WriteStartElement("Properties");
            // The id attribute is written but Load ignores it and takes the ID from its argument.
            WriterUtils.WriteAttribute(writer, "id",  _feedingGameDataID.ToString());
            WriterUtils.WriteAttribute(writer, "time", _gameTime.ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();   
        
            writer.WriteStartElement("Plate");
            // Writes one Food element for each occupied plate position; empty positions do not
            // appear in the file.
            foreach(FoodItemPos foodPos in _foodsOnPlate.Keys)
            {
                writer.WriteStartElement("Food");
                WriterUtils.WriteAttribute(writer, "position", foodPos.ToString());
                WriterUtils.WriteAttribute(writer, "type", FoodItem.GetType(_foodsOnPlate[foodPos]).ToString());
         
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        
        
            writer.WriteStartElement("Menu");
            foreach(FoodMenuItemPos menuItemPos in _foodsOnMenu.Keys)
            {
                writer.WriteStartElement("Food");
                WriterUtils.WriteAttribute(writer, "position", menuItemPos.ToString());
                WriterUtils.WriteAttribute(writer, "type", FoodItem.GetType(_foodsOnMenu[menuItemPos]).ToString());
             
                writer.WriteEndElement();
            }
            writer.WriteEndElement();                
            writer.WriteEndElement();              
        }
        finally
        {
            // The finally block closes the writer even if a write throws.
            writer.Close();
        }            

  
	
	}
	
}
