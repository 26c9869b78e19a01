/*
 * An edit-mode tool that shows one zombie sprite with its filth items, and reads or writes their
 * local positions and rotations in the XML layout CleansingCorpse loads. Awake collects the
 * children and builds the sprite name from zombieIndex and zombieType. LoadZombieSprite applies
 * changed inspector values, LoadPositions moves items from the file, and SavePositions writes the
 * current transforms back.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System;
using System.Globalization;

[ExecuteInEditMode]
public class CleansingItemEditorManager : MonoBehaviour {
	
	private const string ZOMBIE_PREFIX = "cz";
	private const string ZOMBIE_COLLECTION = "SpriteCollections/microgames/cleansing";
	
	/// <summary>
	/// A zero-based index. The ID used in the sprite name is this value plus one.
	/// </summary>
	public int zombieIndex;
	public string zombieType = "1";
	
	private int _zombieID = 1;
	private string _zombieType = "1";
	
	private string _zombieString;
	
	private GMSprite _zombieSprite;
	private Dictionary<CleansingItemType, CleansingItem> _zombieDirts;
	
	void Awake(){
		
		_zombieDirts = new Dictionary<CleansingItemType, CleansingItem>();
		
		GMSprite[] sprites = gameObject.GetComponentsInChildren<GMSprite>(true);
		
		foreach(GMSprite spr in sprites){
			if(spr.name == "zombie"){
				_zombieSprite = spr;
			}
			else{
				CleansingItem item = spr.GetComponent<CleansingItem>();
				if(item != null){
					// One item per type. A duplicate type in the children throws.
					_zombieDirts.Add(item._itemType, item);
				}
			}
		}
		
		_zombieID = zombieIndex + 1;
		_zombieType = zombieType;
		
		SetZombieString();
		
		_zombieSprite.SetSpriteDetails(ZOMBIE_COLLECTION, _zombieString);
	}
	
	private void SetZombieString(){
		
		_zombieString = ZOMBIE_PREFIX;
		
		// ID 1 takes its suffix from the type string, so "1b" gives "cz1b". Other IDs use the
		// number, so index 4 gives ID 5 and "cz5".
		if(_zombieID == 1){
			_zombieString += _zombieType;
		}
		else{
			_zombieString += _zombieID;
		}
		
	}
	
	public void LoadZombieSprite(){
		
		// Calls Awake first when the references are not yet set, so this works on an instance
		// whose Awake has not run.
		if(_zombieSprite == null){
			Awake();
		}
		
		// The sprite is reloaded only when an inspector value differs from the one last applied.
		if(zombieIndex+1 != _zombieID || zombieType != _zombieType){
			
			_zombieID = zombieIndex + 1;
			_zombieType = zombieType;
			
			SetZombieString();
			
			_zombieSprite.SetSpriteDetails(ZOMBIE_COLLECTION, _zombieString);
		}
	}
	
	public void LoadPositions(){
		
		if(_zombieDirts == null){
			Awake();
		}
		
		// Reads from the Resources path that matches the file SavePositions writes under
		// Assets/Game/Resources.
		XmlNodeList nodeList = XMLReaderUtils.GetMainNodesUtf8Xml("Data/MicrogameData/cleaning_dirtpos_"+_zombieString, "CleaningGame");
		
		if(nodeList.Count == 0) {
			Debug.Log ("Loading of file "+_zombieString+" was cancelled, no nodes seen");
			return;
		}

		XmlNode corpseNode = nodeList[0].ChildNodes[0];
		for(int i=0;i<corpseNode.ChildNodes.Count;i++){
			CleansingItemType type = (CleansingItemType) Enum.Parse(typeof(CleansingItemType), corpseNode.ChildNodes[i].Attributes.GetNamedItem(("type")).Value);
			
			float x = float.Parse(corpseNode.ChildNodes[i].Attributes.GetNamedItem("x").Value, CultureInfo.InvariantCulture);
			float y = float.Parse(corpseNode.ChildNodes[i].Attributes.GetNamedItem("y").Value, CultureInfo.InvariantCulture);
			float z = float.Parse(corpseNode.ChildNodes[i].Attributes.GetNamedItem("z").Value, CultureInfo.InvariantCulture);
			// A type in the file that has no matching child item throws KeyNotFoundException.
			_zombieDirts[type].gameObject.transform.localPosition = new Vector3(x, y, z);

			float rx = float.Parse(corpseNode.ChildNodes[i].Attributes.GetNamedItem("rx").Value, CultureInfo.InvariantCulture);
			float ry = float.Parse(corpseNode.ChildNodes[i].Attributes.GetNamedItem("ry").Value, CultureInfo.InvariantCulture);
			float rz = float.Parse(corpseNode.ChildNodes[i].Attributes.GetNamedItem("rz").Value, CultureInfo.InvariantCulture);
			
			_zombieDirts[type].gameObject.transform.localRotation = Quaternion.Euler(rx, ry, rz);
		}
		
		Debug.Log ("Zombie "+_zombieString+" Loaded");
	}
	
	public void SavePositions(){
		
		if(_zombieDirts == null){
			Awake();
		}
		
		XmlWriterSettings settings = new XmlWriterSettings();
        settings.Indent = true;
        settings.Encoding = System.Text.Encoding.UTF8;
		
		string path = "Assets/Game/Resources/Data/MicrogameData/cleaning_dirtpos_"+_zombieString+".xml";
		
		// The finally block closes the writer even if writing throws partway.
		XmlWriter writer = XmlWriter.Create(path, settings);
		
		try
		{
			writer.WriteStartDocument();
			
			writer.WriteStartElement("CleaningGame");
			
			writer.WriteStartElement("Corpse");
			
			// Every child item is written, including items that a level's filth list never turns
			// on.
			foreach(CleansingItemType type in _zombieDirts.Keys){
				
				writer.WriteStartElement("Filth");
				
				WriterUtils.WriteAttribute(writer, "type", type.ToString());
				
				Vector3 pos = _zombieDirts[type].gameObject.transform.localPosition;
				// ToString and LoadDirtPosition both use the invariant culture, so the file always
				// uses a dot decimal separator.
				WriterUtils.WriteAttribute(writer, "x", pos.x.ToString(CultureInfo.InvariantCulture));
				WriterUtils.WriteAttribute(writer, "y", pos.y.ToString(CultureInfo.InvariantCulture));
				WriterUtils.WriteAttribute(writer, "z", pos.z.ToString(CultureInfo.InvariantCulture));
				
				// eulerAngles gives values from 0 to 360, so a rotation set as -10 is saved as
				// 350. Quaternion.Euler reads both as the same angle.
				Vector3 rot = _zombieDirts[type].gameObject.transform.localRotation.eulerAngles;
				
				WriterUtils.WriteAttribute(writer, "rx", rot.x.ToString(CultureInfo.InvariantCulture));
				WriterUtils.WriteAttribute(writer, "ry", rot.y.ToString(CultureInfo.InvariantCulture));
				WriterUtils.WriteAttribute(writer, "rz", rot.z.ToString(CultureInfo.InvariantCulture));
				
				writer.WriteEndElement();
			}
			
			writer.WriteEndElement();
			writer.WriteEndElement();
			
			Debug.Log("Zombie "+_zombieString+" Saved");
		}
		finally
        {
            writer.Close();
        }
		
	}
}
