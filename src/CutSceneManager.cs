/*
 * Keeps the cutscene catalogue and builds the current cutscene's scene objects. The catalogue is
 * read from the cutsceneData resource when the single instance is created, and SaveData can write
 * it back after edits. LoadScene registers one XML reader per component type name and creates a
 * game object per entity node, handing each component node to its reader. It then parents the
 * objects as the hierarchy nodes describe, using the id map the entity pass filled. The catalogue
 * also answers which cutscene belongs to the current town and level.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;

public class CutSceneManager
{
    public string _currentCutscene = "TempCutscene";
    public Dictionary<string, CutSceneData> _cutsceneDatabase = new Dictionary<string, CutSceneData>();
    public CutSceneUi _cutsceneUI = null;

    //write down the next scene to go to after the cutscene.
    public string _nextScene = string.Empty;
    public SceneType _nextSceneType;
    public bool _needEnding = false;
    public bool _needCredits = false;

    static CutSceneManager SINGLE_INSTANCE = null;

    private IDictionary<int, GameObject> entityMap;
    private IDictionary<string, ComponentXmlReader> readerMap;

	public CutSceneManager ()
	{
        _cutsceneDatabase = new Dictionary<string, CutSceneData>();

        LoadData();
	}
	
	/// <summary>
	/// The first call builds the instance, and that loads the catalogue; later calls return the
	/// same object.
	/// </summary>
	public static CutSceneManager GetInstance()
	{
		if (SINGLE_INSTANCE == null)
		{
			SINGLE_INSTANCE = new CutSceneManager();
		}
		return SINGLE_INSTANCE;
	}

    /// <summary>
    /// Both flags are recomputed on every call, so only Town10_End sets the ending flag and only
    /// Ending sets the credits flag.
    /// </summary>
    public void SetCutScene(string scene = "TempCutscene")
    {
        _currentCutscene = scene;
        _needEnding = _currentCutscene == "Town10_End";
        _needCredits = _currentCutscene == "Ending";
    }

    /// <summary>
    /// Clears the entity and reader maps but keeps the map objects; LoadScene fills them again
    /// through PrepareReaders.
    /// </summary>
    public void Reset()
    {
        if (entityMap != null)
        {
            entityMap.Clear();
        }

        if (readerMap != null)
        {
            readerMap.Clear();
        }
    }

    /// <summary>
    /// Rebuilds the catalogue from the children of the first CutsceneData node. Each child must
    /// carry all eight attributes read below or parsing throws, and a repeated name makes
    /// Dictionary.Add throw.
    /// </summary>
    public void LoadData()
    {
        _cutsceneDatabase.Clear();

        XmlNodeList nodes = XMLReaderUtils.GetMainNodesUtf8Xml("Data/cutsceneData", "CutsceneData");

        if (nodes.Count == 0)
        {
            Debug.Log("Loading of file gmData was cancelled, no nodes seen.");
            return;
        }

        //get all the cutsceneData from xml
        //empty cutscene node crashes the game, make sure to remove them.
        for (int i = 0; i < nodes[0].ChildNodes.Count; ++i)
        {
            XmlNode child = nodes[0].ChildNodes[i];

            CutSceneData newData = new CutSceneData();

            newData._name = child.Attributes.GetNamedItem("name").Value;
            newData._townID = int.Parse(child.Attributes.GetNamedItem("townId").Value);
            newData._levelIndex = int.Parse(child.Attributes.GetNamedItem("levelIndex").Value);
            newData._playAtStart = bool.Parse(child.Attributes.GetNamedItem("playAtStart").Value);


            newData._isCredits = bool.Parse(child.Attributes.GetNamedItem("credits").Value);
            newData._isIntro = bool.Parse(child.Attributes.GetNamedItem("intro").Value);
            newData._isEnding = bool.Parse(child.Attributes.GetNamedItem("ending").Value);
            newData._isSurveyEnd = bool.Parse(child.Attributes.GetNamedItem("survey").Value);

            _cutsceneDatabase.Add(newData._name, newData);
        }
    }

    /// <summary>
    /// Writes the catalogue with the same element and attribute names that LoadData reads.
    /// bool.ToString gives True or False, which bool.Parse accepts when the file is read back.
    /// </summary>
    public void SaveData()
    {
        Debug.Log("SAVING");
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Indent = true;
        settings.Encoding = System.Text.Encoding.UTF8;

        // The file is written to a project asset path, not through Resources.
        string filepath = "Assets/Game/Resources/Data/cutsceneData.xml";
        XmlWriter writer = XmlWriter.Create(filepath, settings);

        try
        {
            writer.WriteStartDocument();
            writer.WriteStartElement("CutsceneData");

            foreach (var key in _cutsceneDatabase.Keys)
            {
                CutSceneData data = _cutsceneDatabase[key];

                writer.WriteStartElement("Cutscene");

                WriterUtils.WriteAttribute(writer, "name", data._name);
                WriterUtils.WriteAttribute(writer, "townId", data._townID.ToString());
                WriterUtils.WriteAttribute(writer, "levelIndex", data._levelIndex.ToString());
                WriterUtils.WriteAttribute(writer, "playAtStart", data._playAtStart.ToString());

                WriterUtils.WriteAttribute(writer, "credits", data._isCredits.ToString());
                WriterUtils.WriteAttribute(writer, "intro", data._isIntro.ToString());
                WriterUtils.WriteAttribute(writer, "ending", data._isEnding.ToString());
                WriterUtils.WriteAttribute(writer, "survey", data._isSurveyEnd.ToString());
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
            writer.WriteEndDocument();
        }
        finally
        {
            // Closing in finally releases the file even when a write throws.
            writer.Close();
        }
    }

    /// <summary>
    /// Returns the key of a new empty entry. Names start from the count of keys containing
    /// TempCutscene: with TempCutscene and TempCutscene1 present the count is 2, giving
    /// TempCutscene2, and the loop keeps counting up while the name is taken.
    /// </summary>
    public string AddCutSceneData()
    {
        //make sure that the name is different.  TempCutscene couldn't
        // be exported, so make sure to check if there are more than 1 rename temp scenes.
        int cutscenecount = 0;
        foreach (var key in _cutsceneDatabase.Keys)
        {
            if (key.Contains("TempCutscene"))
            {
                cutscenecount++;
            }
        }

        CutSceneData newdata = new CutSceneData();
        newdata._name = "TempCutscene";

        if (cutscenecount > 0)
        {
            newdata._name += cutscenecount.ToString();
        }

        while (_cutsceneDatabase.ContainsKey(newdata._name))
        {
            cutscenecount++;
            newdata._name = "TempCutscene" + cutscenecount.ToString();
        }

        _cutsceneDatabase.Add(newdata._name, newdata);
        return newdata._name;
    }

    /// <summary>
    /// Re-keys an entry under a new name and updates its own name field. If the new name is already
    /// used, a warning is logged and nothing changes.
    /// </summary>
    public void RenameCutScene(string old, string newname)
    {

        //can't save two cutscenes with the same name.
        if (_cutsceneDatabase.ContainsKey(newname))
        {
            Debug.LogWarning(newname + " already exists");
            return;
        }

        // The indexer requires old to be a key; the null check below only covers an entry stored
        // as null.
        CutSceneData data = _cutsceneDatabase[old];


        if (data == null)
        {
            return;
        }

        data._name = newname;

        _cutsceneDatabase.Remove(old);
        _cutsceneDatabase.Add(newname, data);
    }

    /// <summary>
    /// Returns null instead of throwing for an unknown key.
    /// </summary>
    public CutSceneData GetCutscene(string key)
    {
        if (_cutsceneDatabase.ContainsKey(key))
        {
            return _cutsceneDatabase[key];
        }
        return null;
    }

    public void RemoveCutscene(string key)
    {
        if (_cutsceneDatabase.ContainsKey(key))
        {
            _cutsceneDatabase.Remove(key);
        }
    }

    /// <summary>
    /// Replaces the scene's Root object with the objects described by the current cutscene's XML
    /// resource. Readers and maps are reset first. Entities are created before the hierarchy pass
    /// because that pass looks up ids in entityMap. The UI and the root scale are applied last.
    /// </summary>
    public void LoadScene()
    {
        PrepareReaders();

        if(_currentCutscene == string.Empty)
        {
            _currentCutscene = "TempCutscene";
        }

        //load the xml for current scene
        string filepath = (Resources.Load("CutsceneData/" + _currentCutscene)).ToString();

        // Drops any characters before the first '<' so LoadXml starts at markup; when '<' is
        // already first, nothing is cut.
        int loc = filepath.IndexOf('<');
        if (loc > 0)
        {
            filepath = filepath.Substring(loc, filepath.Length - loc);
        }

        XmlDocument nDocument = new XmlDocument();
        nDocument.LoadXml(filepath);

        // create a map to store all entities
        entityMap.Clear();

        // For now, just clear the scene each time you load the cutscene
        GameObject root = GameObject.Find("Root");
        // DestroyImmediate removes the old Root at once. Destroy would leave it until the end of
        // the frame, and the later Find for Root could then return it instead of the new one.
        if (root != null)
        {
            GameObject.DestroyImmediate(root);
        }

        //create entities, and add transforms/animations
        XmlNodeList entityNodes = nDocument.GetElementsByTagName("entity");
        foreach (XmlNode entityNode in entityNodes)
        {
            LoadEntity(entityNode);
        }
        
        XmlNodeList heirarchyNodes = nDocument.GetElementsByTagName("heirarchy");
        foreach (XmlNode heirarchyNode in heirarchyNodes)
        {
            foreach (XmlNode childNode in heirarchyNode)
            {
                ProcessHeirarchyNode(childNode);
            }
        }

        if (_cutsceneUI != null )
        {
            _cutsceneUI.playAnimations();
        }

        if (_nextScene != string.Empty)
        {
            _cutsceneUI.nextScene = _nextScene;
            _cutsceneUI.skipScene = _nextScene;
        }
		
		// Only the x axis of Root is scaled by the cutscene scale constant; y and z stay 1.
		GameObject rootToScale = GameObject.Find ("Root");
		if (rootToScale != null)
			rootToScale.transform.localScale = new Vector3(GlobalVariables.CUTSCENE_ROOT_SCALE, 1, 1);	
    }

    // Initializes all Readers to process the xml
    private void PrepareReaders()
    {
        if (entityMap == null)
        {
            entityMap = new Dictionary<int, GameObject>();
        }
        entityMap.Clear();

        if (readerMap == null)
        {
            readerMap = new Dictionary<string, ComponentXmlReader>();
        }
        readerMap.Clear();

        // Keys are Unity type names and must match the element names of the component nodes inside
        // each entity node, since LoadEntity looks readers up by element name.
        readerMap.Add(typeof(Transform).Name, new TransformReader());
        readerMap.Add(typeof(Animation).Name, new AnimationReader());
        readerMap.Add(typeof(Camera).Name, new CameraReader());
        readerMap.Add(typeof(CutSceneUi).Name, new CutSceneUiReader());
        readerMap.Add(typeof(FadeTransition).Name, new FadeTransitionReader());
        readerMap.Add(typeof(ProceduralTexturedQuad).Name, new ProceduralTexturedQuadReader());
        readerMap.Add(typeof(EnqueuedAnimations).Name, new EnqueuedAnimationsReader());
        readerMap.Add(typeof(CutSceneAnimationHandler).Name, new CutSceneAnimationHandlerReader());
        readerMap.Add(typeof(SoundPlayer).Name, new SoundPlayerReader());
        readerMap.Add(typeof(GMSprite).Name, new GMSpriteReader());
        readerMap.Add(typeof(GMText).Name, new GMTexteReader());
        readerMap.Add(typeof(CutSceneTextHandler).Name, new CutSceneTextHandlerReader());
    }

    //Loads either CutSceneUi.cs, CutsceneAnimationHandler.cs
    // - loads the components of cutsceneAnimationhandler.cs (using animation)
    // - loads ProceduralTexturedQuad.cs
    // - loads EnqueuedAnimations.cs
    // - loads Animations.cs (component)
    // - loads Transforms.cs
    private void LoadEntity(XmlNode entityNode)
    {
        int entityId = int.Parse(entityNode.Attributes.GetNamedItem("id").Value);
        string entityName = entityNode.Attributes.GetNamedItem("name").Value;

        GameObject gameObject = new GameObject(entityName);

        foreach (XmlNode childNode in entityNode)
        {
            ComponentXmlReader reader;
            // A component node with no matching reader is logged and skipped, so the entity is
            // still created with its other components.
            readerMap.TryGetValue(childNode.Name, out reader);
            if (reader == null)
            {
                Debug.LogWarning("There is no reader found for " + childNode.Name);
                continue;
            }
            
            reader.ReadXml(childNode, gameObject);
        }

        // The id is registered after all components are read; a repeated id makes Dictionary.Add
        // throw.
        entityMap.Add(entityId, gameObject);
    }

    /// <summary>
    /// Parents the entities listed under a node to the entity with that node's id, then recurses so
    /// each child becomes the parent of its own nested nodes. Every id must already be in entityMap
    /// or the lookup throws.
    /// </summary>
    private void ProcessHeirarchyNode(XmlNode node)
    {
        int parentId = int.Parse(node.Attributes.GetNamedItem("id").Value);
        Transform parentTransform = entityMap[parentId].transform;
        Assertion.AssertNotNull(parentTransform, "nodeTransform");

        foreach (XmlNode childNode in node)
        {
            int id = int.Parse(childNode.Attributes.GetNamedItem("id").Value);
            Transform childTransform = entityMap[id].transform;

            // save the values
            Vector3 localPosition = childTransform.position;
            // Before reparenting, a new entity has no parent, so its world position and rotation
            // are the values it was given.
            Vector3 localScale = childTransform.localScale;
            Quaternion localRotation = childTransform.rotation;

            // change parent
            childTransform.parent = parentTransform;

            // reinitialize the values; for some reason child not maintaining original values
            childTransform.localPosition = localPosition;
            // Setting parent keeps world values, so re-applying the saved values as local ones
            // turns them into offsets from the new parent: a child saved at x 2 under an
            // unrotated, unscaled parent at x 5 ends at world x 7.
            childTransform.localScale = localScale;
            childTransform.localRotation = localRotation;

            ProcessHeirarchyNode(childNode);
        }
    }

    /// <summary>
    /// Finds the first catalogue entry whose town id and level index match the current level and
    /// stores it on LevelManager; town 0 with level 0 always gives false. With several matches, the
    /// entry found depends on dictionary enumeration order.
    /// </summary>
    public bool CheckIfLevelHasCutScene()
    {
        int townId = LevelManager.GetInstance()._townID;
        int levelIndex = LevelManager.GetInstance()._levelIndex;

        if (townId == 0 && levelIndex == 0) return false;

        foreach (string key in _cutsceneDatabase.Keys)
        {
            CutSceneData data = _cutsceneDatabase[key];

            if (data._townID == townId && data._levelIndex == levelIndex)
            {
                LevelManager.GetInstance()._cutsceneData = data;
                return true;
            }
        }

        return false;
    }


    /// <summary>
    /// True only when the current cutscene is in the catalogue and its playAtStart flag is false;
    /// an unknown name gives false.
    /// </summary>
    public bool IsCutsceneLevelEnd()
    {
        if (_cutsceneDatabase.ContainsKey(_currentCutscene))
        {
			bool isNotPlayAtStart = !_cutsceneDatabase[_currentCutscene]._playAtStart;
			
			return isNotPlayAtStart;
        }
        return false;
    }

}
