/*
 * Tracks "complete every item" achievements. For each trigger type it keeps a map from item id to
 * a done flag, and it calls AchievementManager once every flag for that type is set. Item id lists
 * come from one XML resource and station upgrade targets from a second one. Load must run before
 * Trigger, TriggerStationUpgrade, LoadPlayerProgress or SavePlayerProgress, because those methods
 * index dictionaries that Load builds. Per-player flags and station counts are stored in
 * PlayerData as ints under prefixed keys. ReloadCustomData rebuilds the id lists from other game
 * databases, and SaveData writes them to the XML asset.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public class AchievementCustomData
{
    /// <summary>
    /// A flag's PlayerData key is this prefix, the trigger name, "_" and the item id, so trigger
    /// ALL_TOWNS_VISITED with town 3 gives "AC_ALL_TOWNS_VISITED_3".
    /// </summary>
    private const string DATA_PREFIX = "AC_";
    /// <summary>
    /// A station's PlayerData key is this prefix plus the station id, and the stored value is its
    /// upgrade count.
    /// </summary>
    private const string STATION_PREFIX = "AC_STATION_";

    /// <summary>
    /// Item ids per data category as read from XML. One list can back several triggers: TOWNS feeds
    /// three and LEVELS feeds two.
    /// </summary>
    private Dictionary<AchievementCustomDataType, List<int>> _customData;
    /// <summary>
    /// For each trigger, maps item id to whether that item is done. LoadProgress fixes the keys,
    /// and Trigger only flips values.
    /// </summary>
    private Dictionary<AchievementTriggerType, Dictionary<int, bool>> _customAchievementProgress;
    /// <summary>
    /// Upgrades needed per station id.
    /// </summary>
    private Dictionary<int, int> _stationTarget;
    /// <summary>
    /// Upgrades counted so far per station id; LoadStationData resets every entry to 0.
    /// </summary>
    private Dictionary<int, int> _stationProgress;

    /// <summary>
    /// Marks one item done and re-scans every flag of the type, so the final unset item fires the
    /// achievement. Any later call with a known param calls AchievementManager again. An unknown
    /// param only logs a warning, and an unregistered type throws on the dictionary lookup.
    /// </summary>
    public void Trigger(AchievementTriggerType type, int param)
    {
        if (_customAchievementProgress[type].ContainsKey(param))
        {
            _customAchievementProgress[type][param] = true;

            bool checkedAll = true;
            // Stops at the first unset flag. With flags {1:true, 2:false}, checkedAll ends false
            // and nothing fires.
            foreach (int i in _customAchievementProgress[type].Keys)
            {
                if (_customAchievementProgress[type][i] == false)
                {
                    checkedAll = false;
                    break;
                }
            }

            if (checkedAll)
            {
                AchievementManager.GetInstance().Trigger(type);
            }
        }
        else
        {
            Debug.LogWarning("Param for custom achievement type " + type + " does not exist!");
        }
    }

    /// <summary>
    /// Counts one upgrade and, once the count reaches the target, marks this station done under
    /// ALL_STATIONS_MAXED using the station id as param. Those ids must match the STATION_LEVELS
    /// item ids, or Trigger only warns. With a target of 3, the third call fires, and later calls
    /// keep counting and firing.
    /// </summary>
    public void TriggerStationUpgrade(int stationID)
    {
        if (_stationProgress.ContainsKey(stationID))
        {
            _stationProgress[stationID]++;

            if (_stationProgress[stationID] >= _stationTarget[stationID])
            {
                Trigger(AchievementTriggerType.ALL_STATIONS_MAXED, stationID);
            }
        }
        else
        {
            Debug.LogWarning("Warning! Progress data doesn't contain a value for station id " + stationID);
        }
    }

    /// <summary>
    /// Reloads the id lists and station tables from XML, which zeroes station counts. The done
    /// flags in _customAchievementProgress are left as they were.
    /// </summary>
    public void Clear()
    {
        LoadData();
    }

    /// <summary>
    /// The order matters here, because LoadProgress reads the id lists that LoadData fills.
    /// </summary>
    public void Load()
    {
        LoadData();
        LoadProgress();
    }

	/// <summary>
	/// Expects a root whose children carry an id attribute naming an AchievementCustomDataType
	/// member, each child holding items with integer id attributes. An unknown name makes
	/// Enum.Parse throw. A repeated category throws on Add, and a repeated item id is kept here but
	/// makes LoadProgress throw.
	/// </summary>
	private void LoadData()
	{
		_customData = new Dictionary<AchievementCustomDataType, List<int>>();
		XmlNodeList xmlNodeList = XMLReaderUtils.GetMainNodesUtf8Xml("Data/AchievementCustomData", "AchievementCustomData");
		
		Assertion.Assert(xmlNodeList.Count > 0, "AchievementCustomData.xml failed to load. No nodes seen");
		
		for (int i=0; i < xmlNodeList[0].ChildNodes.Count; i++)
		{
            string type = xmlNodeList[0].ChildNodes[i].Attributes.GetNamedItem("id").Value;
            AchievementCustomDataType key = (AchievementCustomDataType) Enum.Parse(typeof(AchievementCustomDataType), type);
			_customData.Add(key, new List<int>());
            for (int j = 0; j < xmlNodeList[0].ChildNodes[i].ChildNodes.Count; j++)
            {
                int data = int.Parse(xmlNodeList[0].ChildNodes[i].ChildNodes[j].Attributes.GetNamedItem("id").Value);
                _customData[key].Add(data);
            }
        }

        LoadStationData();
    }

    /// <summary>
    /// Reads only the first child under the root; each of its children supplies a station id and an
    /// amount. A repeated id throws on Add.
    /// </summary>
    private void LoadStationData()
    {
        _stationTarget = new Dictionary<int, int>();
        _stationProgress = new Dictionary<int, int>();

        XmlNodeList xmlNodeList = XMLReaderUtils.GetMainNodesUtf8Xml("Data/AchievementStationData", "AchievementStationData");

        Assertion.Assert(xmlNodeList.Count > 0, "AchievementStationData.xml failed to load. No nodes seen");

        for (int i = 0; i<xmlNodeList[0].ChildNodes[0].ChildNodes.Count; i++)
        {
            int id = int.Parse(xmlNodeList[0].ChildNodes[0].ChildNodes[i].Attributes.GetNamedItem("id").Value);
            int amount = int.Parse(xmlNodeList[0].ChildNodes[0].ChildNodes[i].Attributes.GetNamedItem("amount").Value);
            _stationTarget.Add(id, amount);
            _stationProgress.Add(id, 0);
        }
	}

    /// <summary>
    /// Builds fresh, all-false flag maps for eleven triggers. Triggers that share a category each
    /// get their own map, so their flags are independent.
    /// </summary>
    private void LoadProgress()
    {
        _customAchievementProgress = new Dictionary<AchievementTriggerType, Dictionary<int, bool>>();

        LoadProgress(AchievementTriggerType.ALL_TOWNS_VISITED, AchievementCustomDataType.TOWNS);
        LoadProgress(AchievementTriggerType.ALL_ZOMBIES_UNLOCKED, AchievementCustomDataType.ZOMBIES);
        LoadProgress(AchievementTriggerType.ALL_BUTLERS_ASSEMBLED, AchievementCustomDataType.BUTLERS);
        LoadProgress(AchievementTriggerType.ALL_EQUIPMENTS_MAXED, AchievementCustomDataType.EQUIPMENTS);
        LoadProgress(AchievementTriggerType.ALL_STATIONS_MAXED, AchievementCustomDataType.STATION_LEVELS);
        LoadProgress(AchievementTriggerType.ALL_GRAVEYARDGAMES_PLAYED, AchievementCustomDataType.GRAVEYARD_GAMES);
        LoadProgress(AchievementTriggerType.ALL_VEHICLE_TOWNS_FINISHED, AchievementCustomDataType.VEHICLE_TOWNS);
        LoadProgress(AchievementTriggerType.ALL_TOWNS_FINISHED, AchievementCustomDataType.TOWNS);
        LoadProgress(AchievementTriggerType.ALL_TOWNS_FINISHED_LOCAMODE, AchievementCustomDataType.TOWNS);
        LoadProgress(AchievementTriggerType.ALL_LEVELS_EXPERT, AchievementCustomDataType.LEVELS);
        LoadProgress(AchievementTriggerType.ALL_LEVELS_PERFECT, AchievementCustomDataType.LEVELS);
    }

    /// <summary>
    /// Throws if the category is absent from the XML data.
    /// </summary>
    private void LoadProgress(AchievementTriggerType trigger, AchievementCustomDataType customDataType)
    {
        _customAchievementProgress[trigger] = new Dictionary<int, bool>();
        foreach (int data in _customData[customDataType])
        {
            _customAchievementProgress[trigger].Add(data, false);
        }
    }

    /// <summary>
    /// Uses the same trigger and category pairs as LoadProgress and overwrites the flags from
    /// PlayerData. A missing key reads as 0, which means not done.
    /// </summary>
    public void LoadPlayerProgress(string playerName)
    {
        LoadPlayerProgress(AchievementTriggerType.ALL_TOWNS_VISITED, AchievementCustomDataType.TOWNS, playerName);
        LoadPlayerProgress(AchievementTriggerType.ALL_ZOMBIES_UNLOCKED, AchievementCustomDataType.ZOMBIES, playerName);
        LoadPlayerProgress(AchievementTriggerType.ALL_BUTLERS_ASSEMBLED, AchievementCustomDataType.BUTLERS, playerName);
        LoadPlayerProgress(AchievementTriggerType.ALL_EQUIPMENTS_MAXED, AchievementCustomDataType.EQUIPMENTS, playerName);
        LoadPlayerProgress(AchievementTriggerType.ALL_STATIONS_MAXED, AchievementCustomDataType.STATION_LEVELS, playerName);
        LoadPlayerProgress(AchievementTriggerType.ALL_GRAVEYARDGAMES_PLAYED, AchievementCustomDataType.GRAVEYARD_GAMES, playerName);
        LoadPlayerProgress(AchievementTriggerType.ALL_VEHICLE_TOWNS_FINISHED, AchievementCustomDataType.VEHICLE_TOWNS, playerName);
        LoadPlayerProgress(AchievementTriggerType.ALL_TOWNS_FINISHED, AchievementCustomDataType.TOWNS, playerName);
        LoadPlayerProgress(AchievementTriggerType.ALL_TOWNS_FINISHED_LOCAMODE, AchievementCustomDataType.TOWNS, playerName);
        LoadPlayerProgress(AchievementTriggerType.ALL_LEVELS_EXPERT, AchievementCustomDataType.LEVELS, playerName);
        LoadPlayerProgress(AchievementTriggerType.ALL_LEVELS_PERFECT, AchievementCustomDataType.LEVELS, playerName);

        LoadStationUpgradeProgress(playerName);
    }

    private void LoadPlayerProgress(AchievementTriggerType key, AchievementCustomDataType customDataType, string playerName)
    {
        foreach (int data in _customData[customDataType])
        {
            // Assigning through the indexer also adds ids that the flag map lacks, for example
            // after ReloadCustomData has grown a list.
            _customAchievementProgress[key][data] = (PlayerData.GetInstance().GetPlayerInt(playerName, DATA_PREFIX + key + "_" + data, 0)) == 1 ? true : false;
        }
    }

    /// <summary>
    /// Each stored count defaults to 0. The Add branch covers ids that appear in the targets but
    /// not in the progress map.
    /// </summary>
    private void LoadStationUpgradeProgress(string playerName)
    {
        foreach (int key in _stationTarget.Keys)
        {
            if (_stationProgress.ContainsKey(key))
            {
                _stationProgress[key] = PlayerData.GetInstance().GetPlayerInt(playerName, STATION_PREFIX + key, 0);
            }
            else
            {
                _stationProgress.Add(key,PlayerData.GetInstance().GetPlayerInt(playerName, STATION_PREFIX + key, 0));
            }
        }
    }

    /// <summary>
    /// Writes each category as a Data element with its id and a fixed dimension of "1", and each
    /// item as an Item element, which is the shape LoadData reads. The path is relative to the
    /// process working directory, and the finally block closes the file even if a write throws.
    /// </summary>
    public void SaveData()
    {
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Indent = true;
        settings.Encoding = Encoding.UTF8;
        string url = "Assets/Game/Resources/Data/AchievementCustomData.xml";
        XmlWriter writer = XmlWriter.Create(url, settings);
        try
        {
            writer.WriteStartDocument();
            writer.WriteStartElement("AchievementCustomData");

            foreach (AchievementCustomDataType type in _customData.Keys)
            {
                writer.WriteStartElement("Data");
                WriterUtils.WriteAttribute(writer, "id", type.ToString());
                WriterUtils.WriteAttribute(writer, "dimension", "1");
                foreach (int data in _customData[type])
                {
                    writer.WriteStartElement("Item");
                    WriterUtils.WriteAttribute(writer, "id", data.ToString());
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        finally
        {
            writer.Close();
        }
    }

    /// <summary>
    /// Writes every flag as 1 or 0 under the same keys that LoadPlayerProgress reads.
    /// </summary>
    public void SavePlayerProgress(string playerName)
    {
        foreach (AchievementTriggerType key in _customAchievementProgress.Keys)
        {
            foreach (int data in _customAchievementProgress[key].Keys)
            {
                PlayerData.GetInstance().SetPlayerInt(playerName, DATA_PREFIX + key + "_" + data, _customAchievementProgress[key][data] ? 1 : 0);
            }
        }

        SaveStationProgress(playerName);
    }

    private void SaveStationProgress(string playerName)
    {
        foreach (int key in _stationProgress.Keys)
        {
            PlayerData.GetInstance().SetPlayerInt(playerName, STATION_PREFIX + key, _stationProgress[key]);
        }
    }

    /// <summary>
    /// Replaces the id lists in place. Each category must already exist from LoadData or the
    /// indexer throws, and the flag maps are not rebuilt here.
    /// </summary>
    public void ReloadCustomData()
    {
        ReloadTownData();
        ReloadVehicleTownData();
        ReloadZombies();
        ReloadButlers();
        ReloadEquipments();
        ReloadGraveyardGames();
        ReloadLevels();
        ReloadStations();
    }

    private void ReloadTownData()
    {
        _customData[AchievementCustomDataType.TOWNS].Clear();
        foreach (int townid in LevelDataManager.GetInstance()._townDatabase.Keys)
        {            
            _customData[AchievementCustomDataType.TOWNS].Add(townid);
        }
    }

    /// <summary>
    /// The vehicle town ids are fixed values here rather than read from a database.
    /// </summary>
    private void ReloadVehicleTownData()
    {
        _customData[AchievementCustomDataType.VEHICLE_TOWNS].Clear();
        _customData[AchievementCustomDataType.VEHICLE_TOWNS].Add(2);
        _customData[AchievementCustomDataType.VEHICLE_TOWNS].Add(5);
        _customData[AchievementCustomDataType.VEHICLE_TOWNS].Add(8);
    }

    private void ReloadZombies()
    {
        _customData[AchievementCustomDataType.ZOMBIES].Clear();
        foreach (int zombieid in GMDataManager.GetInstance()._zombieDatabase.Keys)
        {            
            _customData[AchievementCustomDataType.ZOMBIES].Add(zombieid);
        }
    }

    private void ReloadButlers()
    {
        _customData[AchievementCustomDataType.BUTLERS].Clear();
        foreach (int butlerid in GMDataManager.GetInstance()._assistantDatabase.Keys)
        {            
            _customData[AchievementCustomDataType.BUTLERS].Add(butlerid);
        }
    }

    private void ReloadEquipments()
    {
        _customData[AchievementCustomDataType.EQUIPMENTS].Clear();
        _customData[AchievementCustomDataType.EQUIPMENTS].Add(1);
        _customData[AchievementCustomDataType.EQUIPMENTS].Add(2);
        _customData[AchievementCustomDataType.EQUIPMENTS].Add(3);
    }

    /// <summary>
    /// Graveyard games reuse the town ids.
    /// </summary>
    private void ReloadGraveyardGames()
    {
        _customData[AchievementCustomDataType.GRAVEYARD_GAMES].Clear();
        foreach (int townid in LevelDataManager.GetInstance()._townDatabase.Keys)
        {
            _customData[AchievementCustomDataType.GRAVEYARD_GAMES].Add(townid);
        }
    }

    private void ReloadLevels()
    {
        _customData[AchievementCustomDataType.LEVELS].Clear();
        foreach (int levelid in LevelDataManager.GetInstance()._levelDatabase.Keys)
        {
            // Level id 0 is excluded from the list.
            if (levelid == 0)
                continue;
            _customData[AchievementCustomDataType.LEVELS].Add(levelid);
        }
    }

    private void ReloadStations()
    {
    }
}
