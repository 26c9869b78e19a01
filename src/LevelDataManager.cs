/*
 * Holds the editable level tables (towns, levels and waypoint files) in three dictionaries keyed
 * by ID, filled from one XML document when the shared instance is built. Load reads the root's
 * first three children by position as towns, levels and waypoint files. Save writes Towns, Levels
 * and WaypointFiles in that same order to a fixed asset path, so a saved file reloads into the
 * same tables. The Create, Commit and Remove methods edit the tables in memory only, and nothing
 * reaches disk until Save runs. A level's town is kept in two places, the level's town ID and the
 * town's level list, and LevelChangedTown and SyncTownToLevels keep the two in step.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Text;
using UnityEngine;

public class LevelDataManager {
    public Dictionary<int, TownData> _townDatabase;
    public Dictionary<int, LevelData> _levelDatabase;
    public Dictionary<int, WaypointFile> _waypointFileDatabase;

    public LevelDataManager() {
        _townDatabase = new Dictionary<int, TownData>();
        _levelDatabase = new Dictionary<int, LevelData>();
        _waypointFileDatabase = new Dictionary<int, WaypointFile>();
        // The constructor loads at once, so the first GetInstance call reads the XML.
        Load();
    }

    private static LevelDataManager SINGLE_INSTANCE = null;
    /// <summary>
    /// Creates the one shared instance on first call. Later calls return it without reloading, so
    /// use Load or CheckLoad to reread the file.
    /// </summary>
    public static LevelDataManager GetInstance()
    {
        if (SINGLE_INSTANCE == null)
            SINGLE_INSTANCE = new LevelDataManager();
        return SINGLE_INSTANCE;
    }

    public void Reset() {
        _townDatabase.Clear();
        _levelDatabase.Clear();
        _waypointFileDatabase.Clear();
    }


    public void Load() {
        // Load empties all three tables first, so a reload replaces their contents rather than
        // merging into them.
        Reset();
        XmlNodeList localizationList = XMLReaderUtils.GetMainNodesUtf8Xml("Data/LevelData", "Data");
        // With no matching root, all three tables stay empty after the Reset above, and CheckLoad
        // will try again on its next call.
        if (localizationList.Count == 0) {
            Debug.LogError("LevelData.xml is empty");
            return;
        }

        // Sections are picked by child position, not by element name: child 0 holds towns, child 1
        // levels and child 2 waypoint files.
        XmlNode townList = localizationList.Item(0).ChildNodes[0];
        for (int i = 0; i < townList.ChildNodes.Count; i++) {
            XmlNode residentNode = townList.ChildNodes[i];
            TownData newRes;
            newRes = new TownData();
            newRes._name = residentNode.Attributes.GetNamedItem("name").Value;
            newRes._ID = int.Parse(residentNode.Attributes.GetNamedItem("id").Value);
            newRes._levelcount = int.Parse(residentNode.Attributes.GetNamedItem("levelcount").Value);
            // The array length comes from the levelcount attribute, and each Level child fills the
            // next slot in document order.
            newRes._levelList = new int[newRes._levelcount];
            for (int j = 0; j < residentNode.ChildNodes.Count; j++) {
                XmlNode subNode = residentNode.ChildNodes[j];
                newRes._levelList[j] = int.Parse(subNode.Attributes.GetNamedItem("id").Value);
            }
            // Dictionary.Add throws on a repeated ID, so a duplicate town, level or waypoint-file
            // ID stops Load with the earlier entries already added.
            _townDatabase.Add(newRes._ID, newRes);
        }

        XmlNode levelList = localizationList.Item(0).ChildNodes[1];
        for (int i = 0; i < levelList.ChildNodes.Count; i++) {
            XmlNode residentNode = levelList.ChildNodes[i];
            LevelData newRes;
            newRes = new LevelData();
            // Every attribute read without a null check is required. A missing one makes
            // GetNamedItem return null and the Value access throw, and a non-numeric one makes
            // int.Parse throw.
            newRes._ID = int.Parse(residentNode.Attributes.GetNamedItem("id").Value);
            newRes._queueDataID = int.Parse(residentNode.Attributes.GetNamedItem("queueDataID").Value);
            newRes._townID = int.Parse(residentNode.Attributes.GetNamedItem("townID").Value);
            newRes._waypointID = int.Parse(residentNode.Attributes.GetNamedItem("waypointID").Value);
            newRes._levelTime = int.Parse(residentNode.Attributes.GetNamedItem("leveltime").Value);
            newRes._goalScore = int.Parse(residentNode.Attributes.GetNamedItem("goalscore").Value);
            newRes._expertScore = int.Parse(residentNode.Attributes.GetNamedItem("expertscore").Value);
            newRes._perfectScore = int.Parse(residentNode.Attributes.GetNamedItem("perfectscore").Value);
            newRes._interior = bool.Parse(residentNode.Attributes.GetNamedItem("interior").Value);
            // graveyard is optional; when it is absent, the field keeps the value a new LevelData
            // holds.
            if (residentNode.Attributes.GetNamedItem("graveyard") != null) {
                newRes._graveyardType = int.Parse(residentNode.Attributes.GetNamedItem("graveyard").Value);
            }
            newRes._recoStationID = int.Parse(residentNode.Attributes.GetNamedItem("stationID").Value);
            newRes._recoStationLevel = int.Parse(residentNode.Attributes.GetNamedItem("stationLevel").Value);

            // whack2ZombieCount is optional and falls back to 0.
            XmlNode whackCountNode = residentNode.Attributes.GetNamedItem("whack2ZombieCount");
            if (whackCountNode != null) {
                newRes._whack2ZombieCount = int.Parse(whackCountNode.Value);
            }
            else {
                newRes._whack2ZombieCount = 0;
            }

            _levelDatabase.Add(newRes._ID, newRes);
        }

        // Load watpoint files
        XmlNode waypointFileList = localizationList.Item(0).ChildNodes[2];
        for (int i = 0; i < waypointFileList.ChildNodes.Count; i++) {
            XmlNode fileNode = waypointFileList.ChildNodes[i];
            WaypointFile newRes;
            newRes = new WaypointFile();
            newRes._ID = int.Parse(fileNode.Attributes.GetNamedItem("id").Value);
            newRes._description = fileNode.Attributes.GetNamedItem("description").Value;
            _waypointFileDatabase.Add(newRes._ID, newRes);
        }
    }
    public void Save() {
        // The writer replaces any existing file at this path, which is resolved relative to the
        // working directory.
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Indent = true;
        settings.Encoding = Encoding.UTF8;

        string path = "Assets/Game/Resources/Data/LevelData.xml";
        XmlWriter writer = XmlWriter.Create(path, settings);

        try {
            writer.WriteStartDocument();
            writer.WriteStartElement("Data");

            writer.WriteStartElement("Towns");
            foreach (int key in _townDatabase.Keys) {
                TownData data = _townDatabase[key];
                writer.WriteStartElement("TownData");
                WriterUtils.WriteAttribute(writer, "name", data._name);
                WriterUtils.WriteAttribute(writer, "id", data._ID.ToString());
                // levelcount is written from the stored field, and Load later sizes the level
                // array from it, so it has to match _levelList.Length. The town-edit methods below
                // set both together.
                WriterUtils.WriteAttribute(writer, "levelcount", data._levelcount.ToString());
                for (int i = 0; i < data._levelList.Length; i++) {
                    writer.WriteStartElement("Level");
                    WriterUtils.WriteAttribute(writer, "id", data._levelList[i].ToString());
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
            }

            writer.WriteEndElement();

            writer.WriteStartElement("Levels");
            foreach (int key in _levelDatabase.Keys) {
                LevelData data = _levelDatabase[key];
                writer.WriteStartElement("LevelData");
                WriterUtils.WriteAttribute(writer, "id", data._ID.ToString());
                WriterUtils.WriteAttribute(writer, "queueDataID", data._queueDataID.ToString());
                WriterUtils.WriteAttribute(writer, "townID", data._townID.ToString());
                WriterUtils.WriteAttribute(writer, "waypointID", data._waypointID.ToString());
                WriterUtils.WriteAttribute(writer, "leveltime", data._levelTime.ToString());
                WriterUtils.WriteAttribute(writer, "goalscore", data._goalScore.ToString());
                WriterUtils.WriteAttribute(writer, "expertscore", data._expertScore.ToString());
                WriterUtils.WriteAttribute(writer, "perfectscore", data._perfectScore.ToString());
                // bool.ToString gives True or False, which bool.Parse in Load accepts.
                WriterUtils.WriteAttribute(writer, "interior", data._interior.ToString());
                // graveyard and whack2ZombieCount are always written, so a reloaded level carries
                // both even though Load treats them as optional.
                WriterUtils.WriteAttribute(writer, "graveyard", data._graveyardType.ToString());
                WriterUtils.WriteAttribute(writer, "stationID", data._recoStationID.ToString());
                WriterUtils.WriteAttribute(writer, "stationLevel", data._recoStationLevel.ToString());
                WriterUtils.WriteAttribute(writer, "whack2ZombieCount", data._whack2ZombieCount.ToString());
                writer.WriteEndElement();
            }

            writer.WriteEndElement();

            // WAYPOINT FILE
            writer.WriteStartElement("WaypointFiles");
            foreach (int key in _waypointFileDatabase.Keys) {
                WaypointFile data = _waypointFileDatabase[key];
                writer.WriteStartElement("FileDetails");
                WriterUtils.WriteAttribute(writer, "id", data._ID.ToString());
                WriterUtils.WriteAttribute(writer, "description", data._description);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            writer.WriteEndElement();
            writer.WriteEndDocument();
        }

        finally {
            // The finally block closes the writer, and with it the file, even when a write throws.
            writer.Close();
        }
    }
    /// <summary>
    /// Reloads only while the town table is empty, such as after a load that found no root.
    /// </summary>
    public void CheckLoad() {
        if (_townDatabase.Count <= 0)
            Load();
    }
    /// <summary>
    /// Each key at or above the running value lifts it to key + 1. The result is therefore the
    /// largest key plus one in any enumeration order, or 0 for an empty table. For example, keys 1,
    /// 4, 2 give 2, then 5, then stay at 5.
    /// </summary>
    public TownData CreateNewTownData() {
        TownData newData;
        newData = new TownData();

        int maxID = 0;
        foreach (int key in _townDatabase.Keys) {
            if (maxID <= key)
                maxID = key + 1;
        }
        newData._ID = maxID;

        newData._levelcount = 1;
        // The new town holds a single level slot with ID 0, which SyncTownToLevels skips as an
        // empty entry.
        newData._levelList = new int[1];
        newData._name = "TOWN_" + maxID.ToString();

        _townDatabase.Add(newData._ID, newData);
        return newData;
    }
    /// <summary>
    /// Picks its ID the same way as CreateNewTownData and fills fixed starting values. The level is
    /// added to the level table but not to any town's level list.
    /// </summary>
    public LevelData CreateNewLevelData() {
        LevelData newData;
        newData = new LevelData();

        int maxID = 0;
        foreach (int key in _levelDatabase.Keys) {
            if (maxID <= key)
                maxID = key + 1;
        }
        newData._ID = maxID;


        newData._townID = 1;
        newData._waypointID = 1;
        newData._queueDataID = 1;
        newData._levelTime = 90;
        newData._goalScore = 600;
        newData._expertScore = 800;
        newData._perfectScore = 1000;
        newData._interior = true;
        newData._graveyardType = 0;

        _levelDatabase.Add(newData._ID, newData);
        return newData;
    }

    /// <summary>
    /// Returns the largest level ID itself, not the next free one, and 0 when the table is empty.
    /// </summary>
    public int GetMaxLevelID() {
        int maxID = 0;
        foreach (int key in _levelDatabase.Keys) {
            if (maxID < key) maxID = key;
        }
        return maxID;
    }

    /// <summary>
    /// Inserts or replaces by the record's own ID, taking the town's level list as given.
    /// </summary>
    public void CommitTownData(TownData newData) {
        if (_townDatabase.ContainsKey(newData._ID))
            _townDatabase[newData._ID] = newData;
        else
            _townDatabase.Add(newData._ID, newData);
    }
    public void CommitLevelData(LevelData newData) {
        if (_levelDatabase.ContainsKey(newData._ID)) {
            _levelDatabase[newData._ID] = newData;
        }
        else {
            _levelDatabase.Add(newData._ID, newData);
        }
    }
    /// <summary>
    /// Removing a town leaves its levels' town IDs still pointing at it. An absent ID is ignored.
    /// </summary>
    public void RemoveTown(TownData removeData) {
        if (_townDatabase.ContainsKey(removeData._ID))
            _townDatabase.Remove(removeData._ID);
    }
    public void RemoveTownWithID(int removeID) {
        if (_townDatabase.ContainsKey(removeID))
            _townDatabase.Remove(removeID);
    }
    /// <summary>
    /// Only the level table changes, so any town still listing this ID keeps it.
    /// </summary>
    public void RemoveLevel(LevelData removeData) {
        Debug.Log("removing level : " + removeData._ID);
        if (_levelDatabase.ContainsKey(removeData._ID))
            _levelDatabase.Remove(removeData._ID);
    }
    public void RemoveLevelWithID(int removeID) {
        Debug.Log("RemoveLevelWithID : " + removeID);
        if (_levelDatabase.ContainsKey(removeID))
            _levelDatabase.Remove(removeID);
    }
    // WAYPOINT
    public void CommitWaypointFile(WaypointFile newFile) {
        if (_waypointFileDatabase.ContainsKey(newFile._ID))
            _waypointFileDatabase[newFile._ID] = newFile;
        else
            _waypointFileDatabase.Add(newFile._ID, newFile);
    }
    public void RemoveWaypointFile(WaypointFile removeFile) {
        if (_waypointFileDatabase.ContainsKey(removeFile._ID))
            _waypointFileDatabase.Remove(removeFile._ID);
    }
    /// <summary>
    /// Compares the stored level's town with the incoming one, so it must run before the incoming
    /// record is committed. The caller must also pass a separate copy: if the stored object was
    /// edited in place, both town IDs read the same and nothing moves. Throws if the level ID or
    /// either town ID is missing from its table.
    /// </summary>
    public void LevelChangedTown(LevelData data) {
        LevelData oldData = _levelDatabase[data._ID];
        int pastTownId = oldData._townID;
        int newTownID = data._townID;
        if (pastTownId == newTownID)
            return;
        RemoveLevelFromTown(data, pastTownId);
        AddLevelInTown(data, newTownID);
        // Committed last, after both town lists have been updated.
        CommitLevelData(data);
    }
    /// <summary>
    /// Copies every entry except this level into an array one shorter; a town that does not list
    /// the level keeps its list.
    /// </summary>
    public void RemoveLevelFromTown(LevelData data, int pastTownId) {
        TownData oldTownData = _townDatabase[pastTownId];
        int[] newLevelList = oldTownData._levelList;
        if (Array.IndexOf(newLevelList, data._ID) < 0)
            return;
        oldTownData._levelList = new int[newLevelList.Length - 1];
        oldTownData._levelcount = oldTownData._levelList.Length;
        int index = 0;
        // Example: the list 3, 5, 7 without level 5 becomes 3, 7, with levelcount 2.
        for (int i = 0; i < newLevelList.Length; i++) {
            if (newLevelList[i] != data._ID) {
                oldTownData._levelList[index] = newLevelList[i];
                index++;
            }
        }
        _townDatabase[pastTownId] = oldTownData;
    }
    /// <summary>
    /// Inserts the level ID before the first entry that is not lower than it, so an ascending list
    /// stays ascending. It does not check whether the ID is already present, so a repeat adds a
    /// second copy.
    /// </summary>
    public void AddLevelInTown(LevelData data, int newTownId) {
        TownData newTown = _townDatabase[newTownId];
        int[] oldLevelList = newTown._levelList;
        newTown._levelList = new int[oldLevelList.Length + 1];
        newTown._levelcount = newTown._levelList.Length;

        bool lowerID = true;
        bool inserted = false;

        for (int i = 0; i < oldLevelList.Length + 1; i++) {
            // Trace: inserting 6 into 2, 5, 9 copies 2 and 5, writes 6 at index 2 when 9 fails the
            // test, then copies 9 from old index 2 to new index 3, giving 2, 5, 6, 9. When every
            // entry is lower, the i < length test fails on the last pass and the ID lands at the
            // end.
            lowerID = !inserted && i < oldLevelList.Length && oldLevelList[i] < data._ID;
            if (lowerID) {
                if (i < oldLevelList.Length) {
                    newTown._levelList[i] = oldLevelList[i];
                }
                else
                    newTown._levelList[i] = data._ID;
            }
            else {
                if (!inserted) {
                    inserted = true;
                    newTown._levelList[i] = data._ID;
                }
                else {
                    // After the insertion, new index i takes old index i - 1, shifting the
                    // remaining entries right by one.
                    newTown._levelList[i] = oldLevelList[i - 1];
                }
            }
        }
        _townDatabase[newTownId] = newTown;
    }
    /// <summary>
    /// Rewrites every listed level's town ID from the town lists. If two towns list the same level,
    /// the one enumerated later wins.
    /// </summary>
    public void SyncTownToLevels() {
        foreach (int key in _townDatabase.Keys) {
            TownData data = _townDatabase[key];
            for (int i = 0; i < data._levelList.Length; i++) {
                int levelID = data._levelList[i];
                // 0 marks an unfilled slot, such as the one a new town starts with.
                if (levelID == 0)
                    continue;
                LevelData ldata = GetLevelData(levelID);
                ldata._townID = key;
                CommitLevelData(ldata);
            }
        }
    }
    /// <summary>
    /// Returns the type's default when the ID is absent.
    /// </summary>
    public WaypointFile GetWaypointFile(int id) {
        if (_waypointFileDatabase.ContainsKey(id))
            return _waypointFileDatabase[id];
        else
            return default(WaypointFile);
    }
    /// <summary>
    /// Dictionary.Remove ignores an absent ID.
    /// </summary>
    public void RemoveWaypointFile(int id) {
        _waypointFileDatabase.Remove(id);
    }
    /// <summary>
    /// Logs and returns the type's default when the ID is absent.
    /// </summary>
    public LevelData GetLevelData(int id) {
        if (_levelDatabase.ContainsKey(id)) {
            return _levelDatabase[id];
        }
        else {
            Debug.Log("GetLevelData(() - Cannot find level id: " + id);
        }
        return default(LevelData);
    }
    public TownData GetTownData(int id) {
        if (_townDatabase.ContainsKey(id))
            return _townDatabase[id];
        return default(TownData);
    }
}
