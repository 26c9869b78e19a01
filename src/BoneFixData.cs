using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;

/// <summary>
/// Level data of the bone fix microgame, read from and written to XML.
/// </summary>
public class BoneFixData
{
	private int _boneFixDataID;
	private List<FixBonesInfo> _boneInfo;
	private float _gameTime;
	
	public BoneFixData ()
	{
		_boneFixDataID = -1;
		_boneInfo = new List<FixBonesInfo>();
	}

	public int boneFixDataID{
		get{return _boneFixDataID;}
		set{_boneFixDataID = value;}
	}

	public List<FixBonesInfo> boneInfo{
		get{return _boneInfo;}
		set{_boneInfo = value;}
	}

	public float gameTime{
		get{return _gameTime;}
		set{_gameTime = value;}
	}

	/// <summary>
	/// Loads the bone fix data by ID.  Will also get from XML
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void Load(int id){
		_boneFixDataID = id;
		string boneFixFile = "Data/MicrogameData/bonefix_" + _boneFixDataID;
		XmlNodeList cleaningList = XMLReaderUtils.GetMainNodesUtf8Xml(boneFixFile, "BoneFix");
		if(cleaningList == null || cleaningList.Count == 0){
			UnityEngine.Debug.LogError("Loading of file "+ id + " was cancelled, no nodes seen");
			return;
		}
		// The root must have the properties node first and the bone list second; the order of
		// nodes, not their names, is what is read.
		XmlNode propertyNode = cleaningList[0].ChildNodes[0];
		XmlNode boneInfoNode = cleaningList[0].ChildNodes[1];
		
		// A missing attribute or a non-numeric value throws here, leaving the data partly loaded.
		_gameTime = float.Parse(propertyNode.Attributes.GetNamedItem("time").Value, CultureInfo.InvariantCulture);
		// The list is cleared only after the root is found, so a missing file keeps the previously
		// loaded bones.
		_boneInfo.Clear();
		for (int i = 0; i < boneInfoNode.ChildNodes.Count; i++)
		{
			FixBonesInfo info = new FixBonesInfo();
			info = new FixBonesInfo();
			info.SetBonePart(boneInfoNode.ChildNodes[i].Attributes.GetNamedItem("part").Value);
			info.SetBoneTilt(boneInfoNode.ChildNodes[i].Attributes.GetNamedItem("tilt").Value);
			info.ClicksToFix = int.Parse(boneInfoNode.ChildNodes[i].Attributes.GetNamedItem("clicks").Value);
			_boneInfo.Add (info);
		}
	}

	/// <summary>
	/// Saves the bone fix level to its XML file in the project's resources.
	/// </summary>
	public void Save(){
		XmlWriterSettings settings = new XmlWriterSettings();
		settings.Indent = true;
		settings.Encoding = System.Text.Encoding.UTF8;
		// This writes a path relative to the working directory inside the project assets, so it
		// only has an effect where that folder exists.
		string boneFixFile = "Assets/Game/Resources/Data/MicrogameData/bonefix_" + _boneFixDataID + ".xml";
		XmlWriter writer = XmlWriter.Create(boneFixFile, settings);
		
		try{
			writer.WriteStartDocument();
			
			//Start of xml file
			writer.WriteStartElement("BoneFix");
			
			//Properties tag
			writer.WriteStartElement("Properties");
			
			WriterUtils.WriteAttribute(writer, "id", _boneFixDataID.ToString()); 
			// The float is written with the invariant culture, which float.Parse in Load also uses.
			WriterUtils.WriteAttribute(writer, "time", _gameTime.ToString(CultureInfo.InvariantCulture));
			writer.WriteEndElement();
			
			//Panel start
			writer.WriteStartElement("Panel");
			
			//write each bone
			for (int i = 0; i < _boneInfo.Count; i++)
			{
				writer.WriteStartElement("Bone");
				// The index attribute is written for readability only; Load takes bones in
				// document order and never reads it.
				WriterUtils.WriteAttribute(writer, "index", i.ToString());
				WriterUtils.WriteAttribute(writer, "part", _boneInfo[i].GetBonePartString());
				WriterUtils.WriteAttribute(writer, "tilt", _boneInfo[i].GetBoneTiltString());
				WriterUtils.WriteAttribute(writer, "clicks", _boneInfo[i].ClicksToFix.ToString());
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			
			
			//End of xml file
			writer.WriteEndElement();
		}
		finally{
			writer.Close();
		}
	}
}

/// <summary>
/// Display settings of a single button.
/// </summary>
public class ButtonData {
	
