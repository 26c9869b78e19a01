/*
 * Loads tutorial definitions from an XML file into a dictionary keyed by ID, filters them per
 * scene into the set the active profile has not completed, and runs one tutorial at a time through
 * numbered nodes. A Prepare method must run first: it calls Reset, fills _availableTutorials, sets
 * _hasTutorial and creates the indoor or graveyard window. A Trigger method then picks
 * _currentTutorial, and ActivateTutorial shows node 1, pauses the HUD timer and zombie patience,
 * and points the arrow. Game events move _nodeIndex forward, and each step shows localized text
 * whose key is built from the tutorial ID and node number. Past the last node, the tutorial's
 * completion is saved to the profile, the game resumes and cleanup specific to that ID runs.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using UnityEngine;

public class TutorialManager : InputHandler {

    public delegate void EndTutorialEvent();

    /// <summary>
    /// Every tutorial definition read by Load, keyed by its ID; AddNewData and RemoveData change
    /// only this in-memory copy until Save writes it out.
    /// </summary>
    public Dictionary<int, TutorialData> _tutorialDatabase;
    /// <summary>
    /// Subset of the database chosen by PrepareTutorial or PrepareMapTutorials for the current
    /// scene, holding only tutorials the profile has not marked completed; the Trigger methods look
    /// only here.
    /// </summary>
    public Dictionary<int, TutorialData> _availableTutorials;
    /// <summary>
    /// The tutorial being shown, or null; most methods do nothing while it is null, and the Trigger
    /// methods refuse to start another while it is set.
    /// </summary>
    public TutorialData _currentTutorial;
    /// <summary>
    /// One-based page within _currentTutorial, compared against _nodeCount and used in the
    /// localization key; Reset sets it to -1 and every start sets it to 1.
    /// </summary>
    public int _nodeIndex;
    /// <summary>
    /// True once a Prepare method has made at least one tutorial available; most Trigger and Update
    /// methods return early while it is false.
    /// </summary>
    public bool _hasTutorial;
    /// <summary>
    /// Chooses between the indoor TutorialWindow and the GraveTutorialWindow; PrepareTutorial sets
    /// it true only in the FUNERARIA scene, and Reset puts it back to true.
    /// </summary>
    public bool _interior = true;

    public TutorialWindow _tutorialWindow;
    public GraveTutorialWindow _graveTutorialWindow;

    public TutorialArrow _tutorialArrow;

    /// <summary>
    /// Callback invoked by EndTutorialGraveyard after a graveyard tutorial finishes; Reset clears
    /// it, so it must be assigned again after each Prepare.
    /// </summary>
    public TutorialManager.EndTutorialEvent _endTutorialEvent;


    /// <summary>
    /// Construction reads the tutorial file at once, so the database is filled before GetInstance
    /// returns for the first time.
    /// </summary>
    public TutorialManager() {
        _hasTutorial = false;

        Load();
    }


    // Singleton
    private static TutorialManager SINGLE_INSTANCE = null;
    /// <summary>
    /// Creates the shared instance on the first call, which also runs Load, and returns that same
    /// instance on every later call.
    /// </summary>
    public static TutorialManager GetInstance() {
        if (SINGLE_INSTANCE == null) {
            SINGLE_INSTANCE = new TutorialManager();
        }
        return SINGLE_INSTANCE;
    }



    #region ---------------------DATABASE STUFF-----------------------



    /// <summary>
    /// Writes one Tutorial element per database entry, with the same attribute names that Load
    /// reads. The _x and _y values are written as they are held in memory, while Load multiplies
    /// the values it reads by the global scale factors. The finally block closes the writer even if
    /// a write throws.
    /// </summary>
    public void Save() {
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Indent = true;
        settings.Encoding = Encoding.UTF8;


        // Relative file path, so the location it resolves to depends on the process working
        // directory.
        string path = "Assets/Game/Resources/Data/tutorialData.xml";
        XmlWriter writer = XmlWriter.Create(path, settings);

        try {
            writer.WriteStartDocument();

            writer.WriteStartElement("TutorialData");

            foreach (int id in _tutorialDatabase.Keys) {

                TutorialData data = _tutorialDatabase[id];

                writer.WriteStartElement("Tutorial");

                WriterUtils.WriteAttribute(writer, "id", data._ID.ToString());
                WriterUtils.WriteAttribute(writer, "nodeCount", data._nodeCount.ToString());
                WriterUtils.WriteAttribute(writer, "control", data._tutorialcontrol.ToString());             
                WriterUtils.WriteAttribute(writer, "trigger", data._tutorialtrigger.ToString());         
                WriterUtils.WriteAttribute(writer, "zombieIdx", data._zombieIdx.ToString());
                WriterUtils.WriteAttribute(writer, "townID", data._townID.ToString());
                WriterUtils.WriteAttribute(writer, "levelIdx", data._levelIndex.ToString());
                WriterUtils.WriteAttribute(writer, "x", data._x.ToString());
                WriterUtils.WriteAttribute(writer, "y", data._y.ToString());
                WriterUtils.WriteAttribute(writer, "station", data._stationID.ToString());


                writer.WriteEndElement();
            }

            writer.WriteEndElement();

            writer.WriteEndDocument();
        }
        finally {
            writer.Close();
        }
    }

    /// <summary>
    /// Clears and refills the database from the first main node's children. A missing attribute
    /// makes GetNamedItem return null, so reading Value throws. A non-numeric value makes
    /// Int32.Parse throw. A repeated id makes Dictionary.Add throw. If any of these happens, the
    /// entries already added stay in the database.
    /// </summary>
    public void Load() {

        if (_tutorialDatabase == null) {
            _tutorialDatabase = new Dictionary<int, TutorialData>();
        }

        _tutorialDatabase.Clear();
        XmlNodeList fileNodes = XMLReaderUtils.GetMainNodesUtf8Xml("Data/tutorialData", "TutorialData");


        // With no main node the database stays empty, so no tutorial can become available later.
        if (fileNodes.Count == 0) {
            Debug.Log("Loading of file TutorialData was cancelled, no nodes seen.");
            return;
        }

        for (int i = 0; i < fileNodes[0].ChildNodes.Count; i++) {
            TutorialData data = new TutorialData();
            XmlNode node = fileNodes[0].ChildNodes[i];

            data._ID = System.Int32.Parse(node.Attributes.GetNamedItem("id").Value);
            data._nodeCount = System.Int32.Parse(node.Attributes.GetNamedItem("nodeCount").Value);
            data._tutorialcontrol = System.Int32.Parse(node.Attributes.GetNamedItem("control").Value);
            data._tutorialtrigger = System.Int32.Parse(node.Attributes.GetNamedItem("trigger").Value);
            data._zombieIdx = System.Int32.Parse(node.Attributes.GetNamedItem("zombieIdx").Value);
            data._townID = System.Int32.Parse(node.Attributes.GetNamedItem("townID").Value);
            data._levelIndex = System.Int32.Parse(node.Attributes.GetNamedItem("levelIdx").Value);
            // Stored coordinates are multiplied by the scale factors, then truncated to int; for
            // example, x 100 with SCALE_X 1.5 becomes 150.
            data._x = (int)(System.Int32.Parse(node.Attributes.GetNamedItem("x").Value) * GlobalVariables.SCALE_X);
            data._y = (int)(System.Int32.Parse(node.Attributes.GetNamedItem("y").Value) * GlobalVariables.SCALE_Y);
            data._stationID = System.Int32.Parse(node.Attributes.GetNamedItem("station").Value);

            _tutorialDatabase.Add(data._ID, data);
        }

    }

    /// <summary>
    /// Picks one more than the largest existing ID, or 1 when there are no keys or all keys are
    /// below 1. For keys 1, 5, 3 the loop gives 2, then 6, and 6 stays, so the new entry gets ID 6
    /// whatever the enumeration order.
    /// </summary>
    public TutorialData AddNewData() {

        int lastID = 1;
        foreach (int id in _tutorialDatabase.Keys) {
            if (lastID <= id) {
                lastID = id + 1;
            }
        }

        TutorialData newData = new TutorialData();
        newData._ID = lastID;
        _tutorialDatabase.Add(newData._ID, newData);

        return newData;
    }

    /// <summary>
    /// Returns null for an unknown ID instead of throwing.
    /// </summary>
    public TutorialData GetData(int id) {
        if (_tutorialDatabase.ContainsKey(id)) {
            return _tutorialDatabase[id];
        }

        return null;
    }

    public void RemoveData(int id) {
        if (_tutorialDatabase.ContainsKey(id)) {
            _tutorialDatabase.Remove(id);
        }
    }

    #endregion



    /// <summary>
    /// Returns the manager to an idle state: it clears selection and flags, destroys the arrow and
    /// both windows' game objects, drops the end callback and removes the input layer. Both Prepare
    /// methods call it first, so state from the previous scene never carries over.
    /// </summary>
    public void Reset() {
        _hasTutorial = false;
        _currentTutorial = null;
        _interior = true;
        _nodeIndex = -1;

        if (_availableTutorials != null) {
            _availableTutorials.Clear();
        }

        if (_tutorialArrow != null) {
            Object.Destroy(_tutorialArrow.gameObject);
            _tutorialArrow = null;
        }

        if (_tutorialWindow != null) {
            Object.Destroy(_tutorialWindow._gameObject);
        }
        _tutorialWindow = null;

        if (_graveTutorialWindow != null) {
            Object.Destroy(_graveTutorialWindow._gameObject);
        }
        _graveTutorialWindow = null;

        _endTutorialEvent = null;

        _currentTutorial = null;

        InputManager.GetInstance().PopLayer(eInputLayers.TUTORIALMANAGER);
    }

    /// <summary>
    /// Selects tutorials for the current level. Map tutorials are always candidates. Microgame
    /// tutorials qualify when the player owns their station. Others qualify when their town is
    /// earlier, or it is the same town at a level index no higher. For example, in town 2 level 1,
    /// an entry for town 1 level 5 qualifies and an entry for town 2 level 3 does not. Candidates
    /// the profile has completed are dropped. Indoors keeps only non-graveyard tutorials and
    /// outdoors only graveyard ones, so no ID is added twice.
    /// </summary>
    public void PrepareTutorial() {
        Reset();

        _interior = LevelManager.GetInstance()._currentScene == SceneType.FUNERARIA;

        // Grab map info to figure out which tutorials are available.
        int mapID = LevelManager.GetInstance()._townID;
        int levelIDX = LevelManager.GetInstance()._levelIndex;

        if (_availableTutorials == null) {
            _availableTutorials = new Dictionary<int, TutorialData>();
        }
        _availableTutorials.Clear();

        foreach (int id in _tutorialDatabase.Keys) {
            TutorialData data = _tutorialDatabase[id];

            // only add tutorials that are up to the level we are in.
            bool add = data.IsMapTutorial(); // allow map tutorials for any level of funeraria
            // In this branch a microgame tutorial's town and level are never checked; only station
            // ownership can add it.
            if (data._tutorialtrigger == (int)TutorialTriggerDisplay.MICROGAME) {
                if (StationManager.GetInstance().HasStation(data._stationID)) {
                    add = true;
                }
            } else {
                if (data._townID <= mapID) {
                    if ((data._townID == mapID && data._levelIndex <= levelIDX) || data._townID < mapID) {
                        add = true;
                    }
                }
            }

            if (add) {
                // The profile marks a completed tutorial with the value 1; any other value counts
                // as not done.
                int completed = PlayerDataManager.GetInstance().GetActiveProfile().GetTutorial(id);
                bool addTutorial = completed != 1;

                // indoors
                if (addTutorial && _interior && !data.IsGraveyardTutorial()) {
                    _availableTutorials.Add(id, _tutorialDatabase[id]);
                    _hasTutorial = true;
                }

                // outdoors
                if (addTutorial && !_interior && data.IsGraveyardTutorial()) {
                    _availableTutorials.Add(id, _tutorialDatabase[id]);
                    _hasTutorial = true;
                }
            }

        }

        if (_hasTutorial) {
            CreateTutorialWindow();

            // Show our first arrow
            if (mapID == 1 && levelIDX == 0) {
                InputManager.GetInstance().PushLayer(eInputLayers.TUTORIALMANAGER, this, LayerControl.PROCESS_THIS_LAYER_IF_HIT);
                CreateArrow();
            }
        }
    }

    /// <summary>
    /// Used for the world map: every uncompleted map tutorial becomes available, whatever the town
    /// or level. Because Reset leaves _interior true, CreateTutorialWindow builds the indoor
    /// window, and the arrow is created up front so that IncrementedWorldMapTutorial can use it.
    /// </summary>
    public void PrepareMapTutorials() {
        Reset();

        if (_availableTutorials == null) {
            _availableTutorials = new Dictionary<int, TutorialData>();
        }
        _availableTutorials.Clear();

        foreach (int id in _tutorialDatabase.Keys) {
            TutorialData data = _tutorialDatabase[id];

            // only add tutorials that are up to the level we are in.
            bool add = data.IsMapTutorial();

            if (add) {
                int completed = PlayerDataManager.GetInstance().GetActiveProfile().GetTutorial(id);
                bool addTutorial = completed != 1;

                if (addTutorial) {
                    _availableTutorials.Add(id, _tutorialDatabase[id]);
                    _hasTutorial = true;
                }
            }
        }

        if (_hasTutorial) {
            CreateTutorialWindow();
            CreateArrow();
        }
    }



    #region --------------------- ARROW STUFF -------------------- 

    public void CreateArrow() {
        // Each call instantiates a new arrow and replaces the reference without destroying the
        // previous one, so callers check _tutorialArrow for null first.
        GameObject arrow = (GameObject)Object.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/GameElements/TutorialArrow"));
        _tutorialArrow = arrow.GetComponent<TutorialArrow>();
    }

    #endregion



    #region ------------------- WINDOW STUFF -------------------


    /// <summary>
    /// Creates at most the window that matches _interior. It reuses a window already registered
    /// with UIManager under that type, and otherwise creates one and registers it.
    /// </summary>
    public void CreateTutorialWindow() {

        if (_tutorialWindow == null && _interior) {

            CreateIndoorTutorialWindow();

        } else if (_graveTutorialWindow == null && !_interior) {
            _graveTutorialWindow = (GraveTutorialWindow)UIManager.GetInstance().GetWindow(UI_Type.GRAVETUTORIAL_WINDOW);

            if (_graveTutorialWindow == null) {
                _graveTutorialWindow = new GraveTutorialWindow();
                UIManager.GetInstance().AddWindow(_graveTutorialWindow);
            }

        }
    }

    public void CreateIndoorTutorialWindow() {

        if (_tutorialWindow != null) {
            return;
        }

        _tutorialWindow = (TutorialWindow)UIManager.GetInstance().GetWindow(UI_Type.TUTORIAL_WINDOW);

        if (_tutorialWindow == null) {
            _tutorialWindow = new TutorialWindow();
            UIManager.GetInstance().AddWindow(_tutorialWindow);
        }
    }

    public void SetTutorialWindowPosition(Vector3 pos) {
        if (_tutorialWindow == null) {
            return;
        }
        _tutorialWindow.SetWorldPosition(pos);
    }

    /// <summary>
    /// Only the z coordinate of the indoor window changes, which moves it in depth without shifting
    /// it on screen.
    /// </summary>
    public void SetTutorialWindowLayer(float layer) {
        if (_tutorialWindow == null) {
            return;
        }
        Vector3 pos = _tutorialWindow._gameObject.transform.position;
        pos.z = layer;
        _tutorialWindow._gameObject.transform.position = pos;

    }

    #endregion



    #region ---------------------- TUTORIAL STUFF -----------------------


    /// <summary>
    /// Reads the saved profile, not the in-memory _completed flag, so the result holds across scene
    /// reloads.
    /// </summary>
    public bool IsTutorialFinished(int id) {
        int completed = PlayerDataManager.GetInstance().GetActiveProfile().GetTutorial(id);
        return (completed == 1);
    }

    /// <summary>
    /// Throws if no Prepare method has run yet, because _availableTutorials is still null then.
    /// </summary>
    public bool HasFirstLevelTutorials() {
        return _availableTutorials.ContainsKey(1) || _availableTutorials.ContainsKey(2) ||
            _availableTutorials.ContainsKey(3) || _availableTutorials.ContainsKey(18);
    }

    public int GetCurrentTutorialID() {
        if (_currentTutorial != null) {
            return _currentTutorial._ID;
        }

        return -1;
    }


    #region ---------------------- TRIGGER TUTORIAL -----------------------


    /// <summary>
    /// Starts the first available tutorial whose trigger matches, in dictionary enumeration order.
    /// Zombie-entry tutorials must also match zombieIDX. Of the chemical tutorials, ID 24 runs only
    /// indoors and IDs 14 to 16 only outdoors. ID 19 needs a freezer, whatever the trigger.
    /// </summary>
    public void TriggerTutorial(TutorialTriggerDisplay triggerType, int zombieIDX = -1) {

        if (!_hasTutorial) {
            Debug.Log("Does not have TriggerTutorial");
            return;
        }

        if (_currentTutorial != null) {
            Debug.Log("_currentTutorial not NULL " + _currentTutorial._ID);
            // Tutorial already triggered
            return;
        }

        foreach (int id in _availableTutorials.Keys) {
            TutorialData data = _availableTutorials[id];
            if (data._tutorialtrigger != (int)triggerType) {
                continue;
            }

            bool triggerTheTutorial = true;
            if (triggerType == TutorialTriggerDisplay.ZOMBIE_ENTRY) {
                triggerTheTutorial = data._zombieIdx == zombieIDX;

            } else if (triggerType == TutorialTriggerDisplay.CHEMICAL_TUTORIAL) {
                if (data._ID == 24) {
                    triggerTheTutorial = _interior;
                } else if (data._ID >= 14 && data._ID <= 16) {
                    triggerTheTutorial = !_interior;
                }
            }

            // Is there a freezer? If not, shouldnt get this tutorial during freezer unlock trigger
            if (data._ID == 19) {
                triggerTheTutorial = StationManager.GetInstance()._hasFreezer;
            }

            if (triggerTheTutorial) {
                _currentTutorial = data;
                _nodeIndex = 1;
                break;
            }
        }

        // check to completion again: needed because we dont know which trigger will be used.
        if (_currentTutorial != null && IsTutorialFinished(_currentTutorial._ID)) {
            _currentTutorial = null;
        }

        if (_currentTutorial == null) {
            return;
        }

        ActivateTutorial();
    }

    /// <summary>
    /// Unlike the other Trigger methods, this checks neither _hasTutorial nor an active tutorial,
    /// so it replaces whatever tutorial is current.
    /// </summary>
    public bool TriggerGraveyardTutorial(int id) {
        if (!_availableTutorials.ContainsKey(id)) {
            return false;
        }

        if (IsTutorialFinished(id)) {
            return false;
        }

        _currentTutorial = _availableTutorials[id];
        _nodeIndex = 1;

        ActivateTutorial();
        return true;
    }

    /// <summary>
    /// Starts the microgame tutorial tied to stationID and reports whether one started; the first
    /// matching entry is used even if the profile has already completed it, in which case nothing
    /// starts.
    /// </summary>
    public bool TriggerMicrogameTutorial(int stationID) {
        if (!_hasTutorial) {
            return false;
        }

        if (_currentTutorial != null) {
            // Tutorial already triggered
            return false;
        }

        // Using for microgame tutorials right now
        foreach (int id in _availableTutorials.Keys) {
            TutorialData data = _availableTutorials[id];
            if (data._tutorialtrigger != (int)TutorialTriggerDisplay.MICROGAME) {
                continue;
            }

            if (data._stationID != stationID) {
                continue;
            }

            _currentTutorial = data;
            _nodeIndex = 1;
            break;
        }

        // check to completion again: needed because we dont know which trigger will be used.
        if (_currentTutorial != null && PlayerDataManager.GetInstance().GetActiveProfile().GetTutorial(_currentTutorial._ID) == 1) {
            _currentTutorial = null;
        }

        if (_currentTutorial == null) {
            return false;
        }

        ActivateTutorial();
        return true;
    }

    /// <summary>
    /// Starts a sidequest tutorial by explicit ID only when nothing else is running, the ID is
    /// available and not completed, and its trigger type is SIDEQUEST; any other trigger type
    /// returns false without changing state.
    /// </summary>
    public bool TriggerSidequestTutorial(int id) {
        if (!_hasTutorial) {
            return false;
        }

        if (_currentTutorial != null) {
            return false;
        }

        if (!_availableTutorials.ContainsKey(id)) {
            return false;
        }

        int completed = PlayerDataManager.GetInstance().GetActiveProfile().GetTutorial(id);
        if (completed == 1) {
            return false;
        }

        TutorialData data = _availableTutorials[id];
        if (data._tutorialtrigger == (int)TutorialTriggerDisplay.SIDEQUEST) {
            _currentTutorial = data;
            _nodeIndex = 1;
            ActivateTutorial();
            TutorialPause();
            return true;
        }

        return false;
    }

    /// <summary>
    /// The manager is pushed as an input layer in PrepareTutorial, but every handler here ignores
    /// input and reports it as not handled.
    /// </summary>
    public bool MouseDown(float x, float y) {
        return false;
    }

    public void MouseMove(float x, float y) { }

    public bool MouseUp(float x, float y) {
        return false;
    }

    public bool ClickedButton(KeyCode keycode) {
        return false;
    }

    #endregion


    /// <summary>
    /// Order matters. DisplayTutorial may call SetTarget(null) for a node with a button, so
    /// SetTargetForTutorial runs last to keep its arrow target. For ID 19 it also reads the window
    /// position that DisplayTutorial has just set.
    /// </summary>
    public void ActivateTutorial() {
        if (_currentTutorial == null) {
            return;
        }

        _nodeIndex = 1;
        bool useMobile = CheckToUseMobile();
        DisplayTutorial(useMobile);
        TutorialPause();
        SetTargetForTutorial();
    }

    /// <summary>
    /// Chooses the "_MOBILE" text variant only for these exact pairs: ID 15 node 1, ID 30 node 2
    /// and ID 37 node 2.
    /// </summary>
    private bool CheckToUseMobile() {
        if (_currentTutorial == null) {
            return false;
        }

        if (_currentTutorial._ID == 15 && _nodeIndex == 1) {
            return true;
        }

        if (_currentTutorial._ID == 30 && _nodeIndex == 2) {
            return true;
        }

        if (_currentTutorial._ID == 37 && _nodeIndex == 2) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Applies the starting setup for specific tutorial IDs. Arrow targets are looked up through
    /// the zombie, assistant and station managers, and those lookups are assumed to succeed.
    /// </summary>
    public void SetTargetForTutorial() {
        if (_currentTutorial == null) {
            return;
        }

        if (_currentTutorial._ID == 2) {
            Zombie zBones = ZombieManager.GetInstance().GetZombie(0);
            if (zBones._station != null) {
                SetTarget(zBones._station._gameObject);
            }
        } else if (_currentTutorial._ID == 4) {
            Singleton.GetInstance()._mainCharacter._moveEntity._paused = true;
        } else if (_currentTutorial._ID == 17) {
            // can you grab an available assistant?
            if (!AssistantManager.GetInstance().HasAssistantForUpgrade()) {
                // With no assistant available for upgrade, the tutorial is dropped here, after its
                // first node has already been displayed and the game paused.
                _currentTutorial = null;
                return;
            }

            // point at assistant
            Assistant assistant = AssistantManager.GetInstance().GetAnAvailableAssistant();
            SetTarget(assistant._gameObject);
        } else if (_currentTutorial._ID == 18) {
            Station cleaning = StationManager.GetInstance().GetStation((int)ePrefabStation.NORMAL_CLEANING, 0);
            SetTarget(cleaning._gameObject);
        } else if (_currentTutorial._ID == 19) {
            Station freezer = StationManager.GetInstance().GetStation((int)ePrefabStation.FREEZER, 0);

            // When the freezer is left of the world origin, the window moves to world x 0.5. The
            // matching screen x is stored in _x so that later Setup calls keep the new position.
            if (freezer._gameObject.transform.position.x < 0f &&
                _tutorialWindow != null) {

                Vector3 pos = _tutorialWindow._gameObject.transform.position;
                pos.x = 0.5f;
                _currentTutorial._x = (int)ScreenUtils.WorldToScreenX(pos.x);
                _tutorialWindow._gameObject.transform.position = pos;
            } 
            Debug.Log("Setting tutorial target - freezer");
            SetTarget(freezer._gameObject);
        }
    }

    /// <summary>
    /// Moves to the next node. Outdoors, tutorial 22 ends after its first advance. Otherwise, once
    /// the index passes _nodeCount it ends: with _nodeCount 3, leaving node 3 gives 4, which ends
    /// it. _currentTutorial is cleared last because EndTutorial and DoTutorialFunctions both read
    /// it.
    /// </summary>
    public void IncrementNode() {
        if (_currentTutorial == null) {
            return;
        }

        _nodeIndex++;

        if (GetCurrentTutorialID() == 22 && !_interior) {
            _tutorialWindow.Hide();
            EndTutorial();
            _currentTutorial = null;
            return;
        }

        if (_nodeIndex > _currentTutorial._nodeCount) {
            _tutorialWindow.Hide();
            EndTutorial();
            DoTutorialFunctions();
            _currentTutorial = null;
        } else {
            bool useMobile = CheckToUseMobile();
            DisplayTutorial(useMobile);
            DoTutorialFunctions();
        }
    }

    /// <summary>
    /// Same flow as IncrementNode for the graveyard window, and it also keeps the page image in
    /// step with the node number.
    /// </summary>
    public void IncrementNodeGraveyard() {
        if (_currentTutorial == null) {
            return;
        }

        _nodeIndex++;

        if (_nodeIndex > _currentTutorial._nodeCount) {
            _graveTutorialWindow.Hide();
            EndTutorialGraveyard();
            DoTutorialFunctions();
            _currentTutorial = null;
        } else {
            bool useMobile = CheckToUseMobile();
            DisplayTutorial(useMobile);
            DoTutorialFunctions();
            if (_graveTutorialWindow != null) {
                _graveTutorialWindow.SetPageImage(_nodeIndex);
            }
        }
    }

    /// <summary>
    /// Stays at node 1 at the start; otherwise it steps back and redisplays without running
    /// DoTutorialFunctions, so stepping back sets no arrow targets.
    /// </summary>
    public void DecrementNode() {
        if (_currentTutorial == null) {
            return;
        }

        if (_nodeIndex <= 1) {
            _nodeIndex = 1;
            return;
        }

        _nodeIndex--;
        bool useMobile = CheckToUseMobile();
        DisplayTutorial(useMobile);
        if (_graveTutorialWindow != null) {
            _graveTutorialWindow.SetPageImage(_nodeIndex);
        }
    }

    /// <summary>
    /// Builds a key such as "TUTORIAL5_NODE2" and adds "_MOBILE" if asked. The markers "(cc)" and
    /// "(ce)" request a continue or close button, and "(cm)" requests text by game mode.
    /// _currentTutorial must be set, because nothing here checks it.
    /// </summary>
    public void DisplayTutorial(bool useMobile) {

        string key = "TUTORIAL" + _currentTutorial._ID + "_NODE" + _nodeIndex;
        if (useMobile) {
            key += "_MOBILE";
        }

        string message = Language.Get(key);
        bool hasContinueButton = message.Contains("(cc)");
        bool hasCloseButton = message.Contains("(ce)");
        bool hasPCText = message.Contains("(cm)");

        if (hasPCText) {
            GameMode mode = PlayerDataManager.GetInstance().GetActiveProfile()._gameMode;
            // The four characters removed are the length of the "(cm)" marker, which is taken to
            // open the string. In RELAXED and LOCA modes the whole message is then replaced by the
            // "_r" or "_l" key.
            message = message.Substring(4, (message.Length - 4));

            if (mode == GameMode.RELAXED) {
                message = Language.Get("TUTORIAL" + _currentTutorial._ID + "_NODE" + _nodeIndex + "_r");
            } else if (mode == GameMode.LOCA) {
                message = Language.Get("TUTORIAL" + _currentTutorial._ID + "_NODE" + _nodeIndex + "_l");
            }
        }

        string buttonText = string.Empty;
        if (hasContinueButton) {
            buttonText = Language.Get("cc_MOBILE");
        } else if (hasCloseButton) {
            buttonText = Language.Get("ce_MOBILE");
        }

        bool isRecipesTutorial = GetCurrentTutorialID() == 22;
        // Tutorial 22 always uses the indoor window, even outdoors, which is why IncrementNode
        // hides _tutorialWindow when it ends that tutorial outdoors.
        if (_interior || isRecipesTutorial) {

            if (hasContinueButton || hasCloseButton) {
                // The button marker is taken to close the message and its four characters are cut
                // off. For example, "Drag the zombie(cc)" becomes "Drag the zombie" with the
                // "cc_MOBILE" button text, and pressing the button calls IncrementNode.
                message = message.Substring(0, (message.Length - 4));
                _tutorialWindow._onContinueEvent = IncrementNode;
                SetTarget(null);
            }

            if (_currentTutorial._ID == 4 && _nodeIndex == 1) {
                message = InsertStationName(message);
            }

            _tutorialWindow.Setup(message, _currentTutorial._x, _currentTutorial._y, buttonText);
            _tutorialWindow.Show();
        } else {
            _graveTutorialWindow.SetMaxNodes(_currentTutorial._nodeCount);
            _graveTutorialWindow.Setup(message, _currentTutorial._x, _currentTutorial._y, buttonText);
            _graveTutorialWindow.Show();
        }

        AppManager.GetInstance().PlaySFX("tutorial_turn", false);
    }

    /// <summary>
    /// Fills "(st1)" and "(st2)" with the localized names of the first two non-stretcher stations
    /// that have a zombie for processing, in station list order. With fewer stations, placeholders
    /// without a match stay in the text. It also pauses the main character and puts it in
    /// queue-tutorial mode, which EndTutorial or SkipSpecialTutorials later ends.
    /// </summary>
    public string InsertStationName(string message) {

        List<Station> nodeStationList = new List<Station>();
        for (int i = 0; i < StationManager.GetInstance()._stationList.Count; i++) {
            Station station = StationManager.GetInstance()._stationList[i];
            if(station._type == StationType.STRETCHER) {
                continue;
            }

            if (station.HasZombieForProcessing()) {
                nodeStationList.Add(station);
            }
        }

        if (nodeStationList.Count < 2) {
            Debug.LogWarning("Problem with Queueing tutorial");
        }

        if (nodeStationList.Count > 0) {
            message = message.Replace("(st1)", Language.Get("STATION" + nodeStationList[0]._ID));
        }
        if (nodeStationList.Count > 1) {
            message = message.Replace("(st2)", Language.Get("STATION" + nodeStationList[1]._ID));
        }

        Singleton.GetInstance()._mainCharacter._moveEntity._paused = true;
        Singleton.GetInstance()._mainCharacter._queueTutorial = true;

        return message;
    }

    /// <summary>
    /// Records completion and undoes the effects of the finished tutorial, using its ID.
    /// SetTarget(null) comes first because SetTarget does nothing once _currentTutorial is null,
    /// and callers clear that field only after this returns.
    /// </summary>
    public void EndTutorial() {
        SetTarget(null);
        FinishTutorial(_currentTutorial._ID);

        // EndTutorial will happen after all stations have finished; make zombies available again.
        if (_currentTutorial._tutorialtrigger == (int)TutorialTriggerDisplay.MICROGAME) {
            ZombieManager.GetInstance()._allowZombieEntrance = true;
        }
        TutorialResume();

        if (_currentTutorial._ID == 18) {
            ZombieManager.GetInstance().FinishedMessyTutorial();
        }

        if (_currentTutorial._ID == 4) {
            Singleton.GetInstance()._mainCharacter.EndQueueTutorial();
        }

        if (_currentTutorial._ID == 20) {

            // removed input handler during tutorial
            InputManager.GetInstance().PopLayer(eInputLayers.TUTORIALMANAGER);

        }
    }

    /// <summary>
    /// Unlike EndTutorial, this leaves the arrow alone and instead invokes the end callback, if one
    /// is set.
    /// </summary>
    public void EndTutorialGraveyard() {
        FinishTutorial(_currentTutorial._ID);
        TutorialResume();

        if (_endTutorialEvent != null) {
            _endTutorialEvent();
        }
    }

    /// <summary>
    /// Marks IDs 1 to 3 completed in the profile only; _availableTutorials and their _completed
    /// flags stay as they are.
    /// </summary>
    public void FinishFirstTutorials() {

        // first zombie         
        for (int id = 1; id <= 3; id++) {
            PlayerDataManager.GetInstance().GetActiveProfile().SaveTutorial(id, 1);
        }
    }

    /// <summary>
    /// Sets the in-memory flag when the ID is available and always saves to the profile, which
    /// every completion check reads.
    /// </summary>
    public void FinishTutorial(int id) {
        if (_availableTutorials.ContainsKey(id)) {
            _availableTutorials[id]._completed = 1;
        }
        PlayerDataManager.GetInstance().GetActiveProfile().SaveTutorial(id, 1);
    }

    /// <summary>
    /// Runs node-specific side effects after a node change. ID 1 allows zombie entry only at
    /// _nodeCount + 1, a value reached only in the end branch of the increment methods. ID 2 points
    /// at the chem cleaning station on node 4 and at the casket on node 8.
    /// </summary>
    public void DoTutorialFunctions() {
        if (_currentTutorial._ID == 1 && _nodeIndex == (_currentTutorial._nodeCount + 1)) {
            ZombieManager.GetInstance()._allowZombieEntrance = true;
        } else if (_currentTutorial._ID == 2) {
            if (_nodeIndex == 4) {
                SetTarget(StationManager.GetInstance().GetStation((int)ePrefabStation.CHEM_CLEANING, 0)._gameObject);
            } else if (_nodeIndex == 8) {
                SetTarget(StationManager.GetInstance().GetStation((int)ePrefabStation.CASKET, 0)._gameObject);
            }
        }

        if (_currentTutorial._ID == 4) {
            ZombieManager.GetInstance()._tutorialZombieStations = false;
        }

        if (_currentTutorial._ID == 30) {
            IncrementedWorldMapTutorial();
        }
    }

    /// <summary>
    /// Moves the world map arrow: on node 2 it becomes a side arrow with a start offset of -0.15 on
    /// x, and on node 3 its sprite is flipped and the offset moves to the end point. An arrow must
    /// already exist; PrepareMapTutorials creates one.
    /// </summary>
    public void IncrementedWorldMapTutorial() {
        if (_nodeIndex == 2) {
            _tutorialArrow.SetSideArrow();
            GameObject target = WorldMapManager.GetInstance()._tutorialObject;
            _tutorialArrow.SetTargetWithOffset(target, new Vector2(-0.15f, 0f), Vector2.zero);
        } else if (_nodeIndex == 3) {
            _tutorialArrow._sprite.FlipX();
            GameObject target = WorldMapManager.GetInstance()._tutorialObject;
            _tutorialArrow.SetTargetWithOffset(target, Vector2.zero, new Vector2(0.15f, 0f));
        }
    }

    /// <summary>
    /// Skips the first-level set of tutorials among those available (IDs 1 to 3, 18 and 21) plus
    /// the current one, and reopens zombie entry. FinishTutorial changes only a field of each
    /// value, not the dictionary, so the enumeration over Keys stays valid.
    /// </summary>
    public void SkipTutorials() {
        if (_currentTutorial != null) {
            _tutorialWindow.Hide();
        }

        HideArrow();

        ZombieManager.GetInstance()._allowZombieEntrance = true;

        foreach (int id in _availableTutorials.Keys) {
            TutorialData data = _availableTutorials[id];
            if ((data._ID >= 1 && data._ID <= 3) || data._ID == 18 || data._ID == 21) {
                FinishTutorial(data._ID);
            }
        }

        // Cleanup runs after FinishTutorial and before _currentTutorial is cleared, because
        // SkipSpecialTutorials calls SetTarget, which needs a current tutorial.
        if (_currentTutorial != null) {
            FinishTutorial(_currentTutorial._ID);
            SkipSpecialTutorials(_currentTutorial);
        }
        _currentTutorial = null;

        InputManager.GetInstance().PopLayer(eInputLayers.TUTORIALMANAGER);
    }

    /// <summary>
    /// Same as SkipTutorials but limited to the running tutorial; zombie entry is reopened and the
    /// input layer popped even when none is running.
    /// </summary>
    public void SkipCurrentTutorial() {
        if (_currentTutorial != null) {
            _tutorialWindow.Hide();
        }

        HideArrow();

        ZombieManager.GetInstance()._allowZombieEntrance = true;

        if (_currentTutorial != null) {
            FinishTutorial(_currentTutorial._ID);
            SkipSpecialTutorials(_currentTutorial);
        }
        _currentTutorial = null;

        InputManager.GetInstance().PopLayer(eInputLayers.TUTORIALMANAGER);
    }

    public bool IsTutorialLevel() {
        return (LevelManager.GetInstance()._levelIndex == 0 && LevelManager.GetInstance()._townID == 1 ) && _hasTutorial;
    }

    public bool IsMicrogameTutorial() {
        if (_currentTutorial != null) {
            return _currentTutorial._tutorialtrigger == (int)TutorialTriggerDisplay.MICROGAME;
        }

        return false;
    }

    /// <summary>
    /// Reads the profile directly, so it works before any Prepare call; the || short-circuit stops
    /// calling IsTutorialFinished once one ID is found unfinished.
    /// </summary>
    public bool HasFirstZombieTutorials() {
        bool hasTutorial = false;

        hasTutorial = hasTutorial || !IsTutorialFinished(1);
        hasTutorial = hasTutorial || !IsTutorialFinished(2);
        hasTutorial = hasTutorial || !IsTutorialFinished(3);
        hasTutorial = hasTutorial || !IsTutorialFinished(18);
        hasTutorial = hasTutorial || !IsTutorialFinished(21);

        return hasTutorial;
    }

    /// <summary>
    /// Inclusive range: IDs 27, 28 and 29.
    /// </summary>
    private bool IsTutorialPowerup(int id) {
        return id >= 27 && id <= 29;
    }

    /// <summary>
    /// Moves tutorials 2 and 3 forward from zombie events. For ID 2, each trigger jumps to a fixed
    /// node and sets or clears the arrow. For ID 3, only the cry/laugh-done trigger adds one. The
    /// node is redisplayed and true is returned even when the trigger changed nothing.
    /// </summary>
    public bool UdpateZombieTutorial(TutorialZombieTriggers trigger) {
        if (!_hasTutorial) {
            return false;
        }

        if (_currentTutorial == null) {
            return false;
        }

        if (_currentTutorial._ID != 2 && _currentTutorial._ID != 3) {
            return false;
        }

        if (_currentTutorial._ID == 2) {
            switch (trigger) {
                case TutorialZombieTriggers.TO_CHEMICALZ:
                    Station cs = StationManager.GetInstance().GetStation((int)ePrefabStation.NORMAL_CLEANING, 0);
                    SetTarget(cs._gameObject);
                    _nodeIndex = 2;
                    break;

                case TutorialZombieTriggers.FINISHED_CHEMICALZ:
                    SetTarget(null);
                    _nodeIndex = 3;
                    break;

                case TutorialZombieTriggers.TO_BONEFIX:
                    _nodeIndex = 5;
                    break;

                case TutorialZombieTriggers.FINISHED_BONEFIX:
                    SetTarget(null);
                    _nodeIndex = 6;
                    break;

                case TutorialZombieTriggers.TO_CASKET:
                    Station cscs = StationManager.GetInstance().GetStation((int)ePrefabStation.CASKET_CLEANING, 0);
                    SetTarget(cscs._gameObject);
                    _nodeIndex = 8;
                    break;

                case TutorialZombieTriggers.FINISHED_CASKET:
                    SetTarget(null);
                    _nodeIndex = 9;
                    break;
            }


            
        } else if (_currentTutorial._ID == 3) {
            if (trigger == TutorialZombieTriggers.ZOMBIE_CRY_LAUGH_DONE) {
                _nodeIndex++;
            } 
        }

        DisplayTutorial(false);

        return true;
    }

    // Since the tutorial is not about the ZOMBIE
    public void UpdateWhackTutorial(TutorialZombieTriggers trigger) {
        if (!_hasTutorial) {
            return;
        }

        if (_currentTutorial == null) {
            return;
        }

        if (_currentTutorial._ID != 3) {
            return;
        }

        if (trigger == TutorialZombieTriggers.ZOMBIE_WHACKED) {
            _nodeIndex = 2;
            DisplayTutorial(false);
        }

        SetTarget(null);
    }

    /// <summary>
    /// If IncrementNode ends the tutorial, _currentTutorial is already null, so the SetTarget call
    /// that follows returns at once.
    /// </summary>
    public void UpdateAssistantUpgradeTutorial() {
        if (_currentTutorial == null) {
            return;
        }

        if (_currentTutorial._ID != 26) {
            return;
        }

        IncrementNode();
        SetTarget(null);
    }

    /// <summary>
    /// Tutorial 18 jumps straight to node 2 and the arrow is cleared.
    /// </summary>
    public void UpdateCleaningTutorial() {
        if (!_hasTutorial) {
            return;
        }

        if (_currentTutorial == null) {
            return;
        }

        if (_currentTutorial._ID != 18) {
            return;
        }

        _nodeIndex = 2;
        DisplayTutorial(false);
        SetTarget(null);
    }

    /// <summary>
    /// Moves tutorial 4 forward one node, using the mobile text only on node 2 instead of asking
    /// CheckToUseMobile.
    /// </summary>
    public void UpdateQueueTutorial() {
        if (!_hasTutorial) {
            return;
        }

        if (_currentTutorial == null) {
            return;
        }

        if (_currentTutorial._ID != 4) {
            return;
        }

        _nodeIndex++;
        DisplayTutorial(_nodeIndex == 2);

    }

    /// <summary>
    /// Undoes what a skipped tutorial had set up, based on its trigger type or ID. Only the first
    /// matching branch runs, since the checks form an else-if chain. Both butler tutorial flags are
    /// cleared whichever branch ran.
    /// </summary>
    private void SkipSpecialTutorials(TutorialData data) {

        SetTarget(null);

        if (data._tutorialtrigger == (int)TutorialTriggerDisplay.WHACK_TUTORIAL) {
            ZombieManager.GetInstance().SetCreateTutorials(false);

        } else if (data._tutorialtrigger == (int)TutorialTriggerDisplay.CLEAN_TUTORIAL) {
            // unpause stations
            for (int i = 0; i < StationManager.GetInstance()._stationList.Count; i++) {
                Station station = StationManager.GetInstance()._stationList[i];
                if (station._zombie == null) {
                    continue;
                }

                if (station._zombie._state == ZombieStateType.INGAME_PROCESSING) {
                    station.ResumeTimer();
                }
            }
        } else if (data._tutorialtrigger == (int)TutorialTriggerDisplay.ROMERO_BUTTON) {
            AssistantManager.GetInstance()._butlerAvailableTutorial = false;
        } else if (data.IsMapTutorial()) {
            WorldMapManager.GetInstance()._withCompassTutorial = false;
            WorldMapManager.GetInstance()._withMapTutorial = false;
            WorldMapManager.GetInstance()._withAchievementTutorial = false;
        } else if (data._ID == 4) {
            ZombieManager.GetInstance()._tutorialZombieStations = false;
            Singleton.GetInstance()._mainCharacter.EndQueueTutorial();
            Singleton.GetInstance()._mainCharacter._paused = false;
        }

        AssistantManager.GetInstance()._butlerButtonTutorial = false;
        AssistantManager.GetInstance()._butlerAvailableTutorial = false;

    }

    /// <summary>
    /// Inclusive range: IDs 6 to 13.
    /// </summary>
    public bool IsTutorialMicrogame(int tutorialID) {
        return tutorialID >= 6 && tutorialID <= 13;
    }

    /// <summary>
    /// ID 2 clears the tutorial flag on zombie index 0 and ID 3 on zombie index 2; other IDs do
    /// nothing.
    /// </summary>
    private void ZombieTutorialSkipped(int id) {
        if (id == 2) {
            ZombieManager.GetInstance().GetZombie(0)._tutorial = false;
        } else if (id == 3) {
            ZombieManager.GetInstance().GetZombie(2)._tutorial = false;
        }
    }


    /// <summary>
    /// Does nothing without a current tutorial; otherwise creates the arrow if needed, and passing
    /// null clears its target.
    /// </summary>
    public void SetTarget(GameObject obj) {
        if (_currentTutorial == null) {
            return;
        }

        if (_tutorialArrow == null) {
            CreateArrow();
        }

        _tutorialArrow.SetTarget(obj);
    }

    public void HideArrow() {
        if (_tutorialArrow == null) {
            return;
        }

        _tutorialArrow.SetTarget(null);
    }

    /// <summary>
    /// Unlike SetTarget, this works without a current tutorial, which the world map flow relies on.
    /// </summary>
    public void SetTargetWithOffset(GameObject obj, Vector2 start, Vector2 end) {
        if (_tutorialArrow == null) {
            CreateArrow();
        }

        _tutorialArrow.SetTargetWithOffset(obj, start, end);
    }

    /// <summary>
    /// Clears the arrow only while it is active and still pointing at obj, so another target set in
    /// the meantime stays.
    /// </summary>
    public void HideArrowWithTarget(GameObject obj) {
        if (_tutorialArrow == null) {
            return;
        }

        if (_tutorialArrow.gameObject.activeSelf && _tutorialArrow._target == obj) {
            _tutorialArrow.SetTarget(null);
        }
    }

    /// <summary>
    /// Assumes an arrow already exists.
    /// </summary>
    public void SetArrowLayer(float layer) {
        _tutorialArrow.SetLayer(layer);
    }

    /// <summary>
    /// Freezes the HUD clock only in the FUNERARIA scene, disables patience on every zombie, and
    /// for tutorial 4 also pauses the main character.
    /// </summary>
    public void TutorialPause() {
        if (_currentTutorial != null && _currentTutorial._ID == 4) {
            Singleton.GetInstance()._mainCharacter._paused = true;
        }

        Window hud = UIManager.GetInstance().GetWindow(UI_Type.HUD);
        if (hud != null && LevelManager.GetInstance()._currentScene == SceneType.FUNERARIA) {
            ((MainHud)hud)._pauseTime = true;
        }

        if (ZombieManager.GetInstance()._zombieList != null) {
            for (int i = 0; i < ZombieManager.GetInstance()._zombieList.Count; i++) {
                Zombie zombie = ZombieManager.GetInstance()._zombieList[i];
                zombie.DisablePatience();
            }
        }
    }

    /// <summary>
    /// Reverses TutorialPause, except that in town 1, level 0 with tutorials the HUD clock stays
    /// paused.
    /// </summary>
    public void TutorialResume() {
        if (_currentTutorial != null && _currentTutorial._ID == 4) {
            Singleton.GetInstance()._mainCharacter._paused = false;
        }

        Window hud = UIManager.GetInstance().GetWindow(UI_Type.HUD);
        if (hud != null && LevelManager.GetInstance()._currentScene == SceneType.FUNERARIA) {
            if (LevelManager.GetInstance()._townID == 1 && LevelManager.GetInstance()._levelIndex == 0 && _hasTutorial) {
                ((MainHud)hud)._pauseTime = true;
            } else {
                ((MainHud)hud)._pauseTime = false;
            }
        }

        if (ZombieManager.GetInstance()._zombieList != null) {
            for (int i = 0; i < ZombieManager.GetInstance()._zombieList.Count; i++) {
                Zombie zombie = ZombieManager.GetInstance()._zombieList[i];
                zombie.EnablePatience();
            }
        }
    }

    #endregion
}
