/*
 * Holds the settings of one photo microgame and moves them between an XML file and memory. Load
 * resets posesAvailable, reads Data/MicrogameData/photo_<id> and fills the fields from the root's
 * first two children, Properties and Poses. Save writes the same layout to the matching file under
 * Assets/Game/Resources, so a loaded record saves back under the same id.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Text;

using System.Xml;
using System.Globalization;

public class PhotoGameData
{
	public int photoDataID;
	public float gameTime;
	public bool shuffle;

	public PhotoGamePoseType targetPose;

	public List<PhotoGamePoseData> posesAvailable;

	public PhotoGameData()
	{
		// -1 marks a record that Load has not yet given an id; Save would then write photo_-1.xml.
		photoDataID = -1;
	}

	public void Load(int id)
	{
		photoDataID = id;

		// Created before the read, so after a failed load the list is empty rather than null and
		// Save can still iterate it.
		posesAvailable = new List<PhotoGamePoseData> ();

		XmlNodeList	xmlData = XMLReaderUtils.GetMainNodesUtf8Xml ("Data/MicrogameData/"+"photo_"+photoDataID, "Photo" );
		
		if (xmlData == null || xmlData.Count == 0) {
			Debug.LogError ("Loading of file "+id+" was cancelled, no nodes seen");
			return;
		}
		
		// get the attributes from the xml - first 2 first node propoerties
		XmlNode 	propertyNode = xmlData [0].ChildNodes [0];
		XmlNode 	posesNode = xmlData [0].ChildNodes [1];

		gameTime = float.Parse (propertyNode.Attributes.GetNamedItem ("time").Value, CultureInfo.InvariantCulture);
		shuffle = ( propertyNode.Attributes.GetNamedItem ("shuffle").Value == "1" ) ? true : false;
		
		targetPose = (PhotoGamePoseType)Enum.Parse (typeof(PhotoGamePoseType), "" + propertyNode.Attributes.GetNamedItem ("target").Value);

		for (int i = 0; i < posesNode.ChildNodes.Count; ++i) {
            // Declared without new, which compiles only because PhotoGamePoseData is a struct;
            // both of its fields are assigned before the copy is added to the list.
            PhotoGamePoseData poseData;
            poseData.duration = float.Parse(posesNode.ChildNodes[i].Attributes.GetNamedItem("duration").Value, CultureInfo.InvariantCulture);
            poseData.type = (PhotoGamePoseType)Enum.Parse(typeof(PhotoGamePoseType), "" + posesNode.ChildNodes[i].Attributes.GetNamedItem("pose").Value);
            posesAvailable.Add(poseData);
        }
	}

	public void Save()
	{
		XmlWriterSettings settings = new XmlWriterSettings();
		settings.Indent = true;
		settings.Encoding = System.Text.Encoding.UTF8;

		string xmlFile = "Assets/Game/Resources/Data/MicrogameData/"+"photo_"+photoDataID+".xml";
		XmlWriter writer = XmlWriter.Create( xmlFile, settings );
		
		try
		{
			writer.WriteStartDocument();
			writer.WriteStartElement("Photo");
			
				writer.WriteStartElement("Properties");
					// Load never reads this id attribute and takes the id from the file name
					// instead.
					WriterUtils.WriteAttribute( writer, "id", ""+photoDataID);
					WriterUtils.WriteAttribute( writer, "time", gameTime.ToString(CultureInfo.InvariantCulture));
					WriterUtils.WriteAttribute( writer, "shuffle", ""+ ( (shuffle) ? "1" : "0" ) );
					WriterUtils.WriteAttribute( writer, "target", ""+targetPose);
				writer.WriteEndElement();

				writer.WriteStartElement("Poses");
					foreach( PhotoGamePoseData poseData in posesAvailable )
					{
						writer.WriteStartElement("Pose");
							WriterUtils.WriteAttribute (writer, "pose", poseData.type.ToString());
							WriterUtils.WriteAttribute (writer, "duration", poseData.duration.ToString(CultureInfo.InvariantCulture));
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
