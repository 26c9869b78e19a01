/*
 * Loads the whack level in eleven steps, running at most one step per Update so the Loading screen
 * can advance between them. Start builds the ordered step list, resets the counter and timer and
 * starts the town music and the outdoor loop. Update uses UpdateTimer to space out steps 3 to 9,
 * runs the current step and passes the counter to the load screen. Later steps place the loaded
 * zombies on randomly chosen graves and set their patience, and the last step raises
 * _stateFinishedEvent. Stop clears the list and drops both references.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WhackLoadState : GameState
{
	/// <summary>
	/// Raised by LoadTen, the final step. IsFinished never reports completion.
	/// </summary>
	public StateFinishedEvent _stateFinishedEvent   = null;
	public Loading _loadScreen;

    List<LoadDelegates> _loadDelegateList;
    int _loadCount;
    float _timer;
    /// <summary>
    /// Seconds between throttled steps. Start resets it to 0.25.
    /// </summary>
    float _loadDelay    = 0.25f;
	
	public string GetName()
	{
		return GetType().Name;
	}
	
	public void Start()
	{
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

        _loadCount  = 0;

        AppManager.GetInstance().StopAllSounds();
        AppManager.GetInstance().PlayBGM("town" + LevelManager.GetInstance()._townID, true);
        AppManager.GetInstance().PlaySFX("outdoor", true);

        _loadDelay  = 0.25f;
        // The full charge lets step 3 run on its first frame whenever delta is positive.
        _timer  = _loadDelay;
	}
	
	public void Stop()
	{
        // With the list empty, DoLoadFunction calls nothing until Start rebuilds the list.
        _loadDelegateList.Clear();
		_stateFinishedEvent  = null;
		_loadScreen = null;
	}
	
	public void Update(float delta)
	{
        if (UpdateTimer(delta)) { return; }
		DoLoadFunction();
		// Capped at 11, one past the last step, so SetFrame gets 1 to 11.
		if (_loadCount <= 10) _loadCount++;
		
		if (_loadScreen != null)
		{
			_loadScreen.SetFrame(_loadCount);
		}
	}

    public void DoLoadFunction()
    {
        if (_loadCount >= _loadDelegateList.Count) return;

        LoadDelegates del   = _loadDelegateList[_loadCount];
        if(del != null) del();
    }

    /// <summary>
    /// Only steps 3 to 9 wait. For example, with a delay of 0.25 and a delta of 0.2, a step waits
    /// at 0.2 and runs at 0.4, which also resets the timer to 0.
    /// </summary>
    public bool UpdateTimer(float delta)
    {
        if ((_loadCount < 10) && (_loadCount > 2))
        {
            _timer  += delta;
            if (_timer > _loadDelay)
            {
                _timer  = 0f;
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

        // Needs _loadScreen to be assigned when this step runs.
        _loadScreen.SetText("LOADING_GRAVEYARD2");
    }

    private void LoadTwo()
    {
        ZombieManager.GetInstance().LoadZombies();

        _loadScreen.SetText("LOADING_GRAVEYARD3");
    }

    private void LoadThree()
    {
        WhackHud hud    = new WhackHud();
		UIManager.GetInstance().AddWindow(hud);
        UIManager.GetInstance().UpdateWhackScoreDisplay();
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
    }

    private void LoadEight()
    {
        StationManager.GetInstance().SetupStationTimers();
        ZombieManager.GetInstance().SetupParticles();
        TutorialManager.GetInstance().PrepareTutorial();

        // Runs after PrepareTutorial within the same step.
        PrepareMysteryCrateTutorial();

        _loadScreen.SetText("LOADING_GRAVEYARD4");
    }

	private void LoadNine()
	{
        StationManager.GetInstance().SyncTimerColorWithUpgradeLevel();
        // Relies on the zombies loaded in step 2 and the level data from step 0. It needs at least
        // as many stations as zombies.
        PrepareGraves();

        if (GlobalVariables.ALLOW_CHEATS)
        {
            WaypointToolManager.GetInstance().CreateWaypointSprites();
            WaypointToolManager.GetInstance().ToggleWaypointView();
        }

        ZombieManager.GetInstance().CreatePowerUps();
	}

	private void LoadTen()
	{
        // Only town 1, level index 5, sets the "special" layering to 0 before the morning assets
        // are set up.
        if (LevelManager.GetInstance()._townID == 1 && LevelManager.GetInstance()._levelIndex == 5)
        {
            InteriorBackground.GetInstance().ControlLayering("special", 0f);
        }
        InteriorBackground.GetInstance().SetupMorningAssets();

        // clean-up
        Resources.UnloadUnusedAssets();
        System.GC.Collect(0);

        // The handler runs before the popup type is set to START_POPUP.
        if (_stateFinishedEvent != null)
        {
            _stateFinishedEvent();
        }
        LevelPopup.GetInstance().SetType(LevelPopupType.START_POPUP);
	}

    /// <summary>
    /// Gives every station its graveyard particles and casket cover, then seats each zombie on a
    /// different station drawn at random from the unused indices. Each zombie's patience halo is
    /// set up so that emptying it calls WakeUpWhack. Requires no more zombies than stations, and a
    /// queue entry for each zombie index.
    /// </summary>
    public void PrepareGraves()
    {
        List<Zombie> zlist          = ZombieManager.GetInstance()._zombieList;
        List<Station> slist         = StationManager.GetInstance()._stationList;
        List<int> rndList           = new List<int>();
        LevelQueueData qdata        = LevelManager.GetInstance()._selectedQueueData;

        for (int i = 0; i < slist.Count; i++)
        {
            slist[i].CreateGraveyardParticles();
            slist[i].CreateCasketCover();
            rndList.Add(i);
        }

        bool hasWatersplash = (LevelManager.GetInstance()._townID == 1);

        int len     = zlist.Count;
        float rnd;
        for (int i = 0; i < len; i++)
        {
            // Picks a position in the remaining indices. With four stations, [0,1,2,3], and a
            // value of 0.6, the position is floor(0.6 × 3) = 1, so station 1 is used and removed,
            // leaving [0,2,3]. With one index left, the position is always 0.
            rnd     = Mathf.Floor(UnityEngine.Random.value * (rndList.Count-1));
            int ci  = rndList[(int)rnd];
            rndList.RemoveAt((int)rnd);

            zlist[i].SetupCashText();
            zlist[i].PlaceZombieOnGrave(slist[ci]);
            zlist[i].SetOnGraveWhack();
            int patience    = qdata._zombieQueue[i]._startPatience;
            // Every even-indexed zombie (0, 2, 4, ...) starts with patience 1, whatever its queue
            // entry says.
            if (i % 2 == 0) patience = 1;
            zlist[i]._interior                              = false;
            zlist[i]._patienceHalo.SetPatience(patience);
            zlist[i]._patienceHalo.SetHidden(true);
            zlist[i]._patienceHalo.RandomWhackPatience(GlobalVariables.WHACK_MIN_PATIENCE_RATE, GlobalVariables.WHACK_MAX_PATIENCE_RATE);
            zlist[i]._patienceHalo.RandomizeDecayTimer();
            zlist[i]._patienceHalo._emptyPatienceEvent      = new PatienceHalo.EmptyPatienceEvent(zlist[i].WakeUpWhack);

            if(GlobalVariables.ALLOW_CHEATS) zlist[i].SetupDebugText(ZombieManager.GetInstance()._gameObject);

            // These fixed decay timers replace the randomized values for zombies 0 and 4, because
            // they are set after RandomizeDecayTimer.
            if (i == 0)
            {
                zlist[i]._patienceHalo._decayTimer      = 1f;
            }
            else if (i == 4)
            {
                zlist[i]._patienceHalo._decayTimer      = 3f;
            }

            // Only town 1 adds the watersplash animation to each zombie.
            if (hasWatersplash)
            {
                zlist[i].SetupGraveyardSpriter("watersplash");
            }
        }
    }

    private void PrepareMysteryCrateTutorial()
    {
        // True only when the profile's onscreen mystery crate tutorial value is exactly 1. Any
        // other value goes on to the level check.
        bool isOnTut    = (PlayerDataManager.GetInstance().GetActiveProfile().GetTutorial(TutorialType.MYSTERY_CRATE_ONSCREEN) == 1);
        Debug.Log("PrepareMysteryCrateTutorial - " + isOnTut);
        if (!isOnTut)
        {
            // Skips town 1 levels 0 and 1. For example, town 1 level 2 or any later town enables
            // the tutorials.
            if (LevelManager.GetInstance()._townID > 1 ||
                LevelManager.GetInstance()._levelIndex >= 2)
            {
                ZombieManager.GetInstance().SetCreateTutorials(true);
                TutorialManager.GetInstance().CreateIndoorTutorialWindow();
            }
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