	public string _ID;			//button name
	public float _hoverScale;	//hover scale
	public int _iconID;			//button icon (button next to the text)
	public int _normalSpriteId;	//sprite when no action, sprite on bottom
	public int _hoverSpriteId;	//sprite while hovered over, usually sprite on top
	public int _clickSpriteID;	//sprite while clicked, override other sprite
	public int _spriteCollection;	//which sprite collection this button uses
	
	public ButtonData(){
		_ID = "DEFAULT";		//default name if no data is found
		_hoverScale = 0f;
		_iconID = -1;
		_spriteCollection = 1;
		_normalSpriteId = 0;
		_hoverSpriteId = 1;
		_clickSpriteID = 2;
	}
}

//<summary>
//Manages the button data loaded from xml, keyed by button id.
// </summary>
public class ButtonDataManager
{
	
	private Dictionary <string, ButtonData>_buttonDatabase = new Dictionary<string, ButtonData>();
	
	public ButtonDataManager()
	{
		LoadData();
	}
	
	private static ButtonDataManager SINGLE_INSTANCE = null;
	public static ButtonDataManager GetInstance()
	{
		if (SINGLE_INSTANCE==null)
		{
			SINGLE_INSTANCE = new ButtonDataManager();
		}
		return SINGLE_INSTANCE;
	}
	
	public void LoadData()
	{
		// Clearing first makes a reload replace the whole table, not merge into it.
		_buttonDatabase.Clear();
		List<XmlNode> nodeList = new List<XmlNode>();
		nodeList = XMLReaderUtils.ParseXMLByElementName ("Data/ButtonData", "AllButtonData", "buttondata");
		
		foreach (XmlNode node in nodeList)
		{
			ButtonData newButtonData = new ButtonData();
			newButtonData._ID = node.Attributes.GetNamedItem("id").Value;
			newButtonData._hoverScale = float.Parse(node.Attributes.GetNamedItem("hscale").Value, CultureInfo.InvariantCulture);
			newButtonData._iconID = int.Parse(node.Attributes.GetNamedItem("icon").Value);
			newButtonData._normalSpriteId = int.Parse(node.Attributes.GetNamedItem("normal").Value);
			newButtonData._hoverSpriteId  = int.Parse(node.Attributes.GetNamedItem("hover").Value);
			newButtonData._clickSpriteID = int.Parse(node.Attributes.GetNamedItem("click").Value);
			newButtonData._spriteCollection = int.Parse(node.Attributes.GetNamedItem("collection").Value);
			// Dictionary.Add throws on a repeated id, so each button id must appear once in the
			// file.
			_buttonDatabase.Add(newButtonData._ID, newButtonData);
		}
	}
	
	public ButtonData GetButtonData(string id)
	{
		if (_buttonDatabase.ContainsKey(id))
		{
			return _buttonDatabase[id];
		}
		else
		{
			return null;
		}
	}

	public ButtonData GetDefaultButtonData()
	{
		// When the file has no DEFAULT entry, one is built from constructor values and stored, so
		// later calls return the same object.
		ButtonData fakeData = GetButtonData("DEFAULT");
		if (fakeData == null){
			fakeData = new ButtonData();
			AddButtonData(fakeData);
		}
		return fakeData;
	}
	
	public void AddButtonData(ButtonData data)
	{
		if (_buttonDatabase.ContainsKey(data._ID)){
			_buttonDatabase[data._ID] = data;
		} else {
			_buttonDatabase.Add(data._ID, data);
		}
	}
	
