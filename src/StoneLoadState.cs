/*
 * Loads the stone-defense level in eleven steps, running at most one step per Update call so the
 * work is spread over frames while the Loading screen shows progress. Start builds the ordered
 * step list, resets the counter and starts the town music and a looping ambient sound. Update asks
 * UpdateTimer whether to wait, runs the current step through DoLoadFunction, advances _loadCount
 * and passes it to the load screen. The steps run strictly in list order, and the last one raises
 * _stateFinishedEvent.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StoneLoadState : GameState
{
    /// <summary>
    /// Raised once, at the end of LoadTen. IsFinished always returns false, so this callback is the
    /// only completion signal the class gives.
    /// </summary>
    public StateFinishedEvent _stateFinishedEvent = null;
    public Loading _loadScreen;
    /// <summary>
    /// Seconds to wait before each of steps 4 to 9. Start resets it to 0.2 every time.
    /// </summary>
    float _loadDelay = 0.2f;

    List<LoadDelegates> _loadDelegateList;
    /// <summary>
    /// Index of the next step to run. It climbs from 0 and stops at 11, where DoLoadFunction has
    /// nothing left to call.
    /// </summary>
    int _loadCount;
    float _timer;
    
    public string GetName()
    {
        return GetType().Name;
    }

    public void Start()
    {
        _loadDelay = 0.2f;
        // The timer starts charged to a full delay, so step 3, the first throttled step, runs on
        // its first frame whenever delta is positive.
        _timer = _loadDelay;
        
        _loadDelegateList   = new List<LoadDelegates>();
        _loadDelegateList.Clear();
        _loadDelegateList.Add(new LoadDelegates(LoadZero));
        _loadDelegateList.Add(new LoadDelegates(LoadOne));
        _loadDelegateList.Add(new LoadDelegates(LoadTwo));
        _loadDelegateList.Add(new LoadDelegates(LoadThree));
        _loadDelegateList.Add(new LoadDelegates(LoadFour));
        _loadDelegateList.Add(new LoadDelegates(LoadFive));
        _loadDelegateList.Add(new LoadDelegates(LoadSix));
        _loadDelegateList.Add(new LoadDelegates(LoadSeven));
        _loadDelegateList.Add(new LoadDelegates(LoadEight));
        _loadDelegateList.Add(new LoadDelegates(LoadNine));
        _loadDelegateList.Add(new LoadDelegates(LoadTen));
        

        _loadCount = 0;

        AppManager.GetInstance().StopAllSounds();
        AppManager.GetInstance().PlayBGM("town" + LevelManager.GetInstance()._townID, true);
        // Town 8 gets the plane ambience and every other town gets the ocean ambience. Both loop.
        if (LevelManager.GetInstance()._townID == 8)
        {
            AppManager.GetInstance().PlaySFX("ambient_plane", true);
        }
        else
        {
            AppManager.GetInstance().PlaySFX("ambient_ocean", true);
        }
    }

    public void Stop()
    {

    }

    public void Update(float delta)
    {
        // A true result spends this frame waiting, so no step runs and the load screen frame stays
        // the same.
        if (UpdateTimer(delta))
        {
            return;
        }
        DoLoadFunction();
        // The cap holds _loadCount at 11 once every step has run, so SetFrame receives values from
        // 1 to 11.
        if (_loadCount <= 10) _loadCount++;

        if (_loadScreen != null)
        {
            _loadScreen.SetFrame(_loadCount);
        }
    }

    public void DoLoadFunction()
    {
        if (_loadCount >= _loadDelegateList.Count) return;

        LoadDelegates del = _loadDelegateList[_loadCount];
        if (del != null) del();
    }

    /// <summary>
    /// Throttles only steps 3 to 9. Outside that range it returns false, so steps 0, 1, 2 and 10
    /// each run on the frame after the previous step. Inside the range it adds up delta and lets
    /// the step run once the total exceeds _loadDelay, then resets the total to 0. For example,
    /// with a delay of 0.2 and a delta of 0.15, step 4 waits at 0.15 and runs at 0.30.
    /// </summary>
    public bool UpdateTimer(float delta)
    {
        if ((_loadCount < 10) && (_loadCount > 2))
        {
            _timer += delta;
            if (_timer > _loadDelay)
            {
                _timer = 0f;
                return false;
            }

            return true;
        }

        return false;
    }

    private delegate void LoadDelegates();


    private void LoadZero()
    {
        LevelManager.GetInstance().LoadCurrentLevelData();
    }

    private void LoadOne()
    {
        MainCharacter mainChar  = new MainCharacter();
        mainChar.LoadCharacter();
        Singleton.GetInstance()._mainCharacter = mainChar;

        // Needs _loadScreen to be assigned by the time this step runs.
        _loadScreen.SetText("LOADING_GRAVEYARD2");
    }

    private void LoadTwo()
    {
        ZombieManager.GetInstance().LoadZombies();
        
        _loadScreen.SetText("LOADING_GRAVEYARD3");
    }

    private void LoadThree()
    {
        StoneHud hud    = new StoneHud();
        UIManager.GetInstance().AddWindow(hud);
        UIManager.GetInstance().UpdateStoneScoreDisplay();
    }

    private void LoadFour()
    {
        PauseWindow pause    = new PauseWindow(false);
        UIManager.GetInstance().AddWindow(pause);
    }

    private void LoadFive()
    {
        OptionsWindow options    = new OptionsWindow();
        UIManager.GetInstance().AddWindow(options);
    }

    private void LoadSix()
    {
        ConfirmationWindow conf = new ConfirmationWindow();
        UIManager.GetInstance().AddWindow(conf);
    }

    private void LoadSeven()
    {
        GraveSummary summary    = new GraveSummary();
        UIManager.GetInstance().AddWindow(summary);

		SlingShotUI slingShot   = new SlingShotUI();
		UIManager.GetInstance().AddWindow(slingShot);
    }

    private void LoadEight()
    {
        TutorialManager.GetInstance().PrepareTutorial();
        StoneDefenseManager.GetInstance().PrepareLevelStart();

        _loadScreen.SetText("LOADING_GRAVEYARD4");
    }

    private void LoadNine()
    {
        if (GlobalVariables.ALLOW_CHEATS)
        {
            WaypointToolManager.GetInstance().CreateWaypointSprites();
            WaypointToolManager.GetInstance().ToggleWaypointView();
        }
        ZombieManager.GetInstance().CreatePowerUps();

        ZombieManager.GetInstance().SetupZombieCashTexts();
    }

    private void LoadTen()
    {
        InteriorBackground.GetInstance().SetupMorningAssets();
        InteriorBackground.GetInstance().AssignChildToParent("g_morning_1", "sky");

        if (AppManager.GetInstance().IsPhone())
        {
            // On phones, the three background pieces and both extenders are all moved by the same
            // 0.15 on y.
            Vector3 offset = new Vector3(0f, 0.15f, 0f);
            InteriorBackground.GetInstance().AdjustPosition("mainbg", offset);
            InteriorBackground.GetInstance().AdjustPosition("g_planeleft", offset);
            InteriorBackground.GetInstance().AdjustPosition("g_planeright", offset);

            InteriorBackground.GetInstance().AdjustPositionExtender("left", offset);
            InteriorBackground.GetInstance().AdjustPositionExtender("right", offset);
        }
        
        // clean-up
        Resources.UnloadUnusedAssets();
        // Collects generation 0 only, after the unused-asset unload has started.
        System.GC.Collect(0);

        // The popup type is set before _stateFinishedEvent fires, so it is already in place when
        // the handler runs.
        LevelPopup.GetInstance().SetType(LevelPopupType.START_POPUP);

        if (_stateFinishedEvent != null)
        {
            _stateFinishedEvent();
        }
    }

    public void Pause()
    {
        
    }

    public void Resume()
    {
        
    }

    public bool IsFinished()
    {
        return false;
    }

    public bool MouseDown(float x, float y)
    {
        return false;
    }

    public bool MouseUp(float x, float y)
    {
        return false;
    }

    public void MouseMove(float x, float y)
    {
        
    }

    public void MouseDown2(float x, float y)
    {
        
    }

    public void MouseUp2(float x, float y)
    {
        
    }

    public delegate void StateFinishedEvent();
}
