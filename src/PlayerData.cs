/*
 * Keeps key-value settings in memory and loads and saves them as XML files through
 * GameAppDataReader and GameAppDataWriter. PlayerData is a singleton built on first use. It holds
 * one main store in GM2AppData.xml under Unity's persistent data path, plus named slots, each with
 * its own store, writer and reader, and its own file named after the slot. The list of slot names
 * is itself a value in the main store, so the main file is read before any slot is created.
 * PlayerMetrics is a second singleton with one store in GameRecord.xml under the system
 * application data folder. Nothing reaches disk until a WriteToFile method is called.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;

public class PlayerData {
	//This is a singleton
	private static PlayerData SINGLE_INSTANCE = null;

	//Main app data; by default, the game will open a main GameAppData
	//and that'll be equivalent to the default playerprefs. Because people
	//wanted to have more slots, I had to build it this way.
	private GameAppData mainData;
	private GameAppDataWriter mainWriter;
	private GameAppDataReader mainReader;

	private string appDataLocation;

	//dictionaries of other players data
	private Dictionary<string, GameAppData> playerData = new Dictionary<string, GameAppData>();
	private Dictionary<string, GameAppDataWriter> playerWriter = new Dictionary<string, GameAppDataWriter>();
	private Dictionary<string, GameAppDataReader> playerReader = new Dictionary<string, GameAppDataReader>();

	//Private Constructor
	private PlayerData() {
		mainData = new GameAppData();

		//---Application Data (Android and PC) ---
		appDataLocation = Application.persistentDataPath + "/";
		Debug.Log ("Player Data Location: " + appDataLocation);
		string mainFile = "GM2AppData.xml";
		
		mainWriter = new GameAppDataWriter(mainData, appDataLocation, mainFile);
		mainReader = new GameAppDataReader(mainData, appDataLocation, mainFile);
		//---------------------------------------
		mainReader.Execute();

		//-------------- FOR ALL OTHER SLOTS ---------
		string[] allPlayers = GetString("All_Players", string.Empty).Split(':'); //all other players separated by :
		// Slot names are kept in the main store as one string joined by ':'. This is why they can
		// only be read after mainReader has run. If the key is missing, splitting the empty
		// default still gives one element, so a slot with an empty name is registered.
		foreach(string player in allPlayers)
		{
			LoadPlayerData(player);
		}

		//Read the player data
		foreach(GameAppDataReader reader in playerReader.Values)
		{
			// Readers run only here, after every listed slot is registered. A slot registered
			// later through AddPlayer or the private getters starts empty and is not read.
			reader.Execute();
		}
	}

	//Methods
	//-------
	#region Methods
	//Get a reference to this singleton
	public static PlayerData GetInstance() {
		// The first call builds the instance, and the constructor reads every file. Later calls
		// return the same object.
		if(SINGLE_INSTANCE == null) {
			SINGLE_INSTANCE = new PlayerData();
		}
		
		return SINGLE_INSTANCE;
	}

	public void DeletePlayerData(string player)
	{
		// An unknown name only logs a warning, so deleting twice is harmless.
		if(!playerData.ContainsKey(player))
		{
			Debug.LogWarning("Player " + player + " does not exist.");
			return;
		}

		Debug.Log ("DeletePlayerData - " + player);

		// The All_Players value in the main store is not changed here. A name still listed there
		// is registered again as an empty slot on the next start.
		playerData.Remove(player);
		playerWriter.Remove(player);
		playerReader.Remove(player);
		File.Delete(appDataLocation + "/" + player + ".xml");
	}

	//APP DATA SETTERS AND GETTERS --------------------
	#region App Data Setters
	public void SetString(string key, string value) {
		// These setters only change the main store in memory. They persist only after WriteToFile,
		// as OptionsData.SaveData does.
		mainData.SetString(key, value);
	}
	
	public void SetInt(string key, int value) {
		mainData.SetInt(key, value);
	}
	
	public void SetFloat(string key, float value) {
		mainData.SetFloat(key, value);
	}
	#endregion
	
	//Getters
	#region App Data Getters
	public string GetString(string key, string defaultValue = "") {
		return mainData.GetString(key, defaultValue);
	}
	
	public int GetInt(string key, int defaultValue = 0) {
		return mainData.GetInt(key, defaultValue);
	}
	
	public float GetFloat(string key, float defaultValue = 0.0f) {
		return mainData.GetFloat(key, defaultValue);
	}
	#endregion

	//Utility
	#region App Data Utility
	public bool HasKey(string key) {
		return mainData.HasKey(key);
	}
	
	public void DeleteKey(string key) {
		mainData.DeleteKey(key);
	}
	
	public void DeleteAll() {
		mainData.DeleteAll();
	}
	
	public void WriteToFile() {
		mainWriter.Execute();
	}
	#endregion
	//--------------------------------------------------

	private GameAppData GetPlayerData(string player)
	{
		// An unknown name is registered on the spot instead of failing. Its file is not read, so
		// the getters below return their defaults and the setters fill a fresh empty store.
		if(!playerData.ContainsKey(player))
		{
			Debug.Log("Player " + player + " data does not exist. Creating...");

			LoadPlayerData(player);
		}

		return playerData[player];
	}

	private GameAppDataReader GetPlayerReader(string player)
	{
		if(!playerReader.ContainsKey(player))
		{
			Debug.Log("Player " + player + " does not exist (GetPlayerReader). Creating...");
			LoadPlayerData(player);
		}
		
		return playerReader[player];
	}
	
	private GameAppDataWriter GetPlayerWriter(string player)
	{
		if(!playerWriter.ContainsKey(player))
		{
			Debug.Log("Player " + player + " does not exist (GetPlayerWriter). Creating...");
			LoadPlayerData(player);
		}

		return playerWriter[player];
	}

	//PLAYER DATA SETTERS AND GETTERS ----------------
	#region PlayerData Setters
	public void SetPlayerString(string player, string key, string value) {
		GetPlayerData(player).SetString(key, value);
	}
	
	public void SetPlayerInt(string player, string key, int value) {
		GetPlayerData(player).SetInt(key, value);
	}
	
	public void SetPlayerFloat(string player, string key, float value) {
		GetPlayerData(player).SetFloat(key, value);
	}
	#endregion

	//Getters
	#region PlayerData Getters
	public string GetPlayerString(string player, string key, string defaultValue = "") {
		return GetPlayerData(player).GetString(key, defaultValue);
	}
	
	public int GetPlayerInt(string player, string key, int defaultValue = 0) {
		return GetPlayerData(player).GetInt(key, defaultValue);
	}
	
	public float GetPlayerFloat(string player, string key, float defaultValue = 0.0f) {
		return GetPlayerData(player).GetFloat(key, defaultValue);
	}
	#endregion

	//Utility
	#region Player Data Utility
	public bool HasPlayerKey(string player, string key) {
		return GetPlayerData(player).HasKey(key);
	}
	
	public void DeletePlayerKey(string player, string key) {
		GetPlayerData(player).DeleteKey(key);
	}
	
	public void DeletePlayerAll(string player) {
		GetPlayerData(player).DeleteAll();
	}
	#endregion
	
	public void WriteToFilePlayer(string player) {
		// This writes only the named slot's file. WriteToFile writes only the main file, so each
		// has to be called on its own.
		GetPlayerWriter(player).Execute();
	}

	//-------------------
	public void AddPlayer(string player)
	{
		LoadPlayerData(player);
	}

	
	/// <summary>
	/// The data, writer and reader for a slot are added together, and DeletePlayerData removes them
	/// together. So the three dictionaries hold the same names, and checking playerData alone
	/// guards all three. For example, slot "slot2" uses appDataLocation + "slot2.xml" for both
	/// reading and writing.
	/// </summary>
	private void LoadPlayerData(string player) {

		//If it already exists, well just skip that.
		if(playerData.ContainsKey(player))
		{
			Debug.Log("Player " + player + " already exists.");
			return;
		}

		//Create a new game app data
		GameAppData app = new GameAppData();
		
		//Add it to the dictionary
		playerData.Add(player, app);
		
		//Create the writer
		playerWriter.Add(player, new GameAppDataWriter(app, appDataLocation, player + ".xml"));

		//And reader
		playerReader.Add(player, new GameAppDataReader(app, appDataLocation, player + ".xml"));
	}

	#endregion

}

//PlayerMetrics
public class PlayerMetrics {
	
	//This is a singleton
	private static PlayerMetrics SINGLE_INSTANCE = null;
	
	//Internal variables
	private GameAppData appData;
	private GameAppDataWriter writer;
	private GameAppDataReader reader;
	
	//PlayerMetrics constructor
	private PlayerMetrics() {
		appData = new GameAppData();

		// This base folder comes from the operating system's application data folder plus
		// GlobalVariables.AppDataLocation, not from Unity's persistent data path. So the metrics
		// file is stored apart from PlayerData's files.
		string prepend = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
		prepend += GlobalVariables.AppDataLocation;
		string fileName = "GameRecord.xml";
		
		writer = new GameAppDataWriter(appData, prepend, fileName);
		reader = new GameAppDataReader(appData, prepend, fileName);
	}
	
	//Get a reference to the singleton
	public static PlayerMetrics GetInstance() {
		if(SINGLE_INSTANCE == null) {
			SINGLE_INSTANCE = new PlayerMetrics();
			// The constructor only wires up the writer and reader. The file is read here, once,
			// when the instance is first created.
			SINGLE_INSTANCE.ReadFromFile();
		}
		return SINGLE_INSTANCE;
	}
	
	public void SetString(string key, string value) {
		appData.SetString(key, value);
	}
	
	public string GetString(string key, string defaultValue = "") {
		return appData.GetString(key, defaultValue);
	}
	
	public void SetInt(string key, int value) {
		appData.SetInt(key, value);
	}
	
	public int GetInt(string key, int defaultValue = 0) {
		return appData.GetInt(key, defaultValue);
	}
	
	public void SetFloat(string key, float value) {
		appData.SetFloat(key, value);
	}
	
	public float GetFloat(string key, float defaultValue = 0.0f) {
		return appData.GetFloat(key, defaultValue);
	}
	
	public bool HasKey(string key) {
		return appData.HasKey(key);
	}
	
	public void DeleteKey(string key) {
		appData.DeleteKey(key);
	}
	
	public void DeleteAll() {
		appData.DeleteAll();
	}
	
	public void WriteToFile() {
		writer.Execute();
	}
	
	/// <summary>
	/// Calling this again reads the file into the same store that the getters use.
	/// </summary>
	public void ReadFromFile() {
		reader.Execute();
	}
}