	public void RemoveButtonData(string id)
	{
		if (_buttonDatabase.ContainsKey(id))
		{
			_buttonDatabase.Remove(id);
		}
	}
	
	public string[] GetAllKeys()
	{
		string[] keys = new string[_buttonDatabase.Keys.Count];
		_buttonDatabase.Keys.CopyTo(keys, 0);
		return keys;
	}
	
	public Dictionary<string, ButtonData> GetAllData()
	{
		// The live dictionary is returned, so callers' changes alter the shared table.
		return _buttonDatabase;	
	}
}

/// <summary>
/// Caches the animation clips of each character
/// </summary>
public class CharacterSpriteDataManager
{
	
	/// <summary>
	/// ID (from CharacterStrings) and name of animation clips
	/// </summary>
	private Dictionary<string, Dictionary<string, CharacterAnimationClip>> _characterAnimations = new Dictionary<string, Dictionary<string, CharacterAnimationClip>>();

	public CharacterSpriteDataManager()
	{
		
	}

	private static CharacterSpriteDataManager SINGLE_INSTANCE = null;
	public static CharacterSpriteDataManager GetInstance()
	{
		if (SINGLE_INSTANCE==null)
		{
			SINGLE_INSTANCE = new CharacterSpriteDataManager();
		}
		return SINGLE_INSTANCE;
	}

	public Dictionary<string, CharacterAnimationClip> GetAnimationClips(string id)
	{
		// Clips are loaded once per character ID and kept until ClearData; a failed load caches
		// nothing, so it is retried next call.
		if (!_characterAnimations.ContainsKey(id)){
			List<CharacterAnimationClip> animList = CharacterLoader.LoadClips(id);
			if (animList == null || animList.Count == 0) return null;
			Dictionary<string, CharacterAnimationClip> animDictionary = new Dictionary<string, CharacterAnimationClip>();
			// Clip names must be unique within a character, or Add throws.
			for (int i = 0; i < animList.Count; i++) animDictionary.Add(animList[i]._name, animList[i]);
			_characterAnimations.Add(id, animDictionary);
			return animDictionary;
		} else {
			return _characterAnimations[id]; 
		}
	}

	/// <summary>
	/// Clears up this singleton data for animation clips.
	/// </summary>
	public void ClearData(){
		_characterAnimations.Clear();
	}
}

/// <summary>
/// Level data of the chemical pipe microgame, read from and written to XML.
/// </summary>
public class ChemicalZData
{
	public int chemicalZDataID;
	public float gameTime;
	public ChemZGridType gridType;
	public Dictionary<ChemZGridPos, ChemicalPipeInfo> pipeInfo;
	private ChemZPipePos _entryPipePos;
	private ChemZPipePos _exitPipePos;

	public ChemicalZData ()
	{
	}

	public ChemZPipePos entryPipePos{
		get{return _entryPipePos;}
		set{
			// A 2x2 grid has no middle row, so MID is stored as BOT. The rule uses gridType at the
			// time of the set, so set gridType first.
			if (value == ChemZPipePos.MID && gridType == ChemZGridType.GRID_2x2)
				_entryPipePos = ChemZPipePos.BOT;
			else
				_entryPipePos = value;
		}
	}

	public ChemZPipePos exitPipePos{
		get{return _exitPipePos;}
		set{
			if (value == ChemZPipePos.MID && gridType == ChemZGridType.GRID_2x2)
				_exitPipePos = ChemZPipePos.BOT;
			else
				_exitPipePos = value;
		}
	}

	/// <summary>
	/// Gets the entry pipe pipe determined by the pos.
	/// </summary>
	/// <value>The entry pipe.</value>
	public ChemZGridPos entryPipe{
		get{
			switch(_entryPipePos){
			case ChemZPipePos.TOP: return ChemZGridPos.TOP_LEFT;
			case ChemZPipePos.MID: return ChemZGridPos.MID_LEFT;
			// Any position other than TOP or MID, including BOT, maps to the bottom-left cell.
			default: return ChemZGridPos.BOT_LEFT;
			}
		}
	}

