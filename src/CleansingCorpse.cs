/*
 * Runs the cleansing microgame. It holds a zombie sprite and one CleansingItem per filth type,
 * places those items from per-sprite position and rotation tables read from XML, and turns on only
 * the filth types the level data lists. Initialize loads every table once. Setup or Setup_Test
 * then picks the level data and sprite name, moves the items and fills _activeDirtSprites, and
 * Show wires click and hover handlers. Each removed item leaves the active list, and when the list
 * is empty the window is told the game is won.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System;
using System.Globalization;

public class CleansingCorpse : MonoBehaviour {

	
	private string DIRT_SPRITECOLLECTION = "SpriteCollections/microgames/cleansing";
	
	private MicrogamesWindow _mainWindow;
	private CleaningGameData _cleaningData;
	
	private GMSpriteObject _zombie;
	/// <summary>
	/// Holds one item per type. A second child with the same type makes Dictionary.Add throw.
	/// </summary>
	private Dictionary<CleansingItemType, CleansingItem> _dirtSprites;
	
	/// <summary>
	/// The outer key is a sprite name such as "cz1", and the inner value is the local position for
	/// each filth type. _dirtRotations holds Euler angles in the same shape.
	/// </summary>
	private Dictionary<string, Dictionary<CleansingItemType, Vector3>> _dirtPositions;
	private Dictionary<string, Dictionary<CleansingItemType, Vector3>> _dirtRotations;
	
	private List<CleansingItem> _activeDirtSprites;
	
	
	public float GetGameTime(){
		return _cleaningData.gameTime;
	}
	
	public void SetParentWindow(MicrogamesWindow window){
		_mainWindow = window;
	}
	
	public void Initialize(){
		
		DIRT_SPRITECOLLECTION = "SpriteCollections/microgames/cleansing";
		
		if(!GlobalVariables.IS_IPAD){
			DIRT_SPRITECOLLECTION = "SpriteCollections/microgames_phone/cleansing_phone";
		}
		
		InitializeDirtSprites();

		_dirtPositions = new Dictionary<string, Dictionary<CleansingItemType, Vector3>>();
		_dirtRotations = new Dictionary<string, Dictionary<CleansingItemType, Vector3>>();
		
		// If a file yields no nodes, its name gets no table entry, and SetupZombieDirts cannot
		// find that name later.
		LoadDirtPosition("cz1");
		LoadDirtPosition("cz1a");
		LoadDirtPosition("cz1b");
		LoadDirtPosition("cz1c");
		LoadDirtPosition("cz2");
		LoadDirtPosition("cz3");
		LoadDirtPosition("cz4");
		LoadDirtPosition("cz5");
		LoadDirtPosition("cz6");
		LoadDirtPosition("cz7");
		LoadDirtPosition("cz8");
		LoadDirtPosition("cz9");
		LoadDirtPosition("cz10");

		
		
		_activeDirtSprites = new List<CleansingItem>();
		
	}
	
	private void InitializeDirtSprites(){
		
		_dirtSprites = new Dictionary<CleansingItemType, CleansingItem>();
		
		GMSpriteObject[] sprObjs = gameObject.GetComponentsInChildren<GMSpriteObject>(true);
		foreach(GMSpriteObject sprObj in sprObjs){
			// Only the first child named "zombie" is kept as the body sprite. Every other child
			// counts as filth only if it has a CleansingItem.
			if(sprObj.name == "zombie"){
				if(_zombie == null)
					_zombie = sprObj;
			}
			else{
				CleansingItem item = sprObj.GetComponent<CleansingItem>();
				if(item != null){
					item.Initialize();
					_dirtSprites.Add(item._itemType, item);
				}
			}
		}
	}
	
	private void LoadDirtPosition(string zombiestring){
		XmlNodeList nodeList = XMLReaderUtils.GetMainNodesUtf8Xml("Data/MicrogameData/cleaning_dirtpos_"+zombiestring, "CleaningGame");
		
		if(nodeList.Count == 0) {
			Debug.Log ("Loading of file "+zombiestring+" was cancelled, no nodes seen");
			return;
		}
		
		Dictionary<CleansingItemType, Vector3> posDict = new Dictionary<CleansingItemType, Vector3>();
		Dictionary<CleansingItemType, Vector3> rotDict = new Dictionary<CleansingItemType, Vector3>();
		
		// Reads only the first child of the first CleaningGame node, which is the corpse element.
		// Each of its children is one filth entry with type, x, y, z, rx, ry and rz attributes. A
		// repeated type throws on Add.
		XmlNode corpseNode = nodeList[0].ChildNodes[0];
		for(int i=0;i<corpseNode.ChildNodes.Count;i++){
			// Enum.Parse throws on an unknown type name. float.Parse uses the invariant culture,
			// so the decimal separator is always a point.
			CleansingItemType type = (CleansingItemType) Enum.Parse(typeof(CleansingItemType), corpseNode.ChildNodes[i].Attributes.GetNamedItem(("type")).Value);
			
			float x = float.Parse(corpseNode.ChildNodes[i].Attributes.GetNamedItem("x").Value, CultureInfo.InvariantCulture);
			float y = float.Parse(corpseNode.ChildNodes[i].Attributes.GetNamedItem("y").Value, CultureInfo.InvariantCulture);
			float z = float.Parse(corpseNode.ChildNodes[i].Attributes.GetNamedItem("z").Value, CultureInfo.InvariantCulture);
			posDict.Add(type, new Vector3(x,y,z));
			
			float rx = float.Parse(corpseNode.ChildNodes[i].Attributes.GetNamedItem("rx").Value, CultureInfo.InvariantCulture);
			float ry = float.Parse(corpseNode.ChildNodes[i].Attributes.GetNamedItem("ry").Value, CultureInfo.InvariantCulture);
			float rz = float.Parse(corpseNode.ChildNodes[i].Attributes.GetNamedItem("rz").Value, CultureInfo.InvariantCulture);
			rotDict.Add(type, new Vector3(rx,ry,rz));
		}
		
		_dirtPositions.Add (zombiestring, posDict);
		_dirtRotations.Add(zombiestring, rotDict);
		
		
	}
	
	public void Setup_Test(int testLevel){
		_cleaningData = MicrogameManager.GetInstance().GetCleaningGameData(testLevel);
		
		SetupCleansing(null);
	}
	
	public void Setup(Zombie zombie){
		_cleaningData = MicrogameManager.GetInstance().GetCleaningGameData(zombie.GetCurrentActivity()._activityVariable);
		SetupCleansing(zombie);
	}
	
	private void SetupCleansing(Zombie zombie){
		
		SetupZombieSprite(zombie);
		
		SetupDirtsToClean();
		
	}
	
	private void SetupZombieSprite(Zombie zombie){
		
		string zombieString;
		
		// Test mode has no zombie and always uses "cz1". Otherwise the name is "cz" followed by
		// _spriter, so a _spriter of 3 gives "cz3".
		if(zombie == null){
			zombieString = "cz1";
		}
		else{
			zombieString = "cz"+zombie._spriter;
		}
		
		_zombie.SetSpriteDetails(DIRT_SPRITECOLLECTION, zombieString);
		

		SetupZombieDirts(zombieString);
	}
	
	private void SetupZombieDirts(string zombiename){
		// Only the types listed in this sprite's table are moved. Items of other types keep their
		// earlier transforms, and each moved item's particles are placed to follow it.
		foreach(CleansingItemType type in _dirtPositions[zombiename].Keys){
			_dirtSprites[type].transform.localPosition = _dirtPositions[zombiename][type];
			_dirtSprites[type].transform.localRotation = Quaternion.Euler(_dirtRotations[zombiename][type]);
			_dirtSprites[type].SetParticlePosition();
		}
	}
	
	private void SetupDirtsToClean(){
		
		// Cleared so that items from the previous round are not counted toward the win.
		_activeDirtSprites.Clear();
		
		foreach(CleansingItem item in _dirtSprites.Values){
			if(_cleaningData.filthItems.Contains(item._itemType)){
				item.gameObject.SetActive(true);
				
				_activeDirtSprites.Add(item);
			}
			else{
				_mainWindow.KeepHidden(item);
				item.gameObject.SetActive(false);
			}
			
			// Every item's particles start hidden, whether or not the item is active.
			item.HideParticle();
		}
	}
	
	public void Show(){
		foreach(CleansingItem item in _activeDirtSprites){
			// Handlers are assigned rather than added, so calling Show again does not stack them.
			item.SetupClick(new CleansingItem.CleansingItemEvent(DirtRemoved));
			item.UpdateHitBox();
			item.HideParticle();
			item._onHoverIn = new GMSpriteObject.SpriteEvent(ZombieHoverIn);
			item._onHoverOut = new GMSpriteObject.SpriteEvent(ZombieHoverOut);
		}
	}
	
	public void ZombieHoverIn (GMSpriteObject sprObj)
	{
		_mainWindow.SetCustomCursor (CursorType.CLIPPER);
	}
	
	public void ZombieHoverOut (GMSpriteObject sprObj)
	{
		_mainWindow.SetCustomCursor (CursorType.NORMAL);
	}
	
	public bool MouseDown(float x, float y){
		if(_mainWindow._endFlag)
		{
			return false;
		}	
		foreach(CleansingItem item in _activeDirtSprites){
			if(item.MouseDown(x,y)) 
				return true;
		}
		
		return false;
	}
	
	public bool MouseUp(float x, float y){
		if(_mainWindow._endFlag)
		{
			return false;
		}	
		foreach(CleansingItem item in _activeDirtSprites){
        	if(item.MouseUp(x,y))
				return true;
		}
		
		return false;
	}
	
	public void MouseMove(float x, float y){
		if(_mainWindow._endFlag)
		{
			return;
		}
		foreach(CleansingItem item in _activeDirtSprites){
			item.MouseMove(x,y, true);
		}
	}
	
	public void DirtRemoved(CleansingItem obj){
		
		// An item outside the list only logs a warning. The sound and the win check below still
		// run.
		if(_activeDirtSprites.Contains(obj)){
			obj.gameObject.SetActive(false);
			
			obj._burstParticles.Play();
			
			_activeDirtSprites.Remove(obj);
			_mainWindow.SetCustomCursor (CursorType.NORMAL);
			
		}
		else{
			Debug.LogWarning("WARNING! Dirt clicked not in the list.");
		}

		AppManager.GetInstance().PlaySFX("microgames/casket_brush", false);

		
		
		// The win is checked only here, so the game is won when a removal empties the list.
		if(_activeDirtSprites.Count == 0){
			_mainWindow.MicrogameWon();
			_mainWindow.PlayDefaultUltraLoca();
			AchievementManager.GetInstance().Trigger(AchievementTriggerType.MIC_CLEAN);
		}
	}
}
