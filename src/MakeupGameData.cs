/*
 * Defines one makeup microgame: its time limit, whether a wrong pick fails it, the correct item
 * and the item placed at each menu position. Load reads Data/MicrogameData/makeup_<id> as a
 * resource, taking the Properties element as the first child and the Menu element as the second.
 * Save writes the same two children in that order to the matching .xml under
 * Assets/Game/Resources.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public class MakeupGameData 
{
    public int _makeupGameDataID;
    public float _gameTime;
    public bool _failOnError;

    public MakeupItemType _answer;
    /// <summary>
    /// Holds one item type per menu position; a position repeated in the file makes Dictionary.Add
    /// throw during Load.
    /// </summary>
    public Dictionary<MakeupMenuPos, MakeupItemType> _choices;

    public MakeupGameData()
    {
        // Stays -1 until Load assigns an id, and Save puts this id in the file name.
        _makeupGameDataID = -1;
        _choices = new Dictionary<MakeupMenuPos, MakeupItemType>();
    }

    public void Reset()
    {
        // Restores the 10-second default and empties the choices; _answer and _failOnError are not
        // touched here because Load overwrites both right after.
        _gameTime = 10f;
        _choices.Clear();        
    }

    public void Load(int id)
    {
        _makeupGameDataID = id;

        XmlNodeList masterNodeList = XMLReaderUtils.GetMainNodesUtf8Xml("Data/MicrogameData/makeup_" + _makeupGameDataID, "MakeupGame");
        // An empty or missing file logs an error and keeps the previous data, although
        // _makeupGameDataID already holds the new id.
        if (masterNodeList == null || masterNodeList.Count == 0)
        {
            Debug.LogError("Loading of file " + id + " was cancelled, no nodes seen");
            return;
        }

        Reset();
        XmlNode propertyNode = masterNodeList[0].ChildNodes[0];
        XmlNode areaNode = masterNodeList[0].ChildNodes[1];
        
        _gameTime = float.Parse(propertyNode.Attributes.GetNamedItem("time").Value, System.Globalization.CultureInfo.InvariantCulture);
        // The flag is stored as 1 or 0, and any other number reads as false.
        _failOnError = int.Parse(propertyNode.Attributes.GetNamedItem("fail_on_error").Value) == 1;

        // Enum.Parse with no ignore-case argument needs the exact member name and throws on an
        // unknown one.
        _answer = (MakeupItemType)System.Enum.Parse(typeof(MakeupItemType), propertyNode.Attributes.GetNamedItem("answer").Value);
        for (int i = 0; i < areaNode.ChildNodes.Count; i++)
        {
            MakeupMenuPos pos = (MakeupMenuPos)System.Enum.Parse(typeof(MakeupMenuPos), areaNode.ChildNodes[i].Attributes.GetNamedItem("position").Value);
            MakeupItemType type = (MakeupItemType)System.Enum.Parse(typeof(MakeupItemType), areaNode.ChildNodes[i].Attributes.GetNamedItem("type").Value);
            _choices.Add(pos, type);
        }
    }

    public void Save()
    {
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Indent = true;
        settings.Encoding = System.Text.Encoding.UTF8;
        string filePath = "Assets/Game/Resources/Data/MicrogameData/makeup_" + _makeupGameDataID + ".xml";
        // The relative path resolves against the working directory, and the writer is closed in
        // finally even if writing throws.
        XmlWriter writer = XmlWriter.Create(filePath, settings);

        try
        {
            writer.WriteStartDocument();
            writer.WriteStartElement("MakeupGame");
            //properties
            writer.WriteStartElement("Properties");
            // Load does not read this attribute; it takes the id from the file name instead.
            WriterUtils.WriteAttribute(writer, "id", _makeupGameDataID.ToString());
            WriterUtils.WriteAttribute(writer, "time", _gameTime.ToString(System.Globalization.CultureInfo.InvariantCulture));
            WriterUtils.WriteAttribute(writer, "fail_on_error", _failOnError ? "1" : "0");
            WriterUtils.WriteAttribute(writer, "answer", _answer.ToString());                            
            writer.WriteEndElement();
            
            //add menu items
            writer.WriteStartElement("Menu");
            foreach (MakeupMenuPos pos in _choices.Keys)
            {
                writer.WriteStartElement("Item");
                WriterUtils.WriteAttribute(writer, "position", pos.ToString());                
                WriterUtils.WriteAttribute(writer, "type", _choices[pos].ToString());                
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