	/// <summary>
	/// Gets the exit pipe determined by the pos.
	/// </summary>
	/// <value>The exit pipe.</value>
	public ChemZGridPos exitPipe{
		get{
			switch(_exitPipePos){
			case ChemZPipePos.TOP: return ChemZGridPos.TOP_RIGHT;
			case ChemZPipePos.MID: return ChemZGridPos.MID_RIGHT;
			default: return ChemZGridPos.BOT_RIGHT;
			}
		}
	}
	
	/// <summary>
	/// Loads the checmical z data by ID.  Will also get from XML
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void Load(int id){
		chemicalZDataID = id;
		pipeInfo = new Dictionary<ChemZGridPos, ChemicalPipeInfo>();
		string chemicalZFile = "Data/MicrogameData/chemicalz_" + chemicalZDataID;
		XmlNodeList cleaningList = XMLReaderUtils.GetMainNodesUtf8Xml(chemicalZFile, "ChemicalZ");
		if(cleaningList == null || cleaningList.Count == 0){
			UnityEngine.Debug.LogError("Loading of file "+ id + " was cancelled, no nodes seen");
			return;
		}
		XmlNode propertyNode = cleaningList[0].ChildNodes[0];
		XmlNode gridNodes = cleaningList[0].ChildNodes[1];
		
		gameTime = float.Parse(propertyNode.Attributes.GetNamedItem("time").Value, CultureInfo.InvariantCulture);
		gridType = (ChemZGridType) Enum.Parse(typeof(ChemZGridType), propertyNode.Attributes.GetNamedItem("gridtype").Value);
		// Load assigns the backing fields directly, so MID from a file stays MID even on a 2x2
		// grid, unlike when set through the properties.
		_entryPipePos = (ChemZPipePos) Enum.Parse(typeof(ChemZPipePos), propertyNode.Attributes.GetNamedItem("entrypipe").Value);
		_exitPipePos = (ChemZPipePos) Enum.Parse(typeof(ChemZPipePos), propertyNode.Attributes.GetNamedItem("exitpipe").Value);
		
		for (int i = 0; i < gridNodes.ChildNodes.Count; i++)
		{	//per cell
			ChemZGridPos pos = (ChemZGridPos) Enum.Parse(typeof(ChemZGridPos), gridNodes.ChildNodes[i].Attributes.GetNamedItem("position").Value);
			ChemicalPipeInfo info = new ChemicalPipeInfo();
			info.pipeType = (ChemicalPipeType) Enum.Parse(typeof(ChemicalPipeType), gridNodes.ChildNodes[i].Attributes.GetNamedItem("pipe").Value);
			info.pipeRotation = (ChemicalPipeRotation) Enum.Parse(typeof(ChemicalPipeRotation), gridNodes.ChildNodes[i].Attributes.GetNamedItem("rotation").Value);
			// A repeated position in the file overwrites the earlier cell instead of throwing.
			if (pipeInfo.ContainsKey(pos))
				pipeInfo[pos] = info;
			else
				pipeInfo.Add (pos, info);
		}
	}

