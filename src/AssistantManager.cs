/*
 * Manages the player's assistants through one shared instance. It builds an Assistant for every
 * database entry the active profile marks complete, places those assistants on stations, and lets
 * the player drag one from the collection window onto a station platform. Drag state lives in
 * _heldAssistant and _hoveredStation: MouseDown or SetHeldAssistant picks the assistant, MouseMove
 * previews through HoverSnapOnStation, and MouseUp commits through ReleaseAssistantFromUI and
 * ReleaseOnStation, which saves the choice to the profile. In the upgrade screen, one
 * SpriterAnimatedSprite per allowed station type draws the assistant on its platform, and
 * _stationAsstIDs records which assistant each one shows. LoadAssistants creates the root
 * GameObject that the setup methods parent their objects under, so it has to run before them.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Implements the InputHandler calls MouseDown, MouseUp, MouseMove and ClickedButton for the
/// upgrade screen; the Ingame* methods are the separate entry points used inside a level.
/// </summary>
public class AssistantManager : InputHandler
{
    /// <summary>
    /// Creates only the two lists; scene objects come later from LoadAssistants and the Setup*
    /// methods.
    /// </summary>
    public AssistantManager()
    {
        _assistants = new List<Assistant>();
        _asstPoints = new List<AssistantPoints>();
    }
    static AssistantManager SINGLE_INSTANCE = null;

    /// <summary>
    /// Lazily creates the one shared instance on first call, so its state lasts across screens
    /// until Reset clears it.
    /// </summary>
    public static AssistantManager GetInstance()
    {
        if (SINGLE_INSTANCE == null)
        {
            SINGLE_INSTANCE = new AssistantManager();
        }
        return SINGLE_INSTANCE;
    }

    public void Reset()
    {
        // Walks backwards so that RemoveAt(i) never shifts an index still to be visited; each
        // assistant's scene object is destroyed as it leaves the list.
        for (int i = _assistants.Count - 1; i >= 0; --i)
        {
            Assistant asst = _assistants[i];
            _assistants.RemoveAt(i);
            GameObject.Destroy(asst._gameObject);
            asst = null;
        }
        _assistants.Clear();
        _heldAssistant = null;

        _upgradeButton = null;
        _upgradeButton2 = null;
        _upgradeButtonSpriter = null;
        _butlerPartTutorial = false;
        _butlerButtonTutorial = false;
        _butlerAvailableTutorial = false;

        // SetupUpgrade parents the particles and the upgrade button under _gameObject, so
        // destroying _gameObject below also takes their scene objects; here only the references
        // are dropped.
        _particles = null;
        if (_gameObject != null)
        {
            GameObject.Destroy(_gameObject);
        }

        // Caches whether the profile has any saved body part; SetupUpgrade and
        // PrepareTutorialForButlerButton read only this cache, so it changes only on the next
        // Reset.
        _hasSavedBodyParts = PlayerDataManager.GetInstance().GetActiveProfile().HasSavedBodyParts();
    }

    // prepares the butler upgrade button
    public void SetupUpgrade()
    {
        // test for the level current waypoint
        Waypoint assistantWp = LevelWaypointData.GetInstance().GetAssistantUpgradeWaypoint();
        // With no upgrade waypoint in this level, no button, window or particles are created, and
        // the null checks in the other methods skip them.
        if (assistantWp == null)
        {
            return;
        }

        // we need at least one saved part before we can show this button
        if (!HasSavedBodyPart())
        {
            return;
        }

        string buttonPrefabPath = @"GMPrefabs/GameElements/AssistantButton";
        GameObject prefabObj = (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab(buttonPrefabPath));
        _upgradeButton = prefabObj.GetComponent<Button>();
        // Parents the button under _gameObject, so LoadAssistants must already have created that
        // root.
        prefabObj.transform.parent = _gameObject.transform;
        _upgradeButton.InitializeFromPrefab();
        _upgradeButton.SetText(string.Empty);
        // A click on the button opens the collection window through ClickedUpgrade.
        _upgradeButton._buttonPressedEvent = ClickedUpgrade;

        // The window is only created and registered here; DestroyUpgradeAssets removes it from the
        // UI manager and destroys it.
        _collectionWindow = new AssistantCollectionWindow();
        UIManager.GetInstance().AddWindow(_collectionWindow);

        _particles = new GMParticles("star_blast");
        _particles._gameObject.transform.parent = _gameObject.transform;

    }

    // check for the tutorial for "Done upgrade"
    public void PrepareTutorialForCompleteButler()
    {
        // Without the upgrade button the tutorial has nothing to point at.
        if (_upgradeButton == null)
        {
            return;
        }

        int CompleteButlerID = 26;
        bool hasButlerTutorial = TutorialManager.GetInstance().IsTutorialFinished(CompleteButlerID);
        if (!hasButlerTutorial)
        {
            // if the assistant is eligable for upgrade
            bool hasCompleteButler = PlayerDataManager.GetInstance().GetActiveProfile().HasCompleteButler();
            if (hasCompleteButler)
            {
                // Setting _butlerAvailableTutorial later steers ClickedUpgrade, SetHeldAssistant,
                // ReleaseOnStation and SkipButlerCompleteTutorial.
                TutorialManager.GetInstance().TriggerTutorial(TutorialTriggerDisplay.BUTLER_AVAILABLE, -1);
                TutorialManager.GetInstance().SetTarget(_upgradeButton.gameObject);
                _butlerAvailableTutorial = true;

                // A negative world x puts the button left of the origin, and the tutorial window
                // then moves to 80% of screen width and 30% of height. For example, 1024x768 gives
                // (819, 230), because the int cast truncates 819.2 and 230.4.
                if (_upgradeButton.GetGameObject().transform.position.x < 0)
                {
                    // fix position of tutorial window
                    int x = (int)(0.8f * GlobalVariables.SCREENWIDTH);
                    int y = (int)(0.3f * GlobalVariables.SCREENHEIGHT);
                    TutorialManager.GetInstance()._tutorialWindow.SetPosition(x, y);
                    // The same coordinates are written into the current tutorial data and stored
                    // back, so the data matches the window's new position.
                    TutorialData td = TutorialManager.GetInstance()._currentTutorial;
                    td._x = x;
                    td._y = y;
                    TutorialManager.GetInstance()._currentTutorial = td;
                }
            }
        }
    }

    // check for the tutorial for "press the butler?" button
    public void PrepareTutorialForButlerButton()
    {
        if (_hasSavedBodyParts && _upgradeButton != null)
        {
            int ButlerButtonTutorialID = 25;
            bool hasButlerButtonTutorial = TutorialManager.GetInstance().IsTutorialFinished(ButlerButtonTutorialID);
            if (!hasButlerButtonTutorial)
            {
                TutorialManager.GetInstance().TriggerTutorial(TutorialTriggerDisplay.BUTLER_BUTTON, -1);
                // TriggerTutorial may leave a different tutorial current, so the target and flag
                // are set only when the current tutorial has the button tutorial ID.
                if (TutorialManager.GetInstance()._currentTutorial != null && TutorialManager.GetInstance()._currentTutorial._ID == ButlerButtonTutorialID)
                {
                    TutorialManager.GetInstance().SetTarget(_upgradeButton.gameObject);
                    _butlerButtonTutorial = true;
                }
            }
        }
    }

    public bool HasButlerTutorial()
    {
        // True when either the available flag or the button flag is set; _butlerPartTutorial does
        // not count.
        return _butlerAvailableTutorial || _butlerButtonTutorial;
    }

    public void PrepareTutorialForBodyPart()
    {
        // Acts only when the part flag is set and no tutorial is current, so it never replaces a
        // tutorial already showing.
        if (_butlerPartTutorial)
        {
            if (TutorialManager.GetInstance()._currentTutorial == null)
            {
                int ButlerPartTutorialID = 24;
                bool hasButlerPartTutorial = TutorialManager.GetInstance().IsTutorialFinished(ButlerPartTutorialID);
                // _bodyPartButton exists only after SetupBodyPart found an uncollected part for
                // this level.
                if (!hasButlerPartTutorial && _bodyPartButton != null)
                {
                    TutorialManager.GetInstance().TriggerTutorial(TutorialTriggerDisplay.BUTLER_PART, -1);
                    if (TutorialManager.GetInstance()._currentTutorial != null && TutorialManager.GetInstance()._currentTutorial._ID == ButlerPartTutorialID)
                    {
                        TutorialManager.GetInstance().SetTargetWithOffset(_bodyPartButton.gameObject, new Vector2(-0.15f, 0.20f), new Vector2(-0.05f, 0.1f));
                    }
                }
            }
        }
    }

    public void SkipButlerCompleteTutorial()
    {
        if (_butlerAvailableTutorial)
        {
            int CompleteButlerID = 26;
            // Skips only when the complete-butler tutorial is current and its window is active,
            // then clears the flag so the later tutorial steps ignore it.
            if (TutorialManager.GetInstance().GetCurrentTutorialID() == CompleteButlerID && TutorialManager.GetInstance()._tutorialWindow._gameObject.active)
            {
                TutorialManager.GetInstance().SkipCurrentTutorial();
                _butlerAvailableTutorial = false;
            }
        }
    }

    // if the player leaves the level without viewing the upgrade, we remove it while in the levelselect
    public void DestroyUpgradeAssets()
    {
        if (_collectionWindow != null)
        {
            // Pops the assistant input layer before the window goes; DestroyImmediate removes the
            // objects at once rather than at the end of the frame.
            InputManager.GetInstance().PopLayer(eInputLayers.ASSISTANT_LAYER);
            _collectionWindow._gameObject.SetActive(false);
            UIManager.GetInstance().RemoveWindow(_collectionWindow);
            GameObject.DestroyImmediate(_collectionWindow._gameObject);
            _collectionWindow = null;
        }

        if (_upgradeButton != null)
        {
            _upgradeButton.SetVisible(false);
            // Only the main button object is destroyed here; the mirror button and shine spriter
            // references are cleared with it.
            GameObject.DestroyImmediate(_upgradeButton.gameObject);
            _upgradeButton = null;
            _upgradeButton2 = null;
            _upgradeButtonSpriter = null;
        }

        // spriters
        if (_stationAssistants != null)
        {
            foreach (StationType st in _stationAssistants.Keys)
            {
                SpriterAnimatedSprite ssprite = _stationAssistants[st];
                GameObject.Destroy(ssprite._gameObject);
            }
            // The dictionaries are emptied but kept, so the ContainsKey guards in
            // ShowAssistantSpriter and HideAssistantSpriter return early afterwards.
            _stationAssistants.Clear();
            _stationAsstIDs.Clear();
        }

        // held
        if (_heldSprite != null)
        {
            GameObject.Destroy(_heldSprite.GetGameObject());
            _heldSprite = null;
        }

        // The assistants stay in _assistants; only their upgrade arrows are removed.
        for (int i = 0; i < _assistants.Count; ++i)
        {
            Assistant asst = _assistants[i];
            asst.DestroyUpgradeArrow();
        }
    }

    public bool HasSavedBodyPart()
    {
        return _hasSavedBodyParts;
    }

    // prepare the button for the last clickable assistant body part using the current waypoint for position
    public void SetupBodyPart()
    {
        // The profile's last-collected markers are zeroed before any early return, so a level with
        // no collectable part leaves them at 0.
        ProfileData p = PlayerDataManager.GetInstance().GetActiveProfile();
        p._lastAssistantID = 0;
        p._lastAssistantPart = 0;

        // test for the waypoint
        Waypoint assistantWp = LevelWaypointData.GetInstance().GetAssistantWaypoint();
        if (assistantWp == null)
        {
            return;
        }

        _bodypartAsstID = GetAssistantWithBodyParts();
        // GetAssistantWithBodyParts returns -1 when no candidate exists; the value stays in
        // _bodypartAsstID, so HasBodyParts then reports false.
        if (_bodypartAsstID < 1)
        {
            return;
        }
        
        int town = LevelManager.GetInstance()._townID;
        int level = LevelManager.GetInstance()._levelIndex;
        AssistantData data = GMDataManager.GetInstance()._assistantDatabase[_bodypartAsstID];
        // GetPartInTown gives -1 when this town and level hold none of that assistant's parts; any
        // other value is cast to AssistantPart below.
        int coll = data.GetPartInTown(town, level);

        // stop if we dont have this assistant part
        if (coll == -1)
        {
            return;
        }

        // stop if we already have this part
        int hasNum = PlayerDataManager.GetInstance().GetActiveProfile().GetAssistantBodyPart(_bodypartAsstID, coll);
        // A stored count above 0 means the player already collected the part, so no button is
        // built.
        if (hasNum > 0)
        {
            return;
        }
        _bodyPart = (AssistantPart)coll;

        string buttonType = data.GetButtonName(_bodyPart);
        // A scale of -1 on x mirrors the button horizontally for parts that NeedsFlip reports.
        float scaleX = data.NeedsFlip(_bodyPart) ? -1 : 1;

        GameObject rotatedObject = new GameObject();
        rotatedObject.name = "assistant_body_button";
        _bodyPartButton = rotatedObject.AddComponent<Button>();

        // The button is built on a bare GameObject at the waypoint; SetHitIncrease and
        // SetHitBoxCenter then align its hitbox with the same waypoint.
        _bodyPartButton.SetButtonData(buttonType, "assistant_body_button", assistantWp._position, 5f);
        _bodyPartButton.SetHitIncrease();

        ScreenUtils.AdjustLayering(rotatedObject);

        Vector3 butScale = rotatedObject.transform.localScale;
        butScale.x = scaleX;
        rotatedObject.transform.localScale = butScale;

        _bodyPartButton.SetHitBoxCenter(assistantWp._position.x, assistantWp._position.y);


        // update notification
        NotificationManager.GetInstance().AddToNotifications(NotificationType.ASSISTANT);

        Notification notif = NotificationManager.GetInstance().GetNotification(NotificationType.ASSISTANT);
        if (notif != null)
        {
            // The icon name is "part_" plus the part number, for example "part_3";
            // MouseDownBodyPart uses the same naming for the part notification.
            notif.SetIcon("part_" + coll.ToString());
        }

        NotificationManager.GetInstance().CreateAssistantUpdateNotification();

        // particles
        if (_particles == null || _particles._gameObject == null)
        {
            _particles = new GMParticles("star_blast");
            _particles._gameObject.transform.parent = _gameObject.transform;
        }
    }

    public bool HasBodyParts()
    {
        // Reflects the last SetupBodyPart run; before any run the int field is 0, which also reads
        // as false.
        return _bodypartAsstID >= 1;
    }

    public GameObject GetBodyPartObject()
    {
        if (_bodyPartButton != null)
        {
            return _bodyPartButton.GetGameObject();
        }
        return null;
    }

    // return the ID of the assistant that has unprocured body parts
    public int GetAssistantWithBodyParts()
    {
        // Returns the first ID, in the order the database's Keys enumerate, that the profile does
        // not mark complete and that has parts in the current town and level; -1 if there is none.
        int bodyPartsAsstID = -1;
        int town = LevelManager.GetInstance()._townID;
        int level = LevelManager.GetInstance()._levelIndex;

        foreach (int id in GMDataManager.GetInstance()._assistantDatabase.Keys)
        {
            // is this assistant already complete
            bool isComplete = PlayerDataManager.GetInstance().GetActiveProfile().IsAssistantComplete(id);
            if (isComplete)
            {
                continue;
            }

            AssistantData data = GMDataManager.GetInstance()._assistantDatabase[id];

            // does the assistant have parts in this level
            bool hasParts = data.HasPartsInTown(town, level);
            if (hasParts)
            {
                bodyPartsAsstID = id;
                break;
            }
        }
        return bodyPartsAsstID;
    }

    // loads all the assistants from save data
    public void LoadAssistants()
    {
        // Reuses an existing root; this object parents the buttons, particles and spriters that
        // the setup methods create.
        if (_gameObject == null)
        {
            _gameObject = new GameObject();
        }
        _gameObject.name = "Assistants";

        // go through the saved assistants
        foreach (int id in GMDataManager.GetInstance()._assistantDatabase.Keys)
        {
            AssistantData data = GMDataManager.GetInstance()._assistantDatabase[id];

            // go through all assistants and create the ones that are saved
            bool isComplete = PlayerDataManager.GetInstance().GetActiveProfile().IsAssistantComplete(data._ID);
            // Only assistants the profile marks complete get an Assistant object. The list is
            // appended to, not cleared; Reset is what empties it.
            if (isComplete)
            {
                Assistant asst = new Assistant(data);
                _assistants.Add(asst);
            }
        }

        // prepare the upgrade points for vacant assistants
        if (_asstPoints == null)
        {
            _asstPoints = new List<AssistantPoints>();
        }
        _asstPoints.Clear();

        // Lays out five fixed points in a row at y = 650, with x = 100, 180, 260, 340 and 420;
        // PositionOnVacant fills the first free one.
        for (int i = 0; i < 5; ++i)
        {
            AssistantPoints vp = new AssistantPoints();
            vp._position = new Vector2(100 + i * 80, 650);
            _asstPoints.Add(vp);
        }
    }

    // position assistants user saved on station and keep the rest with the stations assigned to play without assistants
    public void PositionAssistantsUpgrades()
    {
        List<int> remainingAsstIndices = new List<int>();
        List<int> assistantedStationIds = new List<int>();

        // init with the style types for null assistant stations, we will remove the assigned assistants
        List<StationType> remainingSt = StationManager.GetInstance().GetStationsForAssistants();

        // now go through our assistants
        for (int i = 0; i < _assistants.Count; ++i)
        {
            Assistant asst = _assistants[i];

            if (asst.IsAssistant())
            {
                bool placed = false;

                // A positive _stationID is a saved placement; the assistant is snapped there but
                // hidden, because the per-type spriter draws assistants in this screen.
                if (asst._stationID > 0)
                {
                    Station st = StationManager.GetInstance().GetStation(asst._stationID, asst._stationNumber);
                    asst.SnapOnStation(st);
                    asst.PlayAnimation("idle");
                    asst.SetVisible(false);
                    placed = true;

                    assistantedStationIds.Add(asst._stationID);
                    // List.Remove drops the first matching type and does nothing when the type is
                    // absent.
                    remainingSt.Remove((StationType)asst._stationID);
                }

                if (!placed)
                {
                    remainingAsstIndices.Add(i);
                }
            }
        }

        // The second pass gives free types, taken from the front of the list, to assistants
        // without a station. Example: with free types [A, B] and two unplaced assistants where the
        // first has saved station number 0, the first is skipped and the second takes A.
        for (int i = 0; i < remainingAsstIndices.Count; ++i)
        {
            if (remainingSt.Count <= 0)
            {
                break;
            }

            Assistant toAssign = _assistants[remainingAsstIndices[i]];
            int stNum = PlayerDataManager.GetInstance().GetActiveProfile().GetAssistantAssignmentStNumber(toAssign._data._ID);
            // Assistants whose saved station number is 0 or below stay unplaced.
            if (stNum <= 0)
            {
                continue;
            }

            // get the station id for this assitant
            StationType type = remainingSt[0];
            remainingSt.RemoveAt(0);

            // we need to turn on this station number by default
            Station st = StationManager.GetInstance().GetStation((int)type, 0);
            // Placement stops at the first free type whose station number 0 cannot be found.
            if (st == null)
            {
                break;
            }

            // Places the assistant on station number 0 of the type and shows its spriter through
            // ForceShowAssistantSpriter, because ShowAssistantSpriter returns early when no
            // assistant is held.
            toAssign._stationID = (int)type;
            toAssign._stationNumber = 0;
            toAssign.SnapOnStation(st);
            toAssign.PlayAnimation("idle");
            toAssign.SetVisible(false);

            ForceShowAssistantSpriter(st, toAssign);
        }
    }

    // positions assistants already assigned or to any empty station that has no assistant assigned
    // ( has at least one empty station and an assistant without a station )
    public void PositionAssistantsIngame()
    {
        List<int> unassignedIds = new List<int>();
        for (int i = 0; i < _assistants.Count; ++i)
        {
            Assistant asst = _assistants[i];
            // An assigned assistant moves to the level's platform position for its station ID when
            // one is listed; otherwise it snaps onto the station itself.
            if (asst.IsAssistant() && asst._stationID > 0)
            {
                if (LevelWaypointData.GetInstance()._platformPositions.ContainsKey(asst._stationID))
                {
                    Vector2 pos = LevelWaypointData.GetInstance()._platformPositions[asst._stationID];
                    asst._moveEntity.SetPosition(pos.x, pos.y);
                }
                else
                {
                    Station st = StationManager.GetInstance().GetStation(asst._stationID, asst._stationNumber);
                    asst.SnapOnStation(st);
                }
                asst.ReloadSpriterAnimations();
                asst.ShowShadow();
            }
            else if (asst.IsAssistant())
            {
                // Assistants without a station are collected by data ID and removed from this
                // level below.
                unassignedIds.Add(asst._data._ID);
            }
        }

        // delete the unassigned assistants for this stage
        int maxTests = 5;
        for (; unassignedIds.Count > 0 && maxTests > 0; maxTests--)
        {
            int asstIdx = -1;
            int idToRemove = unassignedIds[0];
            for (int u = 0; u < _assistants.Count; ++u)
            {
                if (_assistants[u]._data._ID == idToRemove)
                {
                    asstIdx = u;
                    break;
                }
            }

            // remove and destroy this assistant
            Assistant unusedAsst = _assistants[asstIdx];
            _assistants.RemoveAt(asstIdx);
            GameObject.Destroy(unusedAsst._gameObject);
            unusedAsst = null;
            unassignedIds.RemoveAt(0);
        }
    }

    // save all the assistant to station assignments
    public void SaveAssistantAssignments()
    {
        for (int i = 0; i < _assistants.Count; ++i)
        {
            Assistant asst = _assistants[i];
            if (asst.IsAssistant())
            {
                // Saves only when the assistant's station ID and number resolve to a station;
                // otherwise the profile keeps what it already holds.
                Station station = StationManager.GetInstance().GetStation(asst._stationID, asst._stationNumber);

                // are we at a station
                if (station != null)
                {
                    PlayerDataManager.GetInstance().GetActiveProfile().SaveAssistantAssignment(asst._data._ID, asst._stationID);
                    PlayerDataManager.GetInstance().GetActiveProfile().SaveAssistantAssignmentStNumber(asst._data._ID, asst._stationNumber);
                }
            }
        }
    }

    // we need a sprite between stations due to the depth offset
    // we will only have one of each
    public void SetupAssistantSpriters()
    {
        // Builds one spriter per type from GetStationsForAssistants. That list must not repeat a
        // type, because Dictionary.Add throws on a duplicate key.
        List<StationType> allowedSt = StationManager.GetInstance().GetStationsForAssistants();
        _stationAssistants = new Dictionary<StationType, SpriterAnimatedSprite>();
        _stationAsstIDs = new Dictionary<StationType, int>();

        // prepare our shadow spriters
        for (int i = 0; i < allowedSt.Count; ++i)
        {
            AssistantPlatform platform = StationManager.GetInstance().GetPlatform((int)allowedSt[i]);

            int asstSpriteStation = (int)allowedSt[i];

            // The sprite name uses the type number clamped to 3..10, so type 2 gives "assistant3"
            // and type 12 gives "assistant10".
            asstSpriteStation = Mathf.Clamp(asstSpriteStation, 3, 10);

            SpriterAnimatedSprite spriter = new SpriterAnimatedSprite("assistant" + asstSpriteStation.ToString(), "assistant_images");
            spriter._gameObject.transform.parent = _gameObject.transform;
            platform.PositionAssistantSpriter(spriter);
            spriter.ForcePlay("idle");
            spriter.SetVisible(false);

            _stationAssistants.Add(allowedSt[i], spriter);
            // In _stationAsstIDs, -1 marks a spriter that shows no assistant.
            _stationAsstIDs.Add(allowedSt[i], -1);
        }

        // Each assigned assistant is hidden and drawn by its type's spriter instead. Station
        // number 0 is looked up, and its type must be a spriter key, or the dictionary indexer in
        // ForceShowAssistantSpriter throws.
        for (int i = 0; i < _assistants.Count; ++i)
        {
            Assistant a = _assistants[i];
            if (a.IsAssignedToStation())
            {
                a.SetVisible(false);
                Station st = StationManager.GetInstance().GetStation(a._stationID, 0);
                ForceShowAssistantSpriter(st, a);
                _stationAsstIDs[st._type] = a._data._ID;
            }
        }

        // held
        {
            GameObject go = new GameObject();
            go.name = "heldAsst";
            go.transform.parent = _gameObject.transform;
            _heldSprite = go.AddComponent<GMSprite>();
            _heldSprite.SetSpriteDetails("SpriteCollections/buttons", "butler_whole");
            _heldSprite.transform.position = new Vector3(2, 0, -GlobalVariables.UI_LAYER - 1);
            _heldSprite.SetVisible(false);
            _heldSprite.SetScale(0.6f);
        }
    }

    // shows the spriter for the station by station
    public void ForceShowAssistantSpriter(Station st, Assistant asst)
    {
        // Skips the null, held-assistant and ownership checks that ShowAssistantSpriter makes, and
        // acts only on an inactive spriter, so one already showing keeps its animation. Upgraded
        // assistants play "idle_u" and others play "idle"; _stationAsstIDs is left to the caller.
        SpriterAnimatedSprite ssprite = _stationAssistants[st._type];
        if (!ssprite._gameObject.active)
        {
            ssprite.SetVisible(true);
            if (asst.IsUpgraded())
            {
                ssprite.ForcePlay("idle_u");
            }
            else
            {
                ssprite.ForcePlay("idle");
            }
        }
    }

    // safe version of force calling in checks
    public void ShowAssistantSpriter(Station st)
    {
        if (st == null)
        {
            return;
        }

        // no assistant selected
        if (_heldAssistant == null)
        {
            return;
        }

        // no sprites for that station
        if (!_stationAssistants.ContainsKey(st._type))
        {
            return;
        }

        // check if we have another assistant on the same-station (not ourselves that we are placing)
        Assistant st_asst = GetAssignedAssistant(st);
        // Refuses when a different assistant is assigned to the station, so the held assistant
        // never replaces the owner's image.
        if (st_asst != null && st_asst != _heldAssistant)
        {
            return;
        }
        SpriterAnimatedSprite ssprite = _stationAssistants[st._type];

        if (!ssprite._gameObject.active)
        {
            ssprite.SetVisible(true);
            if (_heldAssistant.IsUpgraded())
            {
                ssprite.ForcePlay("idle_u");
            }
            else
            {
                ssprite.ForcePlay("idle");
            }

            // Records the assigned assistant's ID when there is one; with none, the entry keeps
            // its old value.
            Assistant stasst = GetAssignedAssistant(st);
            if (stasst != null)
            {
                _stationAsstIDs[st._type] = stasst._data._ID;
            }
        }
    }

    public void HideAssistantSpriter(Station st)
    {
        if (st == null)
        {
            return;
        }

        // no sprites for that station
        if (!_stationAssistants.ContainsKey(st._type))
        {
            return;
        }

        // Hides the type's spriter and marks it as showing no assistant.
        SpriterAnimatedSprite ssprite = _stationAssistants[st._type];
        ssprite.SetVisible(false);
        _stationAsstIDs[st._type] = -1;
    }

    public void HideAssistantSpriter(Assistant asst)
    {
        if (asst == null)
        {
            return;
        }

        // no sprites for that station
        if (!_stationAssistants.ContainsKey((StationType)asst._stationID))
        {
            return;
        }

        SpriterAnimatedSprite ssprite = _stationAssistants[(StationType)asst._stationID];
        ssprite.SetVisible(false);
        asst.HideArrow();

        _stationAsstIDs[(StationType)asst._stationID] = -1;
    }

    public Assistant GetHitStationAssistant(float x, float y)
    {
        // go through all the spriters we have and see if we have an assigned assistant on that station
        foreach (StationType type in _stationAssistants.Keys)
        {
            Station st = StationManager.GetInstance().GetStation((int)type, 0);
            Assistant asst = GetAssignedAssistant(st);
            if (asst == null)
            {
                continue;
            }

            bool hit = asst.HitTest(x, y);
            if (hit)
            {
                return asst;
            }
        }
        return null;
    }

    // we need to play spriter animation for when we land
    public void PlayAssistantSpriterAnim(Station st, string animName)
    {
        // no sprites for that station
        if (!_stationAssistants.ContainsKey(st._type))
        {
            return;
        }

        SpriterAnimatedSprite ssprite = _stationAssistants[st._type];
        ssprite.ForcePlay(animName);
    }

    // returns true if the assistant with the given id has a station
    public bool DoesAssistantHaveStation(int id)
    {
        Assistant asst = GetAssistantById(id);
        if (asst != null && asst._stationID > 0)
        {
            return true;
        }
        return false;
    }

    public void ZombieDroppedOnStation(Station st)
    {
        for (int i = 0; i < _assistants.Count; ++i)
        {
            // Only the first assistant in list order with this station ID is notified.
            if (_assistants[i].IsAssistant() && _assistants[i]._stationID == st._ID)
            {
                _assistants[i].ZombiePlacedOnStation(st);
                break;
            }
        }
    }

    public void FinishedProcessing(int id)
    {
        for (int i = 0; i < _assistants.Count; ++i)
        {
            // Ends processing on the first assistant with this data ID; an unknown ID does
            // nothing.
            if (_assistants[i]._data._ID == id)
            {
                _assistants[i].EndProcess();
                break;
            }
        }
    }

    // check if we have an assistant at this station
    public bool HasAsssitantOnStation(Station st)
    {
        // Matches on the station's _dataGM._ID, while the other station lookups here use st._ID.
        // Any assistant above level 0 counts, and the last match in list order is the one checked
        // below.
        int stationID = st._dataGM._ID;
        bool hasAssistant = false;
        Assistant asstToRemove = null;
        for (int i = 0; i < _assistants.Count; ++i)
        {
            if (_assistants[i]._stationID == stationID && _assistants[i]._level > 0)
            {
                hasAssistant = true;
                asstToRemove = _assistants[i];
            }
        }

        // assistant failed to walk to station i guess somehow?
        if (hasAssistant && asstToRemove._targetStation == st && asstToRemove._state != AssistantStateType.PROCESSING)
        {
            asstToRemove.SetState(AssistantStateType.IDLE);
            hasAssistant = false;
            asstToRemove._targetStation = null;
        }

        return hasAssistant;
    }

    public bool HasUpgradedAsssitantOnStation(Station st)
    {
        bool hasAssistant = false;
        Assistant asstToRemove = null;
        for (int i = 0; i < _assistants.Count; ++i)
        {
            // Only level 2 counts, which already implies level above 0; the first match is taken
            // and gets the same walk-back reset as in HasAsssitantOnStation.
            if (_assistants[i]._stationID == st._ID && _assistants[i]._level > 0 && _assistants[i]._level == 2)
            {
                asstToRemove = _assistants[i];
                hasAssistant = true;
                break;
            }
        }

        // assistant failed to walk to station i guess somehow?
        if (hasAssistant && asstToRemove._targetStation == st && asstToRemove._state != AssistantStateType.PROCESSING)
        {
            asstToRemove.SetState(AssistantStateType.IDLE);
            hasAssistant = false;
            asstToRemove._targetStation = null;
        }

        return hasAssistant;
    }

    public bool HasAssistant(Station st)
    {
        for (int i = 0; i < _assistants.Count; ++i)
        {
            if (_assistants[i].IsAssistant() && _assistants[i]._stationID == st._ID)
            {
                return true;
            }
        }
        return false;
    }

    public Assistant GetAssignedAssistant(Station st)
    {
        // Returns the first assistant in list order that passes IsAssistant and has this station
        // ID. Placement checks compare the result with _heldAssistant to tell the held assistant
        // from another occupant.
        for (int i = 0; i < _assistants.Count; ++i)
        {
            if (_assistants[i].IsAssistant() && _assistants[i]._stationID == st._ID)
            {
                return _assistants[i];
            }
        }
        return null;
    }

    // inputhandler
    public bool MouseDown(float x, float y)
    {
        _heldAssistant = GetHitAssistant(x, y);
        // An assistant with station ID 0 is not picked up here, so a drag from the scene starts
        // only from an assistant on a station.
        if (_heldAssistant != null && _heldAssistant._stationID == 0)
        {
            _heldAssistant = null;
        }

        if (_heldAssistant != null)
        {
            HideAssistantSpriter(_heldAssistant);
            if (_heldSprite != null)
            {
                // Level above 1 switches the held image to the upgraded butler sprite.
                if (_heldAssistant._level > 1)
                {
                    _heldSprite.SwitchSprite("butler_whole_upgrade");
                }
                else 
                {
                    _heldSprite.SwitchSprite("butler_whole");
                }

                _heldSprite.SetPosition(x, y);
                // The collection window hides for the drag; MouseUp reopens it if the drop fails.
                _collectionWindow.Hide();
            }
        }
        else if (_upgradeButton != null)
        {
            // The upgrade button receives the press only when no assistant was grabbed.
            _upgradeButton.MouseDown(x, y);
        }

        // Always false, so a press never stops propagation to other handlers.
        return false;
    }

    public bool MouseUp(float x, float y)
    {
        bool stopProp = false;
        if (_heldAssistant != null)
        {
            // A failed drop reopens the collection window and stops propagation.
            bool success = ReleaseAssistantFromUI(_heldAssistant._data._ID, x, y);
            if (!success)
            {
                _collectionWindow.Show();
                stopProp = true;
            }
            StationManager.GetInstance().SetPlatformGlow(false);
        }

        if (_heldSprite != null)
        {
            _heldSprite.SetVisible(false);
        }

        // Drag state is cleared on every release, whatever the outcome.
        _heldAssistant = null;
        _hoveredStation = null;

        if (_upgradeButton != null)
        {
            // The button's MouseUp comes first in the ||, so it runs even when stopProp is already
            // true.
            stopProp = _upgradeButton.MouseUp(x, y) || stopProp;
        }

        return stopProp;
    }

    public void MouseMove(float x, float y)
    {
        if (_heldAssistant != null)
        {
            Station st = null;
            // Hit tests platforms 20 units below the pointer, the same offset
            // ReleaseAssistantFromUI uses, and takes station number 0 of the hit platform as the
            // candidate.
            AssistantPlatform platform = StationManager.GetInstance().GetHitPlatform(x,y-20);
            if (platform != null)
            {
                st = StationManager.GetInstance().GetStation(platform.ID, 0);
            }

            bool showZombie = false;
            // When the hover does not snap onto a station, the arrow is hidden and the held sprite
            // shows at the pointer offset by MOBILE_ZOMBIE_OFFSET.
            bool success = HoverSnapOnStation(st);
            if (!success)
            {
                _heldAssistant.HideArrow();
                showZombie = true;
            }

            _heldSprite.SetVisible(showZombie);
            _heldSprite.SetPosition(GlobalVariables.MOBILE_ZOMBIE_OFFSET.x + x, GlobalVariables.MOBILE_ZOMBIE_OFFSET.y + y);
        }
        
        if (_upgradeButton != null)
        {
            // The mirror button copies the main button's hover state.
            bool hover = _upgradeButton.MouseMove(x, y);
            if (_upgradeButton2 != null)
            {
                if (hover)
                {
                    _upgradeButton2.SetState(ButtonState.HOVER);
                }
                else
                {
                    _upgradeButton2.SetState(ButtonState.NORMAL);
                }
            }
        }
    }
    // keyboard
    public bool ClickedButton(KeyCode keycode)
    {
        // Keyboard input is not handled; false leaves the key to other handlers.
        return false;
    }

    // for level
    public bool IngameMouseDown(float x, float y)
    {
        // The held assistant is refreshed on every press. The body part is tested first, and a
        // body-part hit makes the result true whether or not an assistant was hit.
        _heldAssistant = GetHitAssistant(x, y);
        return MouseDownBodyPart(x, y) || (_heldAssistant != null);
    }

    public void IngameMouseMove(float x, float y)
    {
        if (_bodyPartButton != null)
        {
            _bodyPartButton.MouseMove(x, y);
        }
    }

    // returns true if we captured a zombie (can be inaccurate when property hitboxes overlap assistant ones)
    public Assistant IngameMouseUp(float x, float y)
    {
        // A hit returns the assistant and leaves _heldAssistant as it was; a miss clears it and
        // returns null.
        Assistant asst = GetHitAssistant(x, y);
        if (asst != null)
        {
            return asst;
        }
        _heldAssistant = null;
        return null;
    }

    public void SetHeldAssistant(int id)
    {
        _heldAssistant = GetAssistantById(id);

        // At node 2 of the available tutorial, the pointer moves to the platform from
        // GetPlatform(5) with fixed offsets.
        if (_butlerAvailableTutorial && TutorialManager.GetInstance()._nodeIndex == 2)
        {
            AssistantPlatform platform = StationManager.GetInstance().GetPlatform(5);
            TutorialManager.GetInstance().SetTargetWithOffset(platform.gameObject, new Vector2(-0.12f, 0.17f), new Vector2(-0.05f, 0.1f));
        }
    }

    /// <summary>
    /// / UPGRADE things
    /// </summary>
    public void ClickedUpgrade()
    {
        // Opens the window only when it is not active or is leaving, so clicks while it is shown
        // do nothing; station upgrade windows are hidden at the same time.
        if (_collectionWindow._state == WindowState.NOT_ACTIVE || _collectionWindow._state == WindowState.LEAVING)
        {
            _collectionWindow.Show();
            StationManager.GetInstance().HideUpgradeWindows();

            // The button tutorial takes precedence over the available tutorial. Its flag is
            // cleared here, while the available flag stays set until ReleaseOnStation or
            // SkipButlerCompleteTutorial.
            if (_butlerButtonTutorial)
            {
                int ButlerButtonTutorialID = 25;
                if (TutorialManager.GetInstance().GetCurrentTutorialID() == ButlerButtonTutorialID)
                {
                    TutorialManager.GetInstance().IncrementNode();
                    TutorialManager.GetInstance().SetTarget(null);
                    _butlerButtonTutorial = false;
                }
            }
            else if (_butlerAvailableTutorial)
            {
                int CompleteButlerID = 26;
                if (TutorialManager.GetInstance().GetCurrentTutorialID() == CompleteButlerID)
                {
                    TutorialManager.GetInstance().IncrementNode();
                    // The next tutorial step points at the window's assistant group.
                    GameObject asst = _collectionWindow.GetAssistantGroup();
                    TutorialManager.GetInstance().SetTarget(asst);
                }
            }

            if (_upgradeButton2 != null)
            {
                _upgradeButton2.SetVisible(false);
            }
        }
    }

    // does the player have an assistant available for upgrade
    public bool HasAssistantForUpgrade()
    {
        // test if all of our assistants are upgraded
        for (int i = 0; i < _assistants.Count; ++i)
        {
            // True as soon as any assistant is above level 0; an empty list gives false.
            if (_assistants[i]._level > 0)
            {
                return true;
            }
        }

        return false;
    }

    // any non assistant body part is available for butler button in bakery
    public Assistant GetAnAvailableAssistant()
    {
        // test if all of our assistants are upgraded
        for (int i = 0; i < _assistants.Count; ++i)
        {
            // Returns the first assistant in list order above level 0, or null.
            if (_assistants[i]._level > 0)
            {
                return _assistants[i];
            }
        }

        return null;
    }

    public Assistant GetAssistantById(int id)
    {
        // Linear search by data ID; null when no assistant matches.
        for (int i = 0; i < _assistants.Count; ++i)
        {
            if (_assistants[i]._data._ID == id)
            {
                return _assistants[i];
            }
        }
        return null;
    }

    public void UpdateUpgrade()
    {
        // spriters
        for (int i = 0; i < _assistants.Count; ++i)
        {
            _assistants[i].UpgradeUpdate();
        }

        // update all spriters on stations
        if (_stationAssistants != null)
        {
            // The station spriters are advanced by hand each call, so they animate only while this
            // method runs.
            foreach (StationType st in _stationAssistants.Keys)
            {
                SpriterAnimatedSprite ssprite = _stationAssistants[st];
                ssprite.Update();
            }
        }

        // button spriter
        if (_upgradeButtonSpriter != null)
        {
            // When the timer runs out, the shine plays and the next one is scheduled 4 to 7
            // seconds ahead (4 + Random.value * 3). The first shine comes after the initial 5
            // seconds.
            _upgradeSpriterTimer -= Time.deltaTime;
            _upgradeButtonSpriter.Update();

            if (_upgradeSpriterTimer <= 0)
            {
                _upgradeSpriterTimer = 4 + UnityEngine.Random.value * 3;
                _upgradeButtonSpriter.ForcePlay("butler_shine", false);
            }
        }
    }

    public void PositionOnVacant(Assistant asst)
    {
        // find a vacant spot for this assistant
        for (int i = 0; i < _asstPoints.Count; ++i)
        {
            // if this returns true, then its the first empty available point we found
            if (_asstPoints[i].SetAssistant(asst))
            {
                break;
            }
        }
    }

    // hovering handled differently so user can always see what arrow is where
    public bool HoverSnapOnStation(Station st)
    {
        Station prev = _hoveredStation;

        // test if this station already has another assistant on it
        bool hasAnother = false;
        if (prev != null)
        {
            Assistant other = GetAssignedAssistant(prev);
            hasAnother = (other != null && other != _heldAssistant);
        }

        // Hovering the same station again reports a snap only if the station is usable, is not a
        // stretcher or casket, and no other assistant holds it; spriters are not touched.
        if (_hoveredStation == st)
        {
            if (_hoveredStation != null)
            {
                // these dont have an assistant moving to it (walking or upgrading)
                if (_hoveredStation.IsUsable() && _hoveredStation._type != StationType.STRETCHER && _hoveredStation._type != StationType.CASKET)
                {
                    return !hasAnother;
                }
            }
            return false;
        }

        _hoveredStation = st;

        if (_hoveredStation == null)
        {
            // the station was occupied so it is already showing, just defocused
            if (prev != null && !hasAnother)
            {
                HideAssistantSpriter(prev);
            }
            return false;
        }
        else
        {
            // the station we are hovering over is occupied!
            if (!_hoveredStation.IsUsable() || !_hoveredStation.AssistantAllowed() || hasAnother)
            {
                return false;
            }
        }

        // On a new valid station, the previous spriter is hidden, the new one shown and the held
        // assistant snapped on, all before the drop commits.
        HideAssistantSpriter(prev); // the station we are currently hovering over
        ShowAssistantSpriter(st);

        _heldAssistant.SnapOnStation(_hoveredStation);
        return true;
    }

    public bool ReleaseOnStation()
    {
        if (_hoveredStation == null)
        {
            return false;
        }

        // An assistant other than the held one assigned to the hovered station blocks the drop.
        Assistant hoveredSt = GetAssignedAssistant(_hoveredStation);
        if (hoveredSt != null && hoveredSt != _heldAssistant)
        {
            return false;
        }

        if (!_hoveredStation.IsUsable() || !_hoveredStation.AssistantAllowed())
        {
            // this station is occupied
            return false;
        }

        _heldAssistant.SnapOnStation(_hoveredStation);
        // Sets the assignment on the assistant and saves it to the profile at once, with both
        // station ID and station number.
        _heldAssistant._stationID = _hoveredStation._ID;
        _heldAssistant._stationNumber = _hoveredStation._stationNumber;

        // save our choice
        PlayerDataManager.GetInstance().GetActiveProfile().SaveAssistantAssignment(_heldAssistant._data._ID, _heldAssistant._stationID);
        PlayerDataManager.GetInstance().GetActiveProfile().SaveAssistantAssignmentStNumber(_heldAssistant._data._ID, _hoveredStation._stationNumber);

        // A drop ends the available tutorial flag and lets TutorialManager update its
        // assistant-upgrade step.
        if (_butlerAvailableTutorial)
        {
            _butlerAvailableTutorial = false;
            TutorialManager.GetInstance().UpdateAssistantUpgradeTutorial();
        }

        return true;
    }

    public bool ReleaseAssistantFromUI(int asstID, float x, float y)
    {
        // The held assistant is looked up again from the ID passed in, so this also works for
        // drags that began in the collection window.
        _heldAssistant = GetAssistantById(asstID);
        if (_heldAssistant == null)
        {
            Debug.Log("cannot find assistant for " + asstID);
            return false;
        }

        Station prev = _hoveredStation;
        // Stations are hit tested at the pointer first; the platform test 20 units lower is only a
        // fallback.
        _hoveredStation = StationManager.GetInstance().GetHitStation(x, y);
        if (_hoveredStation == null)
        {
            AssistantPlatform platform = StationManager.GetInstance().GetHitPlatform(x, y - 20);
            if (platform != null)
            {
                _hoveredStation = StationManager.GetInstance().GetStation(platform.ID, 0);
            }
        }

        // A spriter shown for an earlier hovered station is hidden when the drop lands elsewhere.
        if (prev != null  && prev != _hoveredStation)
        {
            HideAssistantSpriter(prev);
        }
        
        bool success = true; // assume released on a station
        // On success the spriter is shown and the arrow added; this relies on _heldAssistant still
        // being set, since ShowAssistantSpriter returns early without it.
        if (ReleaseOnStation())
        {
            _heldAssistant.SnapOnStation(_hoveredStation);
            success = true;
            ShowAssistantSpriter(_hoveredStation);
            _heldAssistant.ShowArrow();
        }
        else
        {
            // With no earlier hover, the assistant's own station number 0 is treated as the
            // previous station to clean up.
            if (prev == null)
            {
                prev = StationManager.GetInstance().GetStation(_heldAssistant._stationID, 0); ;
            }

            // we are dropping the assistant, lets undo our changes and reshow the prev hovered
            bool hasAnother = false;
            if (_hoveredStation != null)
            {
                Assistant other = GetAssignedAssistant(_hoveredStation);
                hasAnother = (other != null && other != _heldAssistant);
            }

            // The previous spriter is hidden only when the drop target has no other assistant
            // assigned.
            if (!hasAnother)
            {
                HideAssistantSpriter(prev);
            }

            // A failed drop clears the assignment to station ID 0 and number -1, so MouseDown will
            // not pick this assistant up from the scene until it is placed again.
            _heldAssistant._stationID = 0;
            _heldAssistant._stationNumber = -1;

            _heldAssistant.SetVisible(false);
            success = false;
        }
        // The hitbox is refreshed after either outcome, then the drag state is cleared.
        _heldAssistant.UpdateHitbox();

        _heldAssistant = null;
        _hoveredStation = null;

        return success;
    }

    public Assistant GetHitAssistant(float x, float y)
    {
        // check for clicking someone we already own
        for (int i = 0; i < _assistants.Count; ++i)
        {
            // The first assistant in list order whose hitbox contains the point wins, so overlaps
            // go to the earlier entry.
            bool hit = _assistants[i].HitTest(x, y);
            if (hit)
            {
                return _assistants[i];
            }
        }

        return null;
    }

    // update callbacks
    public void Update()
    {
        // Reads deltaTime once so every assistant advances by the same step this frame.
        float dt = Time.deltaTime;
        for (int i = 0; i < _assistants.Count; ++i)
        {
            _assistants[i].Update(dt);
        }
    }

    // when the bakery is closed, all the assistants we purchased need to be updated in the save data
    public void SaveCapturedAssistants()
    {
        for (int i = 0; i < _assistants.Count; ++i)
        {
            // Only assistants flagged _taken are saved, each with the value 1.
            if (_assistants[i]._taken)
            {
                PlayerDataManager.GetInstance().GetActiveProfile().SaveAssistant(_assistants[i]._data._ID, 1);
            }
        }
    }

    public void PrintStates()
    {
        for (int i = 0; i < _assistants.Count; ++i)
        {
            // Logs each assistant's ID, the localized text for key "ASSISTANT" plus ID, and its
            // state.
            string printout = _assistants[i]._data._ID + " " + Language.Get("ASSISTANT" + _assistants[i]._data._ID) + "   -  " + _assistants[i]._state.ToString();
            Debug.Log(printout);
        }
    }

    public void StationNeedsCleaning(Station st)
    {
        Assistant asst = GetAssignedAssistant(st);

        // assistant not assigned
        if (asst == null)
        {
            return;
        }

        // upgraded assistants can auto clean
        if (asst._level == 2)
        {
            asst.AddStationToClean(st);
        }
    }

    // finds the closest not in-use index
    public int GetAvailableStationWaypointIdx(Station st)
    {
        // Finds the first assistant targeting this station with a waypoint set and returns the
        // first station waypoint that differs from it. Example: waypoints [7, 9] with an assistant
        // on 7 give 9, and [7] with an assistant on 7 falls through to 7.
        List<int> wpIDs = st.GetWaypoints();
        for (int i = 0; i < _assistants.Count; ++i)
        {
            Assistant asst = _assistants[i];
            if (asst._targetStIndex == st._index && asst._targetStWaypt != -1)
            {
                // force the station to use its waypoint
                for (int w = 0; w < wpIDs.Count; ++w)
                {
                    // we are trying not to use what an assistant could be using
                    if (wpIDs[w] != asst._targetStWaypt)
                    {
                        return wpIDs[w];
                    }
                }
                break;
            }
        }

        // A station with no waypoints gives -1; with no assistant targeting it, the first waypoint
        // is returned.
        if (wpIDs.Count <= 0)
        {
            return -1;
        }

        return wpIDs[0];
    }

    // move away from a point
    public void MoveAwayFromPoint(int wpID)
    {
        for (int i = 0; i < _assistants.Count; ++i)
        {
            Assistant asst = _assistants[i];
            // Only the first assistant in list order that targets this waypoint for a station is
            // considered; a processing assistant stops the search.
            if (asst._targetStWaypt == wpID && asst._targetStIndex != -1)
            {
                // move to a different waypoint for the same station
                if (asst._state == AssistantStateType.PROCESSING)
                {
                    // they should be leaving now
                    return;
                }

                Station st = StationManager.GetInstance().GetStationByIndex(asst._targetStIndex);
                if (st == null)
                {
                    return;
                }

                List<int> wpIDs = st.GetWaypoints();
                // Re-paths to the first other waypoint of the same station and switches to
                // WALKING; a station with one waypoint leaves the assistant unchanged.
                for (int w = 0; w < wpIDs.Count; ++w)
                {
                    if (wpIDs[w] != asst._targetStWaypt)
                    {
                        asst._targetStWaypt = wpIDs[w];
                        asst._moveEntity.SetPath(asst._targetStWaypt);
                        asst.SetState(AssistantStateType.WALKING);
                        break;
                    }
                }
                break;
            }
        }
    }

    // body part has priority over assistant hitbox
    public bool MouseDownBodyPart(float x, float y)
    {
        // The button must exist, be visible and accept the press; && stops at the first failed
        // test, so a hidden button never receives MouseDown.
        if (_bodyPartButton != null && _bodyPartButton.IsVisible() && _bodyPartButton.MouseDown(x, y))
        {
            // Records the part as the last collected and saves it with count 1, so SetupBodyPart
            // will not offer it again.
            ProfileData p = PlayerDataManager.GetInstance().GetActiveProfile();
            p._lastAssistantID = _bodypartAsstID;
            p._lastAssistantPart = (int)_bodyPart;
            p.SaveAssistantBodyPart(_bodypartAsstID, (int)_bodyPart, 1);

            Vector3 pos = _bodyPartButton.GetGameObject().transform.position;
            // The particles burst at the button, moved 0.3 lower in z.
            pos.z -= 0.3f;
            _particles._gameObject.transform.position = pos;
            _particles.Play();

            if (_butlerPartTutorial)
            {
                // Advances the part tutorial only when it is the current one, but clears the flag
                // in either case.
                if (TutorialManager.GetInstance()._currentTutorial != null && TutorialManager.GetInstance()._currentTutorial._ID == 24)
                {
                    TutorialManager.GetInstance().HideArrow();
                    TutorialManager.GetInstance().IncrementNode();
                }
                _butlerPartTutorial = false;
            }

            // The button is hidden at once only when the assistant update notification did not
            // show.
            bool instantDisable = !NotificationManager.GetInstance().ShowAssistantUpdateNotification();

            // update notification icon
            Notification notif = NotificationManager.GetInstance().GetNotification(NotificationType.ASSISTANT_PART);
            if (notif != null)
            {
                // Switches the part notification's icon child, inside its own collection, to the
                // sprite named "part_" plus the part number.
                Transform child = notif.gameObject.transform.FindChild("icon");
                if (child != null)
                {
                    GMSprite clone = child.gameObject.GetComponent<GMSprite>();
                    if (clone != null)
                    {
                        int asstSprID = clone.GetSpriteIdByName("part_" + (int)_bodyPart);
                        clone.SwitchCollectionAndSprite(clone.Collection, asstSprID);
                    }
                }

                if (!instantDisable)
                {
                    // The button flies to the notification at speed 200 * distance / 0.3, so a
                    // distance of 1.5 gives 1000. The start z is set to the notification's z so
                    // that only x and y change.
                    MoveableEntity me = _bodyPartButton.GetGameObject().AddComponent<MoveableEntity>();

                    // destination need to adjust
                    Vector3 dest = notif.gameObject.transform.position;

                    // start position needs to be adjusted for ligher cloning
                    Vector3 start = _bodyPartButton.GetGameObject().transform.position;
                    start.z = dest.z;

                    float totalDist = Vector3.Distance(start, dest);
                    float totalTime = 0.3f;

                    _bodyPartButton.GetGameObject().transform.position = start;

                    me._position = ScreenUtils.WorldToScreen(start);
                    me._speed = 200 * (totalDist / totalTime);
                    me._withLayerAdjust = false;
                    me.GoStraightToPoint(dest);

                    instantDisable = false;
                }
            }

            // Without a part notification, the button stays visible when the update notification
            // did show.
            if (instantDisable)
            {
                SetBodyPartVisible(false);
            }

            return true;
        }
        return false;
    }

    // body part
    public void SetBodyPartVisible(bool visible)
    {
        if (_bodyPartButton != null)
        {
            _bodyPartButton.SetVisible(visible);
        }
    }

    /// <summary>
    /// Assistants built from the complete entries; list order decides every first-match search
    /// above.
    /// </summary>
    public List<Assistant> _assistants;
    /// <summary>
    /// The assistant being dragged, set by MouseDown, SetHeldAssistant, IngameMouseDown or
    /// ReleaseAssistantFromUI and cleared on release.
    /// </summary>
    public Assistant _heldAssistant;
    /// <summary>
    /// The station the held assistant is previewed on; HoverSnapOnStation and
    /// ReleaseAssistantFromUI read it as the previous station.
    /// </summary>
    public Station _hoveredStation;

    public bool _butlerPartTutorial; // just hit the thing
    public bool _butlerButtonTutorial; // talk about button
    public bool _butlerAvailableTutorial; // press upgrade button

    List<AssistantPoints> _asstPoints; // for when the player purchases someone for the first time

    // shared upgrade button
    Button _upgradeButton;
    Button _upgradeButton2; // mirrors the upgrade button but repositions over stations
    SpriterAnimatedSprite _upgradeButtonSpriter;
    AssistantCollectionWindow _collectionWindow;
    /// <summary>
    /// Seconds until the next shine on the upgrade button spriter; the first shine waits this
    /// starting value.
    /// </summary>
    float _upgradeSpriterTimer = 5;
    /// <summary>
    /// Root parent for the manager's buttons, particles and spriters; LoadAssistants creates it and
    /// Reset destroys it.
    /// </summary>
    GameObject _gameObject;

    // body part you can click in level
    Button _bodyPartButton;
    /// <summary>
    /// Assistant ID chosen by SetupBodyPart; below 1 means no part is on offer.
    /// </summary>
    public int _bodypartAsstID;
    public AssistantPart _bodyPart;
    /// <summary>
    /// Cached from the profile in Reset.
    /// </summary>
    bool _hasSavedBodyParts;
    public GMParticles _particles; // shared by body part and upgrade saved

    // for assistant SPRITERS individually per station (for the upgrade window so it will only display once per)
    Dictionary<StationType, SpriterAnimatedSprite> _stationAssistants;
    /// <summary>
    /// For each station type, the assistant ID its spriter shows, or -1 when none.
    /// </summary>
    Dictionary<StationType, int> _stationAsstIDs;

    // for the held sprite
    public GMSprite _heldSprite;

}
