/*
 * Keeps the list of prefab paths that have per-language variants, read from one XML file on first
 * use and writable back to the project asset. GetLocalizedPath maps a listed path to its variant
 * for the current language and returns any other path unchanged.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Text;
using UnityEngine;

public class PrefabLocaleListManager
{
    public List<string> _prefabPathList;
    
    /// <summary>
    /// The constructor is private, so the instance comes only from GetInstance, which loads the
    /// list once.
    /// </summary>
    private PrefabLocaleListManager()
    {
        _prefabPathList = new List<string>();
        Load();
    }

    private static PrefabLocaleListManager SINGLE_INSTANCE = null;
    public static PrefabLocaleListManager GetInstance()
    {
        if (SINGLE_INSTANCE == null)
            SINGLE_INSTANCE = new PrefabLocaleListManager();
        return SINGLE_INSTANCE;
    }

    public void Reset()
    {
        _prefabPathList.Clear();
    }


    public void Load()
    {
        Reset();
        XmlNodeList rewardsList = XMLReaderUtils.GetMainNodesUtf8Xml("Data/LocalizedPrefabData", "Localization");
        if (rewardsList.Count == 0)
        {
            Debug.Log("Loading of file LocalizedPrefabData was cancelled, no nodes seen.");
            return;
        }

        for (int i = 0; i < rewardsList[0].ChildNodes.Count; i++)
        {
            var viggyCardNode = rewardsList[0].ChildNodes[i];
            var fullPath = viggyCardNode.Attributes.GetNamedItem("name").Value;;

            _prefabPathList.Add(fullPath);
        }
    }

    public void Save()
    {
        Debug.Log("SAVING");
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Indent = true;
        // UTF8Encoding(true) writes a byte-order mark at the start of the file.
        settings.Encoding = new UTF8Encoding(true);

        string path = "Assets/Game/Resources/Data/LocalizedPrefabData.xml";
        XmlWriter writer = XmlWriter.Create(path, settings);

        try
        {
            writer.WriteStartDocument();
            writer.WriteStartElement("Localization");

            foreach (string path2 in _prefabPathList)
            {
                writer.WriteStartElement("Prefab");
                WriterUtils.WriteAttribute(writer, "name", path2);
                writer.WriteEndElement();
            }

            // END
            writer.WriteEndElement();
            writer.WriteEndDocument();
        }
        
        finally
        {
            writer.Close();
        }
    }

    public string GetLocalizedPath(string originalPath)
    {
        if (_prefabPathList.Contains(originalPath))
        {
            // For a path containing _Data/data, the language suffix goes before the first
            // occurrence and anything after that marker is dropped. With suffix _C, Menu_Data/data
            // becomes Menu_C_Data/data. Other listed paths get the suffix appended to the end.
            if (originalPath.Contains("_Data/data"))
            {
                return originalPath.Substring(0, originalPath.IndexOf("_Data/data")) + GetLanguageExtension() + "_Data/data";
            }
            else
                return originalPath + GetLanguageExtension();
        }
        return originalPath;
    }

    /// <summary>
    /// English gives an empty suffix, so paths stay unchanged in English. Any other language gives
    /// '_' plus the enum name.
    /// </summary>
    private string GetLanguageExtension()
    {
        LanguageCode c = GlobalVariables.CURRENT_LANGUAGE;
        switch (c) {
            case LanguageCode.EN:
                return string.Empty;
        }
        return "_" + GlobalVariables.CURRENT_LANGUAGE.ToString();
    }
}
