/*
 * Holds upgrade records for stations, assistants and clothing levels: default slots are built in
 * code, values from an XML resource are laid over them, and all records can be written back to an
 * XML file. The constructor runs Reset, Initialize and Load in that order, and Load only updates
 * records that Initialize already created. Each station gets four levels, and stations 1 and 4
 * also get a second set of four kept in a separate dictionary. Every station record gets a running
 * _toolIndex across both sets, which the single-argument lookup searches.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Text;
using System.IO;


public class UpgradeManager
{


    /// <summary>
    /// Counts the station records created by Initialize and doubles as the next _toolIndex to hand
    /// out; Initialize zeroes it, Reset does not.
    /// </summary>
    public int _countStationUpgrades;
    /// <summary>
    /// Keyed by station ID; each list holds levels 1 to 4 at indices 0 to 3, all with
    /// _stationNumber 0.
    /// </summary>
    public Dictionary<int, List<StationUpgradeData>> _stationUpgrades = new Dictionary<int, List<StationUpgradeData>>();

    /// <summary>
    /// Second set of four levels with _stationNumber 1, present only for stations 1 and 4; other
    /// station IDs have no key here.
    /// </summary>
    public Dictionary<int, List<StationUpgradeData>> _stationUpgrades2 = new Dictionary<int, List<StationUpgradeData>>();

    public Dictionary<int, AssistantUpgradeData> _assistantUpgrades = new Dictionary<int, AssistantUpgradeData>();

    public List<BonnieClothesUpgrade> _bonnieClothesUpgrades = new List<BonnieClothesUpgrade>();

    /// <summary>
    /// Reset empties the collections so that Initialize's Dictionary.Add calls cannot hit duplicate
    /// keys, and Initialize must create every slot before Load lays file values onto it.
    /// </summary>
    public UpgradeManager()
    {
        Reset();
        Initialize();
        Load();
    }

    #region Singleton
    private static UpgradeManager SINGLE_INSTANCE = null;
    /// <summary>
    /// The object is created on the first call, which is also when the XML data is read; later
    /// calls return the same object without reloading.
    /// </summary>
    public static UpgradeManager GetInstance()
    {
        if (SINGLE_INSTANCE == null)
            SINGLE_INSTANCE = new UpgradeManager();


        return SINGLE_INSTANCE;
    }
    #endregion

    public void Reset()
    {
        _stationUpgrades.Clear();
        _stationUpgrades2.Clear();
        _assistantUpgrades.Clear();
        _bonnieClothesUpgrades.Clear();
    }

    public void Initialize()
    {
        // Tool indices run across both station sets in creation order. Example: if the database
        // yields station 1 first, its main levels get 0 to 3, its second set 4 to 7, and the next
        // station starts at 8.
        _countStationUpgrades = 0;
        //Create upgrade structures for all stations from database
        foreach (int stationID in GMDataManager.GetInstance()._stationDatabase.Keys)
        {
            List<StationUpgradeData> upgrades = new List<StationUpgradeData>();
            for (int i = 1; i <= 4; i++)
            {
                StationUpgradeData upgradeData = new StationUpgradeData();
                upgradeData._upgradeLevel = i;
                upgradeData._stationID = stationID;
                upgradeData._stationNumber = 0;
                // The description joins the localized station name, the level and the station
                // number; level 2 of the main set ends with ", level: 2, # 0".
                upgradeData._description = Language.Get("STATION" + stationID) + ", level: " + i + ", # 0";
                upgradeData._toolIndex = _countStationUpgrades;
                _countStationUpgrades++;
                upgrades.Add(upgradeData);
            }

            // Only stations 4 and 1 get a second set, stored under the same station ID as the main
            // list.
            if (stationID == 4 || stationID == 1)
            {
                List<StationUpgradeData> upgrades2 = new List<StationUpgradeData>();
                for (int i = 1; i <= 4; i++)
                {
                    StationUpgradeData upgradeData2 = new StationUpgradeData();
                    upgradeData2._upgradeLevel = i;
                    upgradeData2._stationID = stationID;
                    upgradeData2._stationNumber = 1;
                    upgradeData2._description = Language.Get("STATION" + stationID) + ", level: " + i + ", # 1";
                    upgradeData2._toolIndex = _countStationUpgrades;
                    _countStationUpgrades++;
                    upgrades2.Add(upgradeData2);
                }
                _stationUpgrades2.Add(stationID, upgrades2);
            }
            _stationUpgrades.Add(stationID, upgrades);
        }

        // Assistant IDs 1 to 5 start with a station ID equal to their own ID; Load can overwrite
        // the station ID from the file.
        for (int i = 1; i <= 5; i++)
        {
            AssistantUpgradeData assistantData = new AssistantUpgradeData();
            assistantData._ID = i;
            assistantData._stationID = i;
            assistantData._description = i + " " + Language.Get("ASSISTANT" + i);
            _assistantUpgrades.Add(i, assistantData);
        }

        // Loop index 0 to 2 becomes upgrade level 1 to 3, so a level's list index is the level
        // minus one.
        for (int i = 0; i <= 2; i++)
        {
            BonnieClothesUpgrade boniedata = new BonnieClothesUpgrade();
            boniedata._upgradeLevel = i + 1;
            _bonnieClothesUpgrades.Add(boniedata);
        }
    }

    #region Save methods
    public void Save()
    {
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Indent = true;
        settings.Encoding = UTF8Encoding.UTF8;

        // The path ends in the same Data/gmUpgrades name that Load reads as a resource.
        string fileName = "Assets/Game/Resources/Data/gmUpgrades.xml";
        XmlWriter writer = XmlWriter.Create(fileName, settings);
        try
        {
            writer.WriteStartDocument();
            writer.WriteStartElement("GMData");

            SaveStationUpgrades(writer);
            SaveAssistantUpgrades(writer);
            SaveBonnieUpgrades(writer);

            writer.WriteEndElement();
            writer.WriteEndDocument();
        }
        finally
        {
            writer.Close();
        }
    }

    public void SaveStationUpgrades(XmlWriter writer)
    {
        writer.WriteStartElement("StationUpgrades");
        // Both station sets go into one StationUpgrades element; the stnumber attribute is what
        // lets LoadStationData route each entry back to the right set.
        foreach (int key in _stationUpgrades.Keys)
        {
            List<StationUpgradeData> upgrades = _stationUpgrades[key];
            for (int i = 0; i < upgrades.Count; i++)
            {
                //Write station data
                WriteStationData(writer, upgrades[i]);
            }
        }

        foreach (int key in _stationUpgrades2.Keys)
        {
            List<StationUpgradeData> upgrades = _stationUpgrades2[key];
            for (int i = 0; i < upgrades.Count; i++)
            {
                //Write station data
                WriteStationData(writer, upgrades[i]);
            }
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one stationdata element; the three effect attributes map to _upgradeEffects indices
    /// 0, 1 and 2, the same mapping LoadStationData reads, so the array needs at least three
    /// entries.
    /// </summary>
    public void WriteStationData(XmlWriter writer, StationUpgradeData stUpgrateData)
    {
        writer.WriteStartElement("stationdata");
        WriterUtils.WriteAttribute(writer, "stid", stUpgrateData._stationID.ToString());
        WriterUtils.WriteAttribute(writer, "uplvl", stUpgrateData._upgradeLevel.ToString());
        WriterUtils.WriteAttribute(writer, "stnumber", stUpgrateData._stationNumber.ToString());
        WriterUtils.WriteAttribute(writer, "town", stUpgrateData._townID.ToString());
        WriterUtils.WriteAttribute(writer, "lvlidx", stUpgrateData._levelIndex.ToString());
        WriterUtils.WriteAttribute(writer, "cost", stUpgrateData._cost.ToString());
        WriterUtils.WriteAttribute(writer, "slowpatience", stUpgrateData._upgradeEffects[0].ToString());
        WriterUtils.WriteAttribute(writer, "pluspatience", stUpgrateData._upgradeEffects[1].ToString());
        WriterUtils.WriteAttribute(writer, "speedup", stUpgrateData._upgradeEffects[2].ToString());
        writer.WriteEndElement();
    }

    public void SaveAssistantUpgrades(XmlWriter writer)
    {
        writer.WriteStartElement("AssistantUpgrades");
        foreach (int key in _assistantUpgrades.Keys)
        {
            AssistantUpgradeData assistantData = _assistantUpgrades[key];
            writer.WriteStartElement("assistantdata");
            WriterUtils.WriteAttribute(writer, "id", assistantData._ID.ToString());
            WriterUtils.WriteAttribute(writer, "stid", assistantData._stationID.ToString());
            WriterUtils.WriteAttribute(writer, "uplvl", assistantData._upgradeLevel.ToString());
            WriterUtils.WriteAttribute(writer, "town", assistantData._townID.ToString());
            WriterUtils.WriteAttribute(writer, "lvlidx", assistantData._levelIndex.ToString());
            WriterUtils.WriteAttribute(writer, "cost", assistantData._cost.ToString());

            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// The attributes are addresistance from index 1, speedincrease from 0 and attackincrease from
    /// 2; LoadBonnieData uses the same name-to-index mapping, so the order of the attributes does
    /// not matter.
    /// </summary>
    public void SaveBonnieUpgrades(XmlWriter writer)
    {
        writer.WriteStartElement("BonnieUpgrades");

        for (int i = 0; i < _bonnieClothesUpgrades.Count; i++)
        {
            writer.WriteStartElement("bonniedata");
            WriterUtils.WriteAttribute(writer, "uplvl", _bonnieClothesUpgrades[i]._upgradeLevel.ToString());
            WriterUtils.WriteAttribute(writer, "town", _bonnieClothesUpgrades[i]._townID.ToString());
            WriterUtils.WriteAttribute(writer, "lvlidx", _bonnieClothesUpgrades[i]._levelIndex.ToString());
            WriterUtils.WriteAttribute(writer, "cost", _bonnieClothesUpgrades[i]._cost.ToString());
            WriterUtils.WriteAttribute(writer, "addresistance", _bonnieClothesUpgrades[i]._upgradeEffects[1].ToString());
            WriterUtils.WriteAttribute(writer, "speedincrease", _bonnieClothesUpgrades[i]._upgradeEffects[0].ToString());
            WriterUtils.WriteAttribute(writer, "attackincrease", _bonnieClothesUpgrades[i]._upgradeEffects[2].ToString());
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }
    #endregion

    #region Load methods
    public void Load()
    {        
        //Load XML file
        XmlNodeList xmlNodes = XMLReaderUtils.GetMainNodesUtf8Xml("Data/gmUpgrades", "GMData");
        // When the resource yields no GMData node, the defaults built by Initialize stay in place.
        if (xmlNodes.Count == 0)
        {
            UnityEngine.Debug.Log("Loading of file gmUpgrades was cancelled, no nodes seen.");
            return;
        }

        //Load the stations data
        XmlNode stationdataNode = xmlNodes[0].ChildNodes[0];
        // Sections are taken by child position, not by element name, so the file must keep
        // stations, assistants and clothing in that order, as Save writes them.
        LoadStationData(stationdataNode);

        //Load the assistant data
        XmlNode assistantNode = xmlNodes[0].ChildNodes[1];
        LoadAssistantData(assistantNode);

        //Load the bonnie data
        XmlNode bonnieNode = xmlNodes[0].ChildNodes[2];
        LoadBonnieData(bonnieNode);
    }

    private void LoadStationData(XmlNode stationsDataNode)
    {
        for (int i = 0; i < stationsDataNode.ChildNodes.Count; i++)
        {
            XmlNode node = stationsDataNode.ChildNodes[i];

            int stationID = int.Parse(node.Attributes.GetNamedItem("stid").Value);
            int upgradeLevel = int.Parse(node.Attributes.GetNamedItem("uplvl").Value);
            // A missing stnumber attribute means 0, so files without it load into the main set
            // only.
            int stNumber = 0;
            if (node.Attributes.GetNamedItem("stnumber") != null)
                stNumber = int.Parse(node.Attributes.GetNamedItem("stnumber").Value);

            // Any stnumber other than 1 selects the main set. A station ID absent from the
            // dictionary, or stnumber 1 for a station other than 1 or 4, throws
            // KeyNotFoundException.
            List<StationUpgradeData> upgrades = _stationUpgrades[stationID];
            if (stNumber == 1)
                upgrades = _stationUpgrades2[stationID];

            // Levels are 1-based in the file, and uplvl outside 1 to 4 is skipped. Example: stid
            // 4, uplvl 2, stnumber 1 updates _stationUpgrades2[4][1].
            int index = upgradeLevel - 1;
            if (index >= 0 && index < upgrades.Count)
            {
                // Each of these attributes must be present; GetNamedItem returns null for a
                // missing one, and the .Value access then throws NullReferenceException.
                upgrades[index]._townID = int.Parse(node.Attributes.GetNamedItem("town").Value);
                upgrades[index]._levelIndex = int.Parse(node.Attributes.GetNamedItem("lvlidx").Value);
                upgrades[index]._cost = int.Parse(node.Attributes.GetNamedItem("cost").Value);
                upgrades[index]._upgradeEffects[0] = int.Parse(node.Attributes.GetNamedItem("slowpatience").Value);
                upgrades[index]._upgradeEffects[1] = int.Parse(node.Attributes.GetNamedItem("pluspatience").Value);
                upgrades[index]._upgradeEffects[2] = int.Parse(node.Attributes.GetNamedItem("speedup").Value);
            }
        }
    }

    private void LoadAssistantData(XmlNode asstDataNode)
    {
        for (int i = 0; i < asstDataNode.ChildNodes.Count; i++)
        {
            XmlNode node = asstDataNode.ChildNodes[i];
            // The id must be one of the keys 1 to 5 created by Initialize, otherwise the indexer
            // throws KeyNotFoundException.
            int assistantID = int.Parse(node.Attributes.GetNamedItem("id").Value);
            AssistantUpgradeData assistantData = _assistantUpgrades[assistantID];
            assistantData._stationID = int.Parse(node.Attributes.GetNamedItem("stid").Value);
            assistantData._upgradeLevel = int.Parse(node.Attributes.GetNamedItem("uplvl").Value);
            assistantData._townID = int.Parse(node.Attributes.GetNamedItem("town").Value);
            assistantData._levelIndex = int.Parse(node.Attributes.GetNamedItem("lvlidx").Value);
            assistantData._cost = int.Parse(node.Attributes.GetNamedItem("cost").Value);
            _assistantUpgrades[assistantID] = assistantData;
        }
    }

    private void LoadBonnieData(XmlNode bonnieDataNode)
    {
        for (int i = 0; i < bonnieDataNode.ChildNodes.Count; i++)
        {
            XmlNode node = bonnieDataNode.ChildNodes[i];
            // Converts the 1-based uplvl to a list index with no range check; only uplvl 1 to 3
            // fits the three entries, and other values throw ArgumentOutOfRangeException.
            int upgradeLevel = int.Parse(node.Attributes.GetNamedItem("uplvl").Value) - 1;
            _bonnieClothesUpgrades[upgradeLevel]._upgradeLevel = upgradeLevel + 1;
            _bonnieClothesUpgrades[upgradeLevel]._townID = int.Parse(node.Attributes.GetNamedItem("town").Value);
            _bonnieClothesUpgrades[upgradeLevel]._levelIndex = int.Parse(node.Attributes.GetNamedItem("lvlidx").Value);
            _bonnieClothesUpgrades[upgradeLevel]._cost = int.Parse(node.Attributes.GetNamedItem("cost").Value);
            _bonnieClothesUpgrades[upgradeLevel]._upgradeEffects[1] = int.Parse(node.Attributes.GetNamedItem("addresistance").Value);
            _bonnieClothesUpgrades[upgradeLevel]._upgradeEffects[0] = int.Parse(node.Attributes.GetNamedItem("speedincrease").Value);
            _bonnieClothesUpgrades[upgradeLevel]._upgradeEffects[2] = int.Parse(node.Attributes.GetNamedItem("attackincrease").Value);
        }
    }
    #endregion

    /// <summary>
    /// Linear search by _toolIndex, main sets first, then second sets; returns null when no record
    /// has that index. Example: with the ordering traced in Initialize, index 5 finds level 2 of
    /// station 1's second set.
    /// </summary>
    public StationUpgradeData GetStationUpgradeData(int index)
    {
        foreach (int key in _stationUpgrades.Keys)
        {
            List<StationUpgradeData> upgrades = _stationUpgrades[key];
            for (int i = 0; i < upgrades.Count; i++)
            {
                if (upgrades[i]._toolIndex == index)
                    return upgrades[i];
            }
        }

        foreach (int key in _stationUpgrades2.Keys)
        {
            List<StationUpgradeData> upgrades = _stationUpgrades2[key];
            for (int i = 0; i < upgrades.Count; i++)
            {
                if (upgrades[i]._toolIndex == index)
                    return upgrades[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Level is 1-based and only the main set is searched; returns null for an unknown station or a
    /// level outside 1 to 4.
    /// </summary>
    public StationUpgradeData GetStationUpgradeData(int stationID, int level)
    {
        int index = level - 1;
        if (_stationUpgrades.ContainsKey(stationID))
        {
            List<StationUpgradeData> upgrades = _stationUpgrades[stationID];
            if (index >= 0 && index < upgrades.Count)
                return upgrades[index];
        }
        return null;
    }

    /// <summary>
    /// Same lookup on the second set, so it returns null for every station except 1 and 4.
    /// </summary>
    public StationUpgradeData GetStationUpgradeData2(int stationID, int level)
    {
        int index = level - 1;
        if (_stationUpgrades2.ContainsKey(stationID))
        {
            List<StationUpgradeData> upgrades = _stationUpgrades2[stationID];
            if (index >= 0 && index < upgrades.Count)
                return upgrades[index];
        }
        return null;
    }

    /// <summary>
    /// Returns null instead of throwing for IDs other than the ones Initialize created.
    /// </summary>
    public AssistantUpgradeData GetAssistantData(int assistantID)
    {
        if (_assistantUpgrades.ContainsKey(assistantID))
            return _assistantUpgrades[assistantID];
        return null;
    }

    /// <summary>
    /// Unlike the station getters, level here is the zero-based list index: 0 returns the record
    /// whose _upgradeLevel is 1, and anything outside 0 to 2 returns null.
    /// </summary>
    public BonnieClothesUpgrade GetBonnieUpgradeData(int level)
    {
        if (level >= 0 && level < _bonnieClothesUpgrades.Count)
            return _bonnieClothesUpgrades[level];
        return null;
    }
}