	/// <summary>
	/// Saves the chemical z level to its XML file in the project's resources.
	/// </summary>
	public void Save(){
		XmlWriterSettings settings = new XmlWriterSettings();
		settings.Indent = true;
		settings.Encoding = System.Text.Encoding.UTF8;
		string chemicalZFile = "Assets/Game/Resources/Data/MicrogameData/chemicalz_" + chemicalZDataID + ".xml";
		XmlWriter writer = XmlWriter.Create(chemicalZFile, settings);
		
		try{
			writer.WriteStartDocument();
			
			//Start of xml file
			writer.WriteStartElement("ChemicalZ");
			
			//Properties tag
			writer.WriteStartElement("Properties");
			
			WriterUtils.WriteAttribute(writer, "id", chemicalZDataID.ToString()); 
			WriterUtils.WriteAttribute(writer, "time", gameTime.ToString(CultureInfo.InvariantCulture));
			WriterUtils.WriteAttribute(writer, "gridtype", gridType.ToString());
			WriterUtils.WriteAttribute(writer, "entrypipe", _entryPipePos.ToString());
			WriterUtils.WriteAttribute(writer, "exitpipe", _exitPipePos.ToString());
			writer.WriteEndElement();
			
			//Grid start
			writer.WriteStartElement("Grid");
			
			//write each cell
			foreach(ChemZGridPos pos in pipeInfo.Keys)
			{
				writer.WriteStartElement("Cell");
				WriterUtils.WriteAttribute(writer, "position", pos.ToString());
				WriterUtils.WriteAttribute(writer, "pipe", pipeInfo [pos].pipeType.ToString());
				WriterUtils.WriteAttribute(writer, "rotation", pipeInfo [pos].pipeRotation.ToString());
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			
			
			//End of xml file
			writer.WriteEndElement();
		}
		finally{
			writer.Close();
		}
	}
}

/// <summary>
/// Level data of the cleaning microgame, read from and written to XML.
/// </summary>
public class CleaningGameData
{
	public int _cleaningGameDataID;
	public List<CleansingItemType> filthItems;
	public float gameTime;
	
	public CleaningGameData ()
	{
		_cleaningGameDataID = -1;
	}

	public void Reset(){
		gameTime = 10f;
	}
	
	/// <summary>
	/// Loads the cleaning game data by ID.  Will also get from XML
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void Load(int id)
	{
		_cleaningGameDataID = id;
		string cleaningGameFile = "Data/MicrogameData/cleaning_" + _cleaningGameDataID;
		XmlNodeList cleaningList = XMLReaderUtils.GetMainNodesUtf8Xml(cleaningGameFile, "CleaningGame");
		if(cleaningList == null || cleaningList.Count == 0){
			UnityEngine.Debug.LogError("Loading of file "+ id + " was cancelled, no nodes seen");
			return;
		}
		// Reset runs only after the file is found, so a failed load keeps the earlier time.
		Reset();
		XmlNode propertyNode = cleaningList[0].ChildNodes[0];
		XmlNode corpseNode = cleaningList[0].ChildNodes[1];
		
		gameTime = float.Parse(propertyNode.Attributes.GetNamedItem("time").Value, CultureInfo.InvariantCulture);
		filthItems = new List<CleansingItemType>();
		for (int i = 0; i < corpseNode.ChildNodes.Count; i++)
		{	//per filth item
			filthItems.Add(CleansingItem.GetFilthType(corpseNode.ChildNodes[i].Attributes.GetNamedItem("type").Value));
		}
	}
	
	/// <summary>
	/// Saves the cleaning game level to its XML file in the project's resources.
	/// </summary>
	public void Save(){
		XmlWriterSettings settings = new XmlWriterSettings();
		settings.Indent = true;
		settings.Encoding = System.Text.Encoding.UTF8;
		string cleaningGameFile = "Assets/Game/Resources/Data/MicrogameData/cleaning_" + _cleaningGameDataID + ".xml";
		XmlWriter writer = XmlWriter.Create(cleaningGameFile, settings);
		
		try{
			writer.WriteStartDocument();
			
			//Start of xml file
			writer.WriteStartElement("CleaningGame");
			
			//Properties tag
			writer.WriteStartElement("Properties");
			
			WriterUtils.WriteAttribute(writer, "id", _cleaningGameDataID.ToString()); 
			WriterUtils.WriteAttribute(writer, "time", gameTime.ToString(CultureInfo.InvariantCulture));
			writer.WriteEndElement();
			
			//Corpse start
			writer.WriteStartElement("Corpse");
			
			//write each filth item
			foreach(CleansingItemType type in filthItems)
			{
				writer.WriteStartElement("Filth");
				WriterUtils.WriteAttribute(writer, "type", CleansingItem.GetFilthType(type));
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			
			
			//End of xml file
			writer.WriteEndElement();
		}
		finally{
			writer.Close();
		}
	}
}

//<summary>
//Cutscene data: where and when a cutscene plays, and whether it is the intro, credits, ending or survey end.
//</summary>

public class CutSceneData
{
	public string _name;
	public int _townID;			//town to play cutscene at startup
	public int _levelIndex;		//level at which this is trigered (also see townID)
	public bool _playAtStart;	//starts at startup at a specific location (townID)
	public bool _isCredits;		//credit is at during opening screen
	public bool _isIntro;		//always play intro first even before credits.  exclusive of credits
	public bool _isEnding;		//this is the end of the game.  exclusive to credits and intro
	public bool _isSurveyEnd;		//end survey

