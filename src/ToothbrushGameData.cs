/*
 * Holds one toothbrush microgame: a time limit, a teeth type and an ordered list of stages. Each
 * stage has its stains, tooth colour, brush direction and flip flags. Load reads
 * Data/MicrogameData/toothbrush_<id> and takes the root's first two children by position as
 * Properties and Stages. Save writes the same structure to the matching file under
 * Assets/Game/Resources. Stage and stain order is kept in both directions.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Text;

using System.Xml;
using System.Globalization;

public struct ToothbrushStageData
{
	public List<ToothbrushStainType> activeStains;
	public bool yellowTeeth;
	public ToothbrushDirectionType brushDirection;

	// do we flip the teeth/stain images vertically or horizontally?
	public bool xFlip;
	public bool yFlip;

	/// <summary>
	/// A struct constructor must assign every field, which is why both flips are set to false here.
	/// </summary>
	public ToothbrushStageData( bool teethisYellow, ToothbrushDirectionType direction )
	{
		activeStains = new List<ToothbrushStainType> ();
		yellowTeeth = teethisYellow;
		brushDirection = direction;
		xFlip = false;
		yFlip = false;
	}
};

public class ToothbrushGameData
{
	public int toothbrushDataID;
	public float gameTime;

	public ToothbrushTeethType teethType;
	public List<ToothbrushStageData> stages;
	
	public ToothbrushGameData()
	{
		// -1 marks a record not yet loaded; Save would then write toothbrush_-1.xml.
		toothbrushDataID = -1;
	}
	
	public void Load(int id)
	{
		toothbrushDataID = id;
		
		// Replaced before the read, so a failed load leaves an empty stage list rather than the
		// old stages.
		stages = new List<ToothbrushStageData> ();

		XmlNodeList	xmlData = XMLReaderUtils.GetMainNodesUtf8Xml ("Data/MicrogameData/"+"toothbrush_"+toothbrushDataID, "Toothbrush" );
		
		if (xmlData == null || xmlData.Count == 0) {
			Debug.LogError ("Loading of file "+id+" was cancelled, no nodes seen");
			return;
		}
		
		// get the attributes from the xml - first 2 first node propoerties
		XmlNode 	propertyNode = xmlData [0].ChildNodes [0];
		XmlNode 	stagesNode = xmlData [0].ChildNodes [1];
		
		gameTime = float.Parse (propertyNode.Attributes.GetNamedItem ("time").Value, CultureInfo.InvariantCulture);
		teethType = (ToothbrushTeethType)Enum.Parse (typeof(ToothbrushTeethType), "" + propertyNode.Attributes.GetNamedItem ("teethtype").Value);


		for (int i = 0; i < stagesNode.ChildNodes.Count; ++i) {
			// Each stage gets its own new stain list. Copying the struct into stages copies only
			// the list reference, so the stored stage shares that list.
			ToothbrushStageData stageData;
			stageData.activeStains = new List<ToothbrushStainType>();
			stageData.yellowTeeth = ( stagesNode.ChildNodes[i].Attributes.GetNamedItem ("yellowteeth").Value == "1" ) ? true : false;
			stageData.brushDirection = (ToothbrushDirectionType)Enum.Parse (typeof(ToothbrushDirectionType), "" + stagesNode.ChildNodes[i].Attributes.GetNamedItem ("brushdirection").Value);
			// vertical_flip fills yFlip and horizontal_flip fills xFlip, and Save uses the same
			// pairing.
			stageData.yFlip =  ( stagesNode.ChildNodes[i].Attributes.GetNamedItem ("vertical_flip").Value == "1" ) ? true : false;
			stageData.xFlip =  ( stagesNode.ChildNodes[i].Attributes.GetNamedItem ("horizontal_flip").Value == "1" ) ? true : false;
			// go through the stains
			for( int stainNode = 0; stainNode < stagesNode.ChildNodes[i].ChildNodes.Count; ++stainNode )
			{
				// Every child of a Stage element is read as a stain, whatever its element name,
				// and must carry a type attribute.
				stageData.activeStains.Add ( (ToothbrushStainType)Enum.Parse (typeof(ToothbrushStainType), "" + stagesNode.ChildNodes[i].ChildNodes[stainNode].Attributes.GetNamedItem ("type").Value)  );
			}
			stages.Add( stageData );
		}
	}

	public void Save()
	{
		XmlWriterSettings settings = new XmlWriterSettings();
		settings.Indent = true;
		settings.Encoding = System.Text.Encoding.UTF8;
		
		string xmlFile = "Assets/Game/Resources/Data/MicrogameData/"+"toothbrush_"+toothbrushDataID+".xml";
		XmlWriter writer = XmlWriter.Create( xmlFile, settings );
		
		try
		{
			writer.WriteStartDocument();
			writer.WriteStartElement("Toothbrush");
			
				writer.WriteStartElement("Properties");
					// Load ignores this id and takes it from the file name instead.
					WriterUtils.WriteAttribute( writer, "id", ""+toothbrushDataID);
					WriterUtils.WriteAttribute( writer, "time", gameTime.ToString(CultureInfo.InvariantCulture));
					WriterUtils.WriteAttribute( writer, "teethtype", ""+teethType);
				writer.WriteEndElement();
			
				writer.WriteStartElement("Stages");
					foreach( ToothbrushStageData stageData in stages )
					{
						writer.WriteStartElement("Stage");
							WriterUtils.WriteAttribute (writer, "yellowteeth", ""+ ((stageData.yellowTeeth) ? "1" : "0" ));
							WriterUtils.WriteAttribute (writer, "brushdirection", ""+stageData.brushDirection );
							WriterUtils.WriteAttribute (writer, "vertical_flip", ""+ ((stageData.yFlip) ? "1" : "0" ));
							WriterUtils.WriteAttribute (writer, "horizontal_flip", ""+ ((stageData.xFlip) ? "1" : "0" ));					
							// Stains are written as Stain children after the stage's attributes,
							// matching the child loop in Load.
							foreach( ToothbrushStainType stain in stageData.activeStains )
							{
								writer.WriteStartElement ("Stain");
									WriterUtils.WriteAttribute (writer, "type", ""+stain );
								writer.WriteEndElement();
							}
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
