/*
 * A debug scene that opens each game window from buttons in a test prefab, lets a tester page
 * through its content with Previous and Next, and shows two labels describing the current page.
 * Awake registers this object as the input handler of the main-game layer, instantiates the button
 * prefab, wires its named child buttons to click handlers and registers the windows with the UI
 * manager. A click handler picks a window type and sets counter bounds. Next and Previous pass a
 * stepped value to SetCurrentCounter, which applies that window's stepping rule, pushes the
 * counters into the window through UpdateCounterForUI and then refreshes the labels. OnDisable
 * undoes the setup from Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class TestUI : MonoBehaviour, InputHandler
{
    InputManager _inputManager;
    UIManager _uiManager;
    GameObject _parent;
    /// <summary>
    /// Buttons found on the prefab. Pointer events are forwarded to them in list order, and for
    /// press and release the first button that reports a hit ends the loop.
    /// </summary>
    List< Button > _buttonList;

    GMText _text_currentUI;
    GMText _text_currentDetails;

    /// <summary>
    /// Selected window type. It decides how the counters step, which window gets them and which
    /// detail text is built. It stays NULL_UI until a button picks a window.
    /// </summary>
    UI_Type _currentUI;
    bool _uiShown;

    /// <summary>
    /// Main page index. Depending on the window it is a summary level number, a tutorial ID, a
    /// zombie ID or VIP list position, an upgrade station, or a 1-based cutscene number.
    /// </summary>
    int _uiCounter;
    /// <summary>
    /// Clamp bounds for the generic branch of SetCurrentCounter. The tutorial stepping also uses
    /// _uiMax as its forward limit.
    /// </summary>
    int _uiMin, _uiMax;

    /// <summary>
    /// Position inside the current page: a tutorial node, an upgrade level or a cutscene node. It
    /// starts at 1 and SetCounters resets it to 1.
    /// </summary>
    int _nodeCounter = 1;

    /// <summary>
    /// Side-quest IDs listed in VIP mode. They are indexed by _uiCounter, and an index outside the
    /// list falls back to the first entry.
    /// </summary>
    List< int > _sidequstProtectIDs;
    /// <summary>
    /// Switches the NEW_ZOMBIE window between zombie entries and VIP side-quest entries.
    /// </summary>
    bool _showVIPs;


	void Awake()
    {
        LevelManager.GetInstance()._currentScene = SceneType.TEST_UI;
        AppManager.GetInstance().PrepareCameraForScene();

        _inputManager = InputManager.GetInstance();
        // Clearing the layers first leaves this object as the only pushed input layer.
        _inputManager.ClearLayer();
        _inputManager.PushLayer(eInputLayers.MAINGAME, this, LayerControl.PROCESS_THIS_LAYER_IF_HIT);

        _uiManager = UIManager.GetInstance();
        // Debug mode stays on for the scene's lifetime and is switched off in OnDisable.
        _uiManager.DebugMode = true;

        _currentUI = UI_Type.NULL_UI;
        _uiShown = false;

        // Both CreateText and AddButton look up children of this instance by name, so it must
        // exist before they run.
        _parent = Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/TestPrefabs/TestUIButtons")) as GameObject;

        _sidequstProtectIDs = new List<int>();
        _sidequstProtectIDs.Add(10);
        _sidequstProtectIDs.Add(11);
        _sidequstProtectIDs.Add(12);
        _sidequstProtectIDs.Add(13);
        _sidequstProtectIDs.Add(14);
        _sidequstProtectIDs.Add(15);
        _showVIPs = false;

        // Order matters here. The labels and buttons need _parent, and the click handlers later
        // fetch the windows registered by CreateUI.
        CreateText();
        CreateButtons();
        CreateUI();
        ResetCounters();
    }

    /// <summary>
    /// Caches the two label components. If the prefab failed to load this returns quietly; a
    /// missing child is only logged and its field stays unset, yet UpdateText writes to both
    /// labels.
    /// </summary>
    void CreateText()
    {
        if(_parent == null)
        {
            return;
        }

        Transform t1 = _parent.transform.FindChild("currentUI");
        Transform t2 = _parent.transform.FindChild("currentDetails");

        if( t1 != null)
        {
            _text_currentUI = t1.gameObject.GetComponent<GMText>();
        }else
        {
            Debug.LogError("Cannot find currentUI on " +_parent.name);
        }

        if( t2 != null)
        {
            _text_currentDetails = t2.gameObject.GetComponent<GMText>();
        }else
        {
            Debug.LogError("Cannot find currentDetails on " +_parent.name);
        }
    }

    /// <summary>
    /// Registers one instance of each window with the UI manager. The handlers later fetch them
    /// with GetWindow and cast to the concrete class, so each registered window must match the
    /// UI_Type it is looked up by.
    /// </summary>
    void CreateUI()
    {
        Window pauseWindow = new PauseWindow(false);
        _uiManager.AddWindow(pauseWindow);

        Window optionsWindow = new OptionsWindow();
        _uiManager.AddWindow(optionsWindow);

        Window confirmWindow = new ConfirmationWindow();
        _uiManager.AddWindow(confirmWindow);

        Window funerariaSummary = new FunerariaSummary();
        _uiManager.AddWindow( funerariaSummary );

        Window graveSummary = new GraveSummary();
        _uiManager.AddWindow(graveSummary);

        Window tutorialWindow = new TutorialWindow();
        _uiManager.AddWindow(tutorialWindow);

        Window graveTutorialWindow = new GraveTutorialWindow();
        _uiManager.AddWindow(graveTutorialWindow);

        Window newzombieWindow = new NewZombieWindow();
        _uiManager.AddWindow(newzombieWindow);

        Window upgradeConfirmed = new UpgradeConfirmWindow();
        // UIManager.GetInstance() is the same accessor whose result was cached in _uiManager in
        // Awake.
        UIManager.GetInstance().AddWindow(upgradeConfirmed);

        Window upgradeHover = new UpgradeHoverWindow();
        UIManager.GetInstance().AddWindow(upgradeHover);

        Window cutsceneTest = new CutsceneTestWindow();
        UIManager.GetInstance().AddWindow(cutsceneTest);

    }

    /// <summary>
    /// Each name must match a direct child of the prefab. Missing ones are logged and skipped, so
    /// the list can hold fewer buttons than are named here.
    /// </summary>
    void CreateButtons()
    {
        _buttonList = new List<Button>();
        AddButton( "Back" , ClickedBack);
        AddButton( "PauseMenu" , ClickedPause);
        AddButton( "OptionsMenu" , ClickedOptions);

        AddButton( "ConfirmExit" , ClickedConfirmExit);
        AddButton( "ConfirmMap" , ClickedConfirmMap);
        AddButton( "ConfirmReplay" , ClickedConfirmReplay);
        AddButton( "ConfirmDelete" , ClickedConfirmDelete);

        AddButton( "InteriorSummary" , ClickedLevelRecap);
        AddButton( "ExteriorSummary" , ClickedGraveRecap);

        AddButton( "Tutorials" , ClickedTutorials);
        AddButton( "GraveTutorials" , ClickedGraveTutorials);

        AddButton( "NewZombies" , ClickedNewZombie);
        AddButton( "SideQuest" , ClickedSideQuest);

        AddButton( "Previous" , ClickedPrev);
        AddButton( "Next" , ClickedNext);

        AddButton("CutsceneTexts", ClickedCutscene);

        AddButton("UpgradeConfirm" , ClickedUpgradeConfirm );
        AddButton("UpgradeHover" , ClickedUpgradeHover );
    }

    /// <summary>
    /// Finds a named child button, keeps the label text authored on its tk2dTextMesh across
    /// InitializeFromPrefab, assigns the press delegate and adds the button to the list that
    /// receives input.
    /// </summary>
    void AddButton( string name , Button.ButtonPressEvent buttonDelegate)
    {
        Transform button = _parent.transform.FindChild( name );
        if( button != null)
        {
            Button testuiButton = button.gameObject.GetComponent< Button>();
            // The label is read before initialization and written back after it, so the button
            // keeps showing the prefab's text.
            string text = testuiButton.gameObject.transform.GetComponentInChildren< tk2dTextMesh>().text;
            testuiButton.InitializeFromPrefab( );
			testuiButton.SetText( text );

            testuiButton._buttonPressedEvent = buttonDelegate;

            _buttonList.Add( testuiButton );
        }else
        {
            Debug.Log("cannot find Button " + name );
        }
    }

    public void ClickedBack()
    {
        LevelManager.GetInstance().GoToMainMenu();
    }

    public void ClickedPause()
    {
        SetCurrentUI(UI_Type.PAUSE_MENU);
    }

    public void ClickedOptions()
    {
        SetCurrentUI(UI_Type.OPTIONS_MENU);
    }

    /// <summary>
    /// The single shared ConfirmationWindow is configured here and then shown. Its type and texts
    /// are written even when SetCurrentUI then declines to switch because another window is open.
    /// </summary>
    public void ClickedConfirmExit()
    {
        ConfirmationWindow window = (ConfirmationWindow) UIManager.GetInstance().GetWindow( UI_Type.CONFIRMATION );
        window._confirmType = ConfirmType.PAUSE_MAINMENU;
        window.SetTexts( "CONFIRM_EXIT", "GAMELEAVE_PROMPT");
        SetCurrentUI(UI_Type.CONFIRMATION);
    }

    /// <summary>
    /// Uses the same confirm type and texts as ClickedConfirmExit.
    /// </summary>
    public void ClickedConfirmMap()
    {
        ConfirmationWindow window = (ConfirmationWindow) UIManager.GetInstance().GetWindow( UI_Type.CONFIRMATION );
        window._confirmType = ConfirmType.PAUSE_MAINMENU;
        window.SetTexts( "CONFIRM_EXIT", "GAMELEAVE_PROMPT");
        SetCurrentUI(UI_Type.CONFIRMATION);
    }

    public void ClickedConfirmReplay()
    {
        ConfirmationWindow window = (ConfirmationWindow) UIManager.GetInstance().GetWindow( UI_Type.CONFIRMATION );
        window._confirmType = ConfirmType.PAUSE_MAINMENU;
        window.SetTexts( "CONFIRM_RETRY", "RETRY_PROMPT");
        SetCurrentUI(UI_Type.CONFIRMATION);
    }

    /// <summary>
    /// The only confirmation variant that uses DELETE_PROFILE instead of PAUSE_MAINMENU.
    /// </summary>
    public void ClickedConfirmDelete()
    {
        ConfirmationWindow window = (ConfirmationWindow) UIManager.GetInstance().GetWindow( UI_Type.CONFIRMATION );
        window._confirmType = ConfirmType.DELETE_PROFILE;
        window.SetTexts( "CONFIRM_DELETE", "DELETE_PROMPT");
        SetCurrentUI(UI_Type.CONFIRMATION);
    }

    /// <summary>
    /// _currentUI is set before SetCounters so that SetCurrentCounter takes the generic clamping
    /// branch and UpdateCounterForUI initializes the funeraria summary. The range is 1 to 60.
    /// </summary>
    public void ClickedLevelRecap()
    {
        if(!AllowUIChange())
        {
            return;
        }

        _currentUI = UI_Type.FUNERARIA_SUMMARY ;
        SetCounters(1 , 1 , 60 );
        SetCurrentUI(UI_Type.FUNERARIA_SUMMARY);
    }

    public void ClickedGraveRecap()
    {
        if(!AllowUIChange())
        {
            return;
        }

        // Grave summaries step by six in ClickedNext and ClickedPrev, so the pages run 6, 12, ...
        // 60.
        _currentUI = UI_Type.GRAVE_SUMMARY;
        SetCounters(6, 6 , 60);
        SetCurrentUI(UI_Type.GRAVE_SUMMARY );
    }

    public void ClickedTutorials()
    {
        if(!AllowUIChange() )
        {
            return;
        }

        // _uiCounter is set to 1 before SetCounters because SetTutorialCounters looks up the
        // tutorial data for the current _uiCounter. The first argument of 1 becomes the node, and
        // 38 limits the forward walk.
        _currentUI = UI_Type.TUTORIAL_WINDOW;
        _uiCounter = 1;
        SetCounters(_uiCounter , _uiCounter , 38 );

        TutorialWindow window = (TutorialWindow) _uiManager.GetWindow( UI_Type.TUTORIAL_WINDOW );
        // The window is shown directly instead of through SetCurrentUI.
        window.Show();

        UIManager.GetInstance().ShowBlackFade();
        UpdateText();

    }

    public void ClickedGraveTutorials()
    {
        if(!AllowUIChange() )
        {
            return;
        }

        _currentUI = UI_Type.GRAVETUTORIAL_WINDOW;
        // The grave walk starts at tutorial 14. In SetCounters(1, 14, 37) the 1 is the starting
        // node, 14 the lower bound and 37 the forward limit.
        _uiCounter = 14;
        SetCounters(1 , 14 , 37 );

        GraveTutorialWindow window = (GraveTutorialWindow) _uiManager.GetWindow( UI_Type.GRAVETUTORIAL_WINDOW );
        window.Show();

        UIManager.GetInstance().ShowBlackFade();
        UpdateText();

    }

    public void ClickedNewZombie()
    {
        if(!AllowUIChange())
        {
            return;
        }
        // Zombie mode: the counter is the zombie ID, from 1 to 10.
        _showVIPs = false;
        _currentUI = UI_Type.NEW_ZOMBIE;
        SetCounters(1 , 1 , 10);
        SetCurrentUI(UI_Type.NEW_ZOMBIE );
        UIManager.GetInstance().ShowBlackFade();
    }

    public void ClickedSideQuest()
    {
        if(!AllowUIChange())
        {
            return;
        }

        // VIP mode: the counter from 1 to 6 indexes _sidequstProtectIDs. For example, 1 gives ID
        // 11 and 5 gives ID 15, while 6 is outside the six-entry list and falls back to ID 10.
        _showVIPs = true;
        _currentUI = UI_Type.NEW_ZOMBIE;
        SetCounters(1 , 1 , 6);
        SetCurrentUI(UI_Type.NEW_ZOMBIE );
        _uiManager.ShowBlackFade();
    }

    /// <summary>
    /// Moves one step forward. For the grave summary the page moves by six. For tutorial, upgrade
    /// and cutscene windows the node is stepped, and their setters roll over to the next page past
    /// the last node. For example, station 3 at level 4 gives 5, which moves to station 4 at level
    /// 1.
    /// </summary>
    public void ClickedNext()
    {
        int increment = 1;
        int current = _uiCounter;

        if(_currentUI == UI_Type.GRAVE_SUMMARY )
        {
            increment = 6;
        }
        else if(_currentUI == UI_Type.TUTORIAL_WINDOW ||
            _currentUI == UI_Type.GRAVETUTORIAL_WINDOW || _currentUI == UI_Type.UPGRADE_HOVER || _currentUI == UI_Type.UPGRADE_CONFIRMATION
                || _currentUI == UI_Type.CUTSCENETEST_WINDOW )
        {
            current = _nodeCounter;
        }

        SetCurrentCounter(current + increment);

    }

    /// <summary>
    /// Mirror of ClickedNext. For example, a grave summary at 12 gives 6, and a tutorial at node 1
    /// gives 0, which moves to the previous tutorial.
    /// </summary>
    public void ClickedPrev()
    {
        int increment = -1;
        int current = _uiCounter;
        if(_currentUI == UI_Type.GRAVE_SUMMARY )
        {
            increment = -6;
        }
        else if(_currentUI == UI_Type.TUTORIAL_WINDOW ||
            _currentUI == UI_Type.GRAVETUTORIAL_WINDOW || _currentUI == UI_Type.UPGRADE_HOVER || _currentUI == UI_Type.UPGRADE_CONFIRMATION
                || _currentUI == UI_Type.CUTSCENETEST_WINDOW )
        {
            current = _nodeCounter;
        }

        SetCurrentCounter(current + increment);
    }

    public void ClickedCutscene()
    {
        if(!AllowUIChange())
        {
            return;
        }

        // The number of cutscenes in the window's list becomes the upper bound of the counter.
        CutsceneTestWindow window = (CutsceneTestWindow) _uiManager.GetWindow( UI_Type.CUTSCENETEST_WINDOW );
        List<string> list = window.GetCutsceneList();
        _nodeCounter = 1;
        _currentUI = UI_Type.CUTSCENETEST_WINDOW;
        SetCounters(1, 1, list.Count );

        SetCurrentUI(_currentUI );
        _uiManager.ShowBlackFade();
    }

    public void ClickedUpgradeConfirm()
    {
        if(!AllowUIChange())
        {
            return;
        }
        _currentUI = UI_Type.UPGRADE_CONFIRMATION;

        // Upgrade pages run over stations 1 to 11, and station 11 is displayed as station 12.
        _uiCounter = 1;
        _nodeCounter = 1;

        SetCurrentUI(_currentUI );
        SetCounters(1 , 1 , 11 );

        UIManager.GetInstance().ShowBlackFade();
        UpdateText();

    }

    public void ClickedUpgradeHover()
    {
        if(!AllowUIChange())
        {
            return;
        }

        _currentUI = UI_Type.UPGRADE_HOVER;
        _uiCounter = 1;
        SetCounters(1 , 1 , 11 );

        UIManager.GetInstance().ShowBlackFade();
        UpdateText();
        SetCurrentUI(_currentUI );

    }

    /// <summary>
    /// Returns true as soon as a button takes the press. The labels are refreshed only when no
    /// button was hit.
    /// </summary>
    public bool MouseDown(float x, float y)
    {
        for (int i=0; i< _buttonList.Count ; i++)
        {
            if(_buttonList[i].MouseDown(x,y ) )
            {
                return true;
            }
        }
        UpdateText();
        return false;
    }

    public bool MouseUp(float x, float y)
    {
        for (int i=0; i< _buttonList.Count ; i++)
        {
            if(_buttonList[i].MouseUp(x,y ) )
            {
                return true;
            }
        }
        UpdateText();
        return false;
    }

    public void MouseMove(float x , float y )
    {
        for (int i=0; i< _buttonList.Count ; i++)
        {
            _buttonList[i].MouseMove(x,y);
        }
    }

    /// <summary>
    /// Escape is reported as handled without any action; every other key is reported as unhandled.
    /// </summary>
    public bool ClickedButton(KeyCode keycode )
    {
        if(keycode == KeyCode.Escape)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// A switch is allowed only while the current window's GameObject is inactive. A type with no
    /// registered window, such as NULL_UI at start-up, always allows it.
    /// </summary>
    bool AllowUIChange()
    {
        Window uiWindow = _uiManager.GetWindow( _currentUI );
        if(uiWindow == null)//interior and grave are not in ui manager
        {
            return true;
        }

        return !uiWindow._gameObject.active;
    }

    /// <summary>
    /// Shows the window and refreshes the labels only if AllowUIChange permits. Otherwise the call
    /// does nothing.
    /// </summary>
    public void SetCurrentUI( UI_Type type )
    {
        if(AllowUIChange())
        {
            _currentUI = type;
            _uiManager.Show( _currentUI );

            UpdateText();
        }
    }

    /// <summary>
    /// Writes the window name into the first label and a description of the current page into the
    /// second, using the same counter mappings as the Prepare methods.
    /// </summary>
    public void UpdateText()
    {
        _text_currentUI.SetText( "Current UI: " + _currentUI.ToString() );

        string text = _currentUI.ToString();

        if(_currentUI == UI_Type.FUNERARIA_SUMMARY || _currentUI == UI_Type.GRAVE_SUMMARY)
        {
            // The town is counter/6 + 1, capped at 10, and the index is counter % 6. For example,
            // 13 gives town 3, index 1, and 60 gives town 11, which is capped to 10, with index 0.
            int index = _uiCounter % 6;
            int town = _uiCounter/6 +1 ;
            if(town > 10)
            {
                town = 10;
            }
            TownData data = LevelDataManager.GetInstance().GetTownData(town);
            text = Language.Get( data._name) + ", "+index ;
        }else if(_currentUI == UI_Type.TUTORIAL_WINDOW || _currentUI == UI_Type.GRAVETUTORIAL_WINDOW)
        {
            text = "Tutorial "+ _uiCounter  +", node "+_nodeCounter;
        }else if(_currentUI == UI_Type.NEW_ZOMBIE)
        {
            if(_showVIPs)
            {
                int vipID = _sidequstProtectIDs[0];
                // Same index fallback as in PrepareNewZombieText, so the label matches the VIP
                // that is shown.
                if(_uiCounter >= 0 && _uiCounter< _sidequstProtectIDs.Count )
                {
                    vipID = _sidequstProtectIDs[_uiCounter];
                }

                SideQuestData data = SideQuestDataManager.GetInstance().GetSidequestData( vipID );
                if(data != null)
                {
                    text = "VIP sidequest: "+ data.GetData("animatedsprite");
                }else
                {
                    text = "Sidequest " + _uiCounter +" : NULL DATA";
                }
            }else
            {
                ZombieData z = GMDataManager.GetInstance().GetZombieData(_uiCounter);
                if(z!=null)
                {
                    text = "Zombie: "+ Language.Get(z._nameID);
                }else
                {
                    text = "Zombie "+_uiCounter+" : NULL DATA";
                }
            }

        }else if(_currentUI == UI_Type.UPGRADE_HOVER || _currentUI == UI_Type.UPGRADE_CONFIRMATION )
        {
            // Counter 11 maps to the STATION12 key, matching PrepareUpgradeText.
            int station = _uiCounter;
            if(station == 11)
            {
                station = 12;
            }
            text = Language.Get("STATION"+station) +  ",  level "+ _nodeCounter;
        }else if(_currentUI == UI_Type.CUTSCENETEST_WINDOW)
        {
            CutsceneTestWindow window = (CutsceneTestWindow) _uiManager.GetWindow( UI_Type.CUTSCENETEST_WINDOW );
            List<string> list = window.GetCutsceneList();

            // Converts the 1-based cutscene number to a list index, and numbers at or past the
            // list size map to the last entry. GetTextID takes the 1-based number again.
            int counter=_uiCounter-1;
            if(_uiCounter < 0)
            {
                counter = 0 ;
            }
            if(_uiCounter >= list.Count)
            {
                counter = list.Count-1;
            }
            text = list[counter] + ", node "+ _nodeCounter +" :  "+ window.GetTextID(counter+1,_nodeCounter);
        }

        _text_currentDetails.SetText( text);

    }

    /// <summary>
    /// Always resets the node to 1 before applying the first argument. That argument is a page
    /// number for generic windows but a node position for tutorial, upgrade and cutscene windows.
    /// </summary>
    void SetCounters( int current , int min , int max )
    {
        _uiMin = min;
        _uiMax = max;
        _nodeCounter = 1;
        SetCurrentCounter( current );
    }

    /// <summary>
    /// Picks the stepping rule for the current window. In the generic branch the value is clamped
    /// to [_uiMin, _uiMax]; for example, a grave summary at 60 asked for 66 stays at 60. The window
    /// is then updated before the labels.
    /// </summary>
    void SetCurrentCounter( int counter )
    {
        if(_currentUI == UI_Type.TUTORIAL_WINDOW || _currentUI == UI_Type.GRAVETUTORIAL_WINDOW)
        {
            SetTutorialCounters(counter);
        }else if(_currentUI == UI_Type.UPGRADE_HOVER || _currentUI == UI_Type.UPGRADE_CONFIRMATION)
        {
            SetUpgradesCounters(counter);
        }else if(_currentUI == UI_Type.CUTSCENETEST_WINDOW)
        {
            SetCutsceneCounter(counter);
        }else
        {
            if(counter < _uiMin)
            {
                counter = _uiMin;
            }
            else if(counter > _uiMax)
            {
                counter = _uiMax;
            }
            _uiCounter = counter;
        }
        UpdateCounterForUI();

        UpdateText();
    }

    void ResetCounters()
    {
        _uiCounter = 0;
        _uiMin=0;
        _uiMax=0;
    }

    /// <summary>
    /// Counter is a node position. Below 1 it moves back one cutscene, and past CountItems for the
    /// current cutscene it moves forward one; both reset the node to 1, so stepping back lands on
    /// node 1 and not on the last node. At the first or last cutscene the page stays.
    /// </summary>
    void SetCutsceneCounter( int counter )
    {
        CutsceneTestWindow window = (CutsceneTestWindow) _uiManager.GetWindow( UI_Type.CUTSCENETEST_WINDOW );
        List<string> list = window.GetCutsceneList();

        int max = list.Count ;
        int countSubItems = window.CountItems( _uiCounter);

        if(counter < 1)
        {
            _nodeCounter = 1;
            if(_uiCounter > 1)
            {
                _uiCounter--;
            }
        }
        else if(counter > countSubItems)
        {
            _nodeCounter = 1;
            if(_uiCounter < max)
            {
                _uiCounter++;
            }
        }else
        {
            _nodeCounter = counter;
        }

    }

    /// <summary>
    /// Does nothing if there is no data for the current tutorial. Otherwise it steps the node and
    /// crosses into another tutorial when it goes out of range.
    /// </summary>
    void SetTutorialCounters( int counter )
    {
        TutorialData data = TutorialManager.GetInstance().GetData( _uiCounter );
        if( data == null)
        {
            return;
        }

        if(counter < 1)
        {
            _nodeCounter = 1;
            if(_uiCounter > 1 )
            {
                // The ID is first moved by one, and then that tutorial's data supplies the
                // neighbouring interior or grave ID. The walk therefore follows only tutorials of
                // the kind being viewed.
                _uiCounter --;
                TutorialData d  = TutorialManager.GetInstance().GetData( _uiCounter );
                if(_currentUI == UI_Type.TUTORIAL_WINDOW)
                {
                    _uiCounter = d.GetPreviousInteriorTutorialID();
                }else
                {
                    _uiCounter = d.GetPreviousGraveTutorialID();
                }
            }
        }else if(counter > data._nodeCount )
        {
            // Forward moves stop at _uiMax, and the node resets to 1 either way.
            if(_uiCounter < _uiMax)
            {
                _uiCounter ++;
                TutorialData d  = TutorialManager.GetInstance().GetData( _uiCounter );
                if(_currentUI == UI_Type.TUTORIAL_WINDOW)
                {
                    _uiCounter = d.GetNextInteriorTutorialID();
                }else
                {
                    _uiCounter = d.GetNextGraveTutorialID();
                }
            }
            _nodeCounter = 1;
        }else
        {
            _nodeCounter = counter;
        }
    }

    /// <summary>
    /// Levels run from 1 to 4 for stations 1 to 10, and station 11 has one level. For example,
    /// station 10 at level 4 gives 5, which moves to station 11 at level 1. A further Next keeps
    /// station 11 at level 1, and Prev at station 1, level 1 stays put.
    /// </summary>
    void SetUpgradesCounters( int counter )
    {
        int maxSubitem = 4;//stations from 1 to 4
        int minSubitem = 1;//stations from 1 to 4
        if(_uiCounter >= 11 )//tombstone, only has one level for now
        {
            maxSubitem = 1;
        }
        if(counter > maxSubitem )
        {
            if(_uiCounter < 11 )
            {
                _uiCounter ++;
            }
            _nodeCounter =1;
        }else if(counter < minSubitem )
        {
            if(_uiCounter > 1 )
            {
                _uiCounter --;
            }
            _nodeCounter =1;
        }else
        {
            _nodeCounter = counter;
        }
    }

    /// <summary>
    /// Pushes the counters into the current window so it redraws the selected page.
    /// </summary>
    void UpdateCounterForUI( )
    {
        if(_currentUI == UI_Type.FUNERARIA_SUMMARY)
        {
            FunerariaSummary s = ( FunerariaSummary) _uiManager.GetWindow( UI_Type.FUNERARIA_SUMMARY );
            int counter = _uiCounter;
            // Multiples of six are lowered by one; for example, 12 becomes 11 and 13 stays 13.
            if(counter %6 == 0)
            {
                counter--;
            }
            s.InitializeForDebug(counter);
        }else if(_currentUI == UI_Type.GRAVE_SUMMARY)
        {
            GraveSummary s = ( GraveSummary) _uiManager.GetWindow( UI_Type.GRAVE_SUMMARY );
            int counter = _uiCounter;
            // Any value that is not a multiple of six becomes 6; for example, 7 becomes 6 and 18
            // stays 18.
            if(counter %6 != 0)
            {
                counter = 6;
            }
            s.InitializeForDebug(counter);
        }else if(_currentUI == UI_Type.TUTORIAL_WINDOW || _currentUI == UI_Type.GRAVETUTORIAL_WINDOW)
        {
            PrepareTutorialText();
        }else if(_currentUI == UI_Type.NEW_ZOMBIE)
        {
            PrepareNewZombieText();
        }else if(_currentUI == UI_Type.UPGRADE_CONFIRMATION || _currentUI == UI_Type.UPGRADE_HOVER )
        {
            PrepareUpgradeText();
        }else if(_currentUI == UI_Type.CUTSCENETEST_WINDOW)
        {
            PrepareCutsceneText();
        }
    }

    /// <summary>
    /// Loads the localized text for node _nodeCounter of the current tutorial and shows it in the
    /// interior or grave tutorial window. Marker strings in the text select an optional controls
    /// hint.
    /// </summary>
    void PrepareTutorialText()
    {
        TutorialData data = TutorialManager.GetInstance().GetData( _uiCounter );
        if( data == null)
        {
            Debug.Log("Tutorial data is null : "+_uiCounter );
            return;
        }
        int nodeIndex = _nodeCounter;
        // A node past the tutorial's node count is replaced by the count minus one.
        if(nodeIndex > data._nodeCount)
        {
            nodeIndex = data._nodeCount -1;
        }
        string text = Language.Get( "TUTORIAL" + data._ID + "_NODE"+ (nodeIndex )  );
        bool mobileControls = text.Contains("(cc)");
        bool exteriorMobileControls = text.Contains("(ce)");
        bool mobileControlsRanDom = text.Contains("(cm)");

        if (mobileControlsRanDom)
        {
            // Random.value lies in [0, 1], so the value lies in [0, 999]. Above 666.3 the "_r"
            // variant is used, above 333.3 the "_l" variant, and otherwise the base text, which
            // gives roughly equal thirds.
            float rand = Random.value * 999;
            if (rand > 666.3f)
            {
                text = Language.Get("TUTORIAL" + data._ID + "_NODE" + (nodeIndex) + "_r");
            }
            else if (rand > 333.3f)
            {
                text = Language.Get("TUTORIAL" + data._ID + "_NODE" + (nodeIndex) + "_l");
            }
        }

        string controlsText = string.Empty;
        if(mobileControls)
        {
            controlsText = Language.Get( "cc_MOBILE" );
        }else if(exteriorMobileControls)
        {
            controlsText = Language.Get( "ce_MOBILE" );
        }

        // The last four characters are dropped, the length of a "(cc)" or "(ce)" marker, so the
        // marker must sit at the end of the string. The flags come from the text before any random
        // variant was swapped in.
        if(mobileControls || exteriorMobileControls)
        {
            //remove (cc) from the text
            text = text.Substring(0 , text.Length-4 );
        }

        if(_currentUI== UI_Type.TUTORIAL_WINDOW )
        {
            TutorialWindow window = (TutorialWindow) _uiManager.GetWindow( UI_Type.TUTORIAL_WINDOW );
            // The interior window is centred using the global screen size constants.
            window.Setup(  text , (int)GlobalVariables.SCREENWIDTH/2 , (int)GlobalVariables.SCREENHEIGHT/2 ,controlsText);
            window.Show();
        }else
        {
            GraveTutorialWindow window = (GraveTutorialWindow) _uiManager.GetWindow( UI_Type.GRAVETUTORIAL_WINDOW );
            // The grave window also receives the node count and is centred using the device
            // resolution plus its screen offset.
            window.SetMaxNodes( data._nodeCount );
            DeviceData deviceData = AppManager.GetInstance().GetDeviceData();
            window.Setup(  text , (int)(deviceData.ScreenResolution.x/2 + deviceData.ScreenOffset.x)  , (int)(deviceData.ScreenResolution.y/2+ deviceData.ScreenOffset.y) ,controlsText );

            window.Show();
        }
    }

    /// <summary>
    /// In VIP mode it passes the side quest's intro text and sprite name, and leaves the window
    /// unchanged if there is no data for that ID. Otherwise the counter is passed as the zombie ID.
    /// </summary>
    void PrepareNewZombieText()
    {
        NewZombieWindow window = (NewZombieWindow) _uiManager.GetWindow(UI_Type.NEW_ZOMBIE);
        if(_showVIPs)
        {
            int vipID = _sidequstProtectIDs[0];
            if(_uiCounter >= 0 && _uiCounter< _sidequstProtectIDs.Count )
            {
                vipID = _sidequstProtectIDs[_uiCounter];
            }

            SideQuestData data = SideQuestDataManager.GetInstance().GetSidequestData( vipID );
            if(data != null)
            {
                string text = data.GetData("intro");
                string image = data.GetData("animatedsprite");
                window.SetupVIP( text , image);
            }

        }else
        {
            window.Setup(_uiCounter );
        }
    }

    void PrepareUpgradeText()
    {
        // Station 11 is shown as station 12 and forced to level 1, its only level.
        int stationID =_uiCounter;
        if(stationID == 11)
        {
            stationID = 12;
            _nodeCounter = 1;
        }
        if(_currentUI ==UI_Type.UPGRADE_HOVER)
        {
            UpgradeHoverWindow hover = (UpgradeHoverWindow) UIManager.GetInstance().GetWindow( UI_Type.UPGRADE_HOVER );
            hover.SetupStationDebugMode( stationID , _nodeCounter );
        }else
        {//confirmed
            UpgradeConfirmWindow confirmed = (UpgradeConfirmWindow) UIManager.GetInstance().GetWindow( UI_Type.UPGRADE_CONFIRMATION );
            confirmed.SetupStationDebugMode( stationID , _nodeCounter );
        }
    }

    void PrepareCutsceneText()
    {
        CutsceneTestWindow window = (CutsceneTestWindow) _uiManager.GetWindow( UI_Type.CUTSCENETEST_WINDOW );
        window.Setup( _uiCounter , _nodeCounter);
    }

	void Start ()
    {
	}

	/// <summary>
	/// Drives the input manager each frame; Awake registered this object with it as the handler of
	/// the main-game layer.
	/// </summary>
	void Update ()
    {
        _inputManager.UpdateControls();
	}

    /// <summary>
    /// Undoes Awake: it clears the buttons and input layers, switches debug mode off, clears and
    /// resets the UI manager, and drops both cached references.
    /// </summary>
    void OnDisable()
    {
        _buttonList.Clear();
        _inputManager.ClearLayer();
        _inputManager = null;

        _uiManager.DebugMode = false;
        _uiManager.Clear();
        _uiManager.Reset();
        _uiManager = null;
    }


}