	public CutSceneData(){
		_name = "TempCutscene"; _townID = 1; _levelIndex = 0; _playAtStart = true;
		_isCredits = false; _isIntro = false; _isEnding = false;
	}

	public void SetAsIntro(){
		_townID = 0; _levelIndex = 0; _playAtStart = true;
		_isCredits = false; _isIntro = true; _isEnding = false; _isSurveyEnd = false;
	}

	public void SetAsCredits(){
		_townID = 0; _levelIndex = 0; _playAtStart = true;
		_isCredits = true; _isIntro = false; _isEnding = false; _isSurveyEnd = false;
	}

	public void SetAsEnding(){
		_townID = 0; _levelIndex = 0; _playAtStart = true;
		_isCredits = false; _isIntro = false; _isEnding = true; _isSurveyEnd = false;
	}

	public void SetAsSurveyEnding(){
		_townID = 0; _levelIndex = 0; _playAtStart = true;
		_isCredits = false; _isIntro = false; _isEnding = false; _isSurveyEnd = true;
	}

	public void SetTownID(int id){
		_townID = id;
		// Any real town or level clears every special flag, so a cutscene bound to a place is
		// never also intro, credits, ending or survey end.
		if (id > 0) { 
			_isCredits = false; _isIntro = false; _isEnding = false; _isSurveyEnd = false; 
		}
	}

	public void SetLevelIndex(int index){
		_levelIndex = index;
		if (index > 0) { 
			_isCredits = false; _isIntro = false; _isEnding = false;  _isSurveyEnd = false;
		}
	}
}

/// <summary>
/// Per-device screen, camera and memory settings, plus the scenes that need screen offsets on the device.
/// </summary>
public class DeviceData
{
	protected DeviceType type;
	protected Vector2 screenResolution;
	protected Vector2 screenMaintained;
	protected Vector2 screenRatio;
	protected Vector2 screenOffset;
	protected Vector3 cameraPosition;
	protected float cameraSize;
	protected int deviceRAM;
	protected List<int> scenesForOffsets;
	protected float minMapAngle = 1.1f;
	protected float maxMapAngle = 19.3f;
	protected float minSkyX = -2.1f;
	protected float maxSkyX = 0f;
	public static Vector2 BASE_RESOLUTION = new Vector2 (1024, 768);

