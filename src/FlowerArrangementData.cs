/*
 * Holds the setup of one flower arrangement microgame: a time limit, randomizing flags, an
 * interval, five menu slots each with a flower type and a hide flag, and an ordered list of flower
 * types with 3D positions. The constructor fills all five menu slots with NONE, so Load can update
 * entries by key and Save writes a Flower entry for every slot. Load reads flower_<id>_iphone
 * through XMLReaderUtils, and Save writes flower_<id>.xml under Assets. Both use the child order
 * Properties, Choices, Positions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using UnityEngine;
using System.Globalization;

/// <summary>
/// A value type, so code that gets an item from the dictionary gets a copy, and must store it back
/// for a change to take effect.
/// </summary>
public struct FlowerMenuItem
{
    public FlowerType type;
    public bool hideOnCorrect;

    public FlowerMenuItem(FlowerType newType, bool hide)
    {
        type = newType;
        hideOnCorrect = hide;
    }
}

public class FlowerArrangementData
{
    public int flowerArrangementDataID = -1;
    public float gameTime;
    public Dictionary<FlowerMenuPos, FlowerMenuItem> menuItems;
    public List<FlowerPositions> flowers;

    public bool randomizeMenu;
    public bool randomizeSequence;
    public float interval;

    public FlowerArrangementData()
    {
        menuItems = new Dictionary<FlowerMenuPos, FlowerMenuItem>();
        // Every slot is present from the start, so the indexer lookup in Load finds any of these
        // five positions; a menupos outside these keys makes that lookup throw.
        menuItems.Add(FlowerMenuPos.LEFTMOST, new FlowerMenuItem(FlowerType.NONE, false));
        menuItems.Add(FlowerMenuPos.LEFT, new FlowerMenuItem(FlowerType.NONE, false));
        menuItems.Add(FlowerMenuPos.CENTER, new FlowerMenuItem(FlowerType.NONE, false));
        menuItems.Add(FlowerMenuPos.RIGHT, new FlowerMenuItem(FlowerType.NONE, false));
        menuItems.Add(FlowerMenuPos.RIGHTMOST, new FlowerMenuItem(FlowerType.NONE, false));
        flowers = new List<FlowerPositions>();
    }

    public void Load(int id)
    {
        // Set before the file check, so a failed load keeps the new ID but all the old values.
        flowerArrangementDataID = id;

        // LOAD XML
        XmlNodeList nodes = XMLReaderUtils.GetMainNodesUtf8Xml("Data/MicrogameData/flower_" + flowerArrangementDataID + "_iphone", "FlowerArrangement");
        if (nodes == null || nodes.Count == 0)
        {
            Debug.LogError("Loading of file " + id + " was cancelled, no nodes seen");
            return;
        }


        // Children are read by position, not by name, so the order in the file matters.
        XmlNode propertyNode = nodes[0].ChildNodes[0];
        XmlNode choicesNode = nodes[0].ChildNodes[1];
        XmlNode positionsNode = nodes[0].ChildNodes[2];

        gameTime = float.Parse(propertyNode.Attributes.GetNamedItem("time").Value, CultureInfo.InvariantCulture);
        // Only the exact text "1" counts as true; "true" or "01" both read as false.
        randomizeMenu = propertyNode.Attributes.GetNamedItem("random_menu").Value == "1" ? true : false;
        randomizeSequence = propertyNode.Attributes.GetNamedItem("random_sequence").Value == "1" ? true : false;
        interval = float.Parse(propertyNode.Attributes.GetNamedItem("interval").Value, CultureInfo.InvariantCulture);

        // Menu slots that the file does not list keep their current values, because menuItems is
        // not reset here.
        for (int index = 0; index < choicesNode.ChildNodes.Count; index++)
        {
            FlowerMenuPos choicePosition = (FlowerMenuPos)(Enum.Parse(typeof(FlowerMenuPos), choicesNode.ChildNodes[index].Attributes.GetNamedItem("menupos").Value));
            FlowerMenuItem item = menuItems[choicePosition];
            item.type = (FlowerType)Enum.Parse(typeof(FlowerType), choicesNode.ChildNodes[index].Attributes.GetNamedItem("type").Value);
            item.hideOnCorrect = choicesNode.ChildNodes[index].Attributes.GetNamedItem("hide").Value == "1" ? true : false;
            // Writes the changed copy back; without this the struct edits above would be lost.
            menuItems[choicePosition] = item;
        }

        // reset positions list
        flowers.Clear();
        // Flowers keep the order they have in the file, after the Clear above drops those from any
        // earlier load.
        for (int index = 0; index < positionsNode.ChildNodes.Count; index++)
        {
            FlowerPositions flowerPos;
            flowerPos.type = (FlowerType)Enum.Parse(typeof(FlowerType), positionsNode.ChildNodes[index].Attributes.GetNamedItem("type").Value);
            // float.Parse and ToString when saving both use the invariant culture, so the file's
            // decimal separator is always a dot.
            flowerPos.position = new Vector3(float.Parse(positionsNode.ChildNodes[index].Attributes.GetNamedItem("x").Value, CultureInfo.InvariantCulture),
                                             float.Parse(positionsNode.ChildNodes[index].Attributes.GetNamedItem("y").Value, CultureInfo.InvariantCulture),
                                             float.Parse(positionsNode.ChildNodes[index].Attributes.GetNamedItem("z").Value, CultureInfo.InvariantCulture));
            flowers.Add(flowerPos);
        }
    }

    public void Save()
    {
        // SAVE XML          
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Indent = true;

        settings.Encoding = Encoding.UTF8;
        // The name lacks the "_iphone" suffix that Load reads.
        string filepath = "Assets/Game/Resources/Data/MicrogameData/flower_" + flowerArrangementDataID + ".xml";
        XmlWriter writer = XmlWriter.Create(filepath, settings);

        try
        {
            writer.WriteStartDocument();
            writer.WriteStartElement("FlowerArrangement");

            writer.WriteStartElement("Properties");
            WriterUtils.WriteAttribute(writer, "id", flowerArrangementDataID.ToString());
            WriterUtils.WriteAttribute(writer, "time", gameTime.ToString(CultureInfo.InvariantCulture));
            // Flags are saved as "1" or "0", the form Load checks for.
            WriterUtils.WriteAttribute(writer, "random_menu", randomizeMenu == true ? "1" : "0");
            WriterUtils.WriteAttribute(writer, "random_sequence", randomizeSequence == true ? "1" : "0");
            WriterUtils.WriteAttribute(writer, "interval", interval.ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();

            writer.WriteStartElement("Choices");
            foreach (FlowerMenuPos choicePos in menuItems.Keys)
            {
                writer.WriteStartElement("Flower");
                WriterUtils.WriteAttribute(writer, "menupos", choicePos.ToString());
                WriterUtils.WriteAttribute(writer, "type", menuItems[choicePos].type.ToString());
                WriterUtils.WriteAttribute(writer, "hide", menuItems[choicePos].hideOnCorrect == true ? "1" : "0");
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            writer.WriteStartElement("Positions");
            // Writes one Flower element for each entry, in list order, so a reload rebuilds the
            // same sequence.
            foreach (FlowerPositions pos in flowers)
            {
                writer.WriteStartElement("Flower");
                WriterUtils.WriteAttribute(writer, "type", pos.type.ToString());
                WriterUtils.WriteAttribute(writer, "x", pos.position.x.ToString(CultureInfo.InvariantCulture));
                WriterUtils.WriteAttribute(writer, "y", pos.position.y.ToString(CultureInfo.InvariantCulture));
                WriterUtils.WriteAttribute(writer, "z", pos.position.z.ToString(CultureInfo.InvariantCulture));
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
