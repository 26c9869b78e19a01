/*
 * Holds side quests by ID, read from one XML file when the shared instance is built and written
 * back by Save. Each quest carries a type, a town, a level index and free key/value pairs.
 * GetSideQuest finds the quest attached to a given town and level index. Initialize must empty the
 * table before Load runs, because Load adds entries without clearing and a repeated ID makes it
 * throw.
 */
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Text;
using UnityEngine;

public class SideQuestDataManager {

    public Dictionary<int, SideQuestData> _sideQuestDatabase;

    /// <summary>
    /// Initialize runs first so Load starts from an empty table.
    /// </summary>
    public SideQuestDataManager() {
        Initialize();
        Load();
    }

    private static SideQuestDataManager SINGLE_INSTANCE = null;
    public static SideQuestDataManager GetInstance()
    {
        if (SINGLE_INSTANCE == null)
            SINGLE_INSTANCE = new SideQuestDataManager();
        return SINGLE_INSTANCE;
    }

    public void Initialize() {
        if (_sideQuestDatabase == null)
            _sideQuestDatabase = new Dictionary<int, SideQuestData>();
        _sideQuestDatabase.Clear();
    }

    public void Load() {
        // With no matching root, the table keeps whatever it already held.
        XmlNodeList nodes = XMLReaderUtils.GetMainNodesUtf8Xml("Data/sideQuests", "SideQuests");
        if (nodes.Count == 0) {
            Debug.Log("Loading of file Data/sideQuests was cancelled, no nodes seen.");
            return;
        }

        XmlNode allNodes = nodes[0];

        // Children of the root are read by position whatever their element name; Save writes each
        // one as sidequestdata.
        for (int i = 0; i < allNodes.ChildNodes.Count; i++) {
            XmlNode itemNode = allNodes.ChildNodes[i];
            SideQuestData data = new SideQuestData();
            data._ID = int.Parse(itemNode.Attributes.GetNamedItem("id").Value);
            // type is stored as the enum's integer value and cast back without a range check.
            data._type = (SideQuestType)int.Parse(itemNode.Attributes.GetNamedItem("type").Value);
            data._townId = int.Parse(itemNode.Attributes.GetNamedItem("town").Value);
            data._levelIdx = int.Parse(itemNode.Attributes.GetNamedItem("levelIdx").Value);

            // Each child must have both a key and a value attribute, and the pairs are passed to
            // AddData in document order.
            for (int index = 0; index < itemNode.ChildNodes.Count; index++) {
                XmlNode subNode = itemNode.ChildNodes[index];
                string key = subNode.Attributes.GetNamedItem("key").Value;
                string value = subNode.Attributes.GetNamedItem("value").Value;
                data.AddData(key, value);
            }

            // A repeated ID makes Dictionary.Add throw, leaving the earlier quests loaded.
            _sideQuestDatabase.Add(data._ID, data);
        }
    }

    public void Save() {
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Indent = true;
        settings.Encoding = Encoding.UTF8;

        string path = "Assets/Game/Resources/Data/sideQuests.xml";
        XmlWriter writer = XmlWriter.Create(path, settings);

        try {
            writer.WriteStartDocument();
            writer.WriteStartElement("SideQuests");

            foreach (int key in _sideQuestDatabase.Keys) {
                SideQuestData data = _sideQuestDatabase[key];
                SaveSideQuest(writer, data);
            }

            writer.WriteEndElement();
            writer.WriteEndDocument();
        }
        finally {
            writer.Close();
        }
    }

    private void SaveSideQuest(XmlWriter writer, SideQuestData data) {

        // A null writer or a null quest writes nothing.
        if (writer == null || data == null)
            return;

        writer.WriteStartElement("sidequestdata");
        WriterUtils.WriteAttribute(writer, "id", data._ID.ToString());
        WriterUtils.WriteAttribute(writer, "type", ((int)data._type).ToString());
        WriterUtils.WriteAttribute(writer, "town", data._townId.ToString());
        WriterUtils.WriteAttribute(writer, "levelIdx", data._levelIdx.ToString());

        foreach (string key in data._dataList.Keys) {
            writer.WriteStartElement("data");
            WriterUtils.WriteAttribute(writer, "key", key.ToString());
            WriterUtils.WriteAttribute(writer, "value", data._dataList[key]);
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }

    public SideQuestData AddNewSidequest() {
        SideQuestData data = new SideQuestData();

        // IDs start at 1: an empty table gives 1, and keys 1 and 3 give 4, the largest key plus
        // one.
        int maxID = 1;
        foreach (int key in _sideQuestDatabase.Keys) {
            if (maxID <= key)
                maxID = key + 1;
        }
        data._ID = maxID;

        // The new quest keeps the town and level index a new SideQuestData holds until the caller
        // sets them.
        _sideQuestDatabase.Add(data._ID, data);
        return data;
    }

    public SideQuestData GetSidequestData(int ID) {
        if (_sideQuestDatabase.ContainsKey(ID))
            return _sideQuestDatabase[ID];
        return null;
    }

    public void RemoveSideQuest(int id) {
        if (_sideQuestDatabase.ContainsKey(id))
            _sideQuestDatabase.Remove(id);
    }

    /// <summary>
    /// Scans every quest in turn. If several share the town and level index, the first in
    /// enumeration order is returned, and null when none match.
    /// </summary>
    public SideQuestData GetSideQuest(int townID, int levelIdx) {

        SideQuestData data = null;
        foreach (int key in _sideQuestDatabase.Keys) {
            SideQuestData saved = _sideQuestDatabase[key];
            if (saved._townId == townID && saved._levelIdx == levelIdx) {
                data = saved;
                break;
            }
        }
        return data;

    }

    public bool HasSideQuestData(int townID, int levelIdx) {
        return GetSideQuest(townID, levelIdx) != null;
    }
}