	public DeviceData(){
		type = DeviceType.PC;
		screenResolution = BASE_RESOLUTION;
		screenMaintained = BASE_RESOLUTION;
		screenRatio = Vector2.one;
		screenOffset = Vector2.zero;
		cameraPosition = new Vector3 (0f, 0f, -1000);
		cameraSize = 1f;
		deviceRAM = 512;
		scenesForOffsets = new List<int>();
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="DeviceData"/> class.
	/// </summary>
	/// <param name="type">Device enum type</param>
	/// <param name="offsetScene">Scenes needing offsets, separated by '|'.</param>
	/// <param name="screenData">Screen data.</param>
	public DeviceData(int type, string offsetScene, Dictionary<string, float> screenData)
	{
		this.type = (DeviceType)type;
		scenesForOffsets = new List<int> ();
		// An empty string gives no offset scenes; duplicates in the list are stored once.
		if (offsetScene.Length > 0) {
			string[] scenes = offsetScene.Split ('|');
			if (scenes.Length > 0) {
				for (int i = 0; i < scenes.Length; i++) {
					int s = int.Parse (scenes [i]);
					if (!ContainsOffsetScene (s))
						scenesForOffsets.Add (s);
				}
			}
		}
		// Every key must be present in screenData or the indexer throws KeyNotFoundException.
		screenResolution = new Vector2(screenData["screen_resolutionX"], screenData["screen_resolutionY"]);
		screenMaintained = new Vector2(screenData["screen_maintainedX"], screenData["screen_maintainedY"]);
		screenRatio = new Vector2(screenData["screen_ratioX"], screenData["screen_ratioY"]);
		screenOffset = new Vector2(screenData["screen_offsetX"], screenData["screen_offsetY"]);
		cameraPosition = new Vector3(screenData["camera_positionX"], screenData["camera_positionY"], screenData["camera_positionZ"]);
		cameraSize = screenData["camera_size"];
		deviceRAM = (int)screenData["ram"];
		minMapAngle = screenData["min_map_angle"];
		maxMapAngle = screenData["max_map_angle"];
		minSkyX = screenData["min_map_skyx"];
		maxSkyX = screenData["max_map_skyx"];
	}

	#region //NATIVE-INTERFACING
	public DeviceType Type {
		get { return type; }
	}

	public Vector2 ScreenResolution {
		get { return screenResolution; }
	}

	public Vector2 ScreenMaintained {
		get { return screenMaintained; }
	}

	public Vector2 ScreenRatio {
		get { return screenRatio; }
	}

	public Vector2 ScreenOffset {
		get { return screenOffset; }
	}

	public Vector3 CameraPosition {
		get { return cameraPosition; }
	}

	public float CameraSize {
		get { return cameraSize; }
	}

	public int DeviceRAM {
		get{ return deviceRAM; }
	}

	public List<int> GetOffsetScenesList(){
		return scenesForOffsets;
	}

	public bool ContainsOffsetScene(int sceneType) {
		return scenesForOffsets.Contains (sceneType);
	}

	public bool ContainsOffsetScene(SceneType sceneType){
		return ContainsOffsetScene ((int)sceneType);
	}

	public float MinMapAngle{
		get{ return minMapAngle; }
	}

	public float MaxMapAngle{
		get{ return maxMapAngle; }
	}

	public float MinSkyX{
		get{ return minSkyX; }
	}

	public float MaxSkyX{
		get{ return maxSkyX; }
	}
	#endregion


	#region //Additional Logic
	public bool IsWeakDevice(){
		// The threshold matches the default of 512, so the default device never counts as weak.
		return deviceRAM < 512;
	}

	public bool DoesDeviceNeedOffsets(){
		return scenesForOffsets.Count > 0;
	}

	public bool IsIpad(){
		return type == DeviceType.IPAD_1 || type == DeviceType.IPAD_2 || type == DeviceType.IPAD_3 || type == DeviceType.IPAD_MINI;
	}

	public bool IsTablet(){
		return ScreenResolution.y >= 768;
	}

	public bool IsPhone(){
		return ScreenResolution.y < 768;
	}

	public bool IsAndroid(){
		// This relies on all Android device types coming at or after ANDROID_32HD in the enum.
		return (int) type >= (int) DeviceType.ANDROID_32HD;
	}

	public float GetAspectRatio(){
		return ScreenResolution.x / ScreenResolution.y;
	}

	public void AdjustDetailsForAndroid(){
		if (!IsAndroid ())
			return;
		deviceRAM = SystemInfo.systemMemorySize;
		float screenH = AndroidDisplayMetrics.HeightPixels;
		float screenW = AndroidDisplayMetrics.WidthPixels;
		// Only this device type is adjusted, and only when the real screen is shorter than
		// configured. Example: with 600 maintained and 552 real pixels, cameraSize is 0.92, camera
		// y is 0.08 and the y offset is 48.
		if (type == DeviceType.ANDROID_169_1024x600 && screenH < screenResolution.y) {
			screenResolution.y = screenH;
			cameraSize = screenH / screenMaintained.y;
			cameraPosition.y = 1 - cameraSize;
			screenOffset.x = (screenMaintained.x - screenW)/2;
			screenOffset.y = screenMaintained.y - screenH;
		}
	}
	#endregion

}
