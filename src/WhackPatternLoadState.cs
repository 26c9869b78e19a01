/*
 * Loads a whack-pattern level in eleven steps, one step per Update call, so the loading screen can
 * advance between steps. Start queues LoadZero through LoadTen and starts the town music and
 * outdoor sound. Each Update runs the step at _loadCount, then advances the count and the loading
 * frame. Steps three to nine first wait until _loadDelay seconds of time have built up. The last
 * step fires _stateFinishedEvent.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class WhackPatternLoadState : GameState
{
	public delegate void LoadDelegates();
	public delegate void StateFinishedEvent();
	
	public StateFinishedEvent _stateFinishedEvent;
	
	public Loading _loadScreen;

	/// <summary>
	/// Holds the steps in run order, so each step's index equals the _loadCount value at which it
	/// runs.
	/// </summary>
	private List<LoadDelegates> _loadDelegateList;
	/// <summary>
	/// Index of the next step to run. It climbs to 11 and stays there once every step has run.
	/// </summary>
	private int _loadCount;
	
	private float _timer;
	private float _loadDelay = 0.25f;
	
	public WhackPatternLoadState ()
	{

	}
	
	public string GetName()
	{
		return "WhackPatternLoadState";
	}

	public void Start()
    {
		_loadDelegateList = new List<LoadDelegates>();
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
		AppManager.GetInstance().PlaySFX("outdoor", true);
		
		_loadDelay = 0.25f;
		// Starting the timer full lets step three run on its first frame instead of waiting.
		_timer = _loadDelay;
	}

	public void Stop()
    {
    }

	public void Update(float delta)
    {
		// A true result means this frame is still waiting, so no step runs and the frame does not
		// advance.
		if(UpdateTimer(delta))
		{
			return;
		}

		DoLoadFunction();

		// The cap stops the count at 11, one past the last index. After that DoLoadFunction does
		// nothing and the screen stays on frame 11.
		if(_loadCount <= 10)
			_loadCount++;
		
		if(_loadScreen != null)
			_loadScreen.SetFrame(_loadCount);
	}
	
	public void DoLoadFunction()
	{
		// Guards against indexing past the end once all eleven steps are done.
		if(_loadCount >= _loadDelegateList.Count)
			return;

		LoadDelegates del = _loadDelegateList[_loadCount];
		
		if(del != null)
		{
			del();
		}
	}
	
	public bool UpdateTimer(float delta)
	{
		// Only counts 3 through 9 are throttled. Counts 0 to 2 and count 10 each run on the next
		// frame.
		if(_loadCount < 10 && _loadCount > 2)
		{
			_timer += delta;
			
			// Example: with 0.016-second frames the timer passes 0.25 on the sixteenth frame. It
			// is then reset to 0 and that frame's step runs.
			if(_timer > _loadDelay)
			{
				_timer = 0f;
			}
			else
			{
				return true;
			}
		}
		
		return false;
	}
	
	private void LoadZero()
	{
		LevelManager levelMan = LevelManager.GetInstance();
		
		levelMan.LoadCurrentLevelData();
	}
	
	private void LoadOne()
	{
		// The new character is stored on the shared singleton, where the play state reads it.
		MainCharacter charac = new MainCharacter();
		charac.LoadCharacter();
		Singleton.GetInstance()._mainCharacter = charac;
		_loadScreen.SetText("LOADING_GRAVEYARD2");
	}
	
	private void LoadTwo()
	{
		WhackPatternManager zomMan = WhackPatternManager.GetInstance();
		
		zomMan.LoadZombies();
		zomMan.LoadZombiePatterns();
		
		_loadScreen.SetText("LOADING_GRAVEYARD3");
	}
	
	private void LoadThree()
	{
		WhackHud hud = new WhackHud();
		WhackPatternHud patt = new WhackPatternHud();

		// The play state fetches these windows by UI type, so these steps must finish before it
		// starts.
		UIManager.GetInstance().AddWindow(hud);
		UIManager.GetInstance().AddWindow(patt);
		
		UIManager.GetInstance().UpdateWhackScoreDisplay();
		
	}
	
	private void LoadFour()
	{
		PauseWindow pauseWindow = new PauseWindow(false);
		UIManager.GetInstance().AddWindow(pauseWindow);
	}

	private void LoadFive()
	{
		OptionsWindow optionsWindow = new OptionsWindow();
        UIManager.GetInstance().AddWindow(optionsWindow);
	}
	
	private void LoadSix()
	{
        ConfirmationWindow confirmWindow = new ConfirmationWindow();
        UIManager.GetInstance().AddWindow(confirmWindow);
	}

	private void LoadSeven()
	{
        GraveSummary graveSummary = new GraveSummary();
        UIManager.GetInstance().AddWindow(graveSummary);
	}

	private void LoadEight()
	{
		StationManager stationMan = StationManager.GetInstance();
		
		stationMan.SetupStationTimers();
		
		TutorialManager tutMan = TutorialManager.GetInstance();
		tutMan.PrepareTutorial();

		_loadScreen.SetText("LOADING_GRAVEYARD4");
	}
	
	private void LoadNine()
	{
		StationManager stationMan = StationManager.GetInstance();
		
		stationMan.SyncTimerColorWithUpgradeLevel();
		
		PrepareGraves();

		// Waypoint sprites are built and shown only when cheats are allowed.
		if(GlobalVariables.ALLOW_CHEATS)
		{
			WaypointToolManager waypointMan = WaypointToolManager.GetInstance();
			waypointMan.CreateWaypointSprites();
			waypointMan.ToggleWaypointView();
		}

		ZombieManager.GetInstance().CreatePowerUps();
	}
	
	private void LoadTen()
	{
		// Only town 1 at level index 5 gets the special layering, and it is applied before the
		// morning assets are set up.
		if(LevelManager.GetInstance()._townID == 1 && LevelManager.GetInstance()._levelIndex == 5)
		{
			InteriorBackground.GetInstance().ControlLayering("special", 0f);
		}

		InteriorBackground.GetInstance().SetupMorningAssets();
		
		// Frees unused assets and runs a generation-0 collection before signalling completion.
		Resources.UnloadUnusedAssets();
		GC.Collect(0);
		
		// The finished callback is optional, and the start popup type is set whether or not a
		// callback is attached.
		if(_stateFinishedEvent != null)
		{
			_stateFinishedEvent();
		}

		LevelPopup.GetInstance().SetType(LevelPopupType.START_POPUP);
	}
	
	/// <summary>
	/// Returns every station's grave to the with-soil state. The station index list built alongside
	/// is used only inside the zombie loop.
	/// </summary>
	public void PrepareGraves()
	{
		List<Zombie> _zomList = new List<Zombie>();
		List<Station> _stationList = StationManager.GetInstance()._stationList;
		Debug.Log("prepared " + _stationList.Count + " graves");
		
		List<int> _stationIDs = new List<int>();
		
		for(int i = 0; i < _stationList.Count; ++i)
		{
			_stationList[i].SetGraveState(GraveState.WITHSOIL);
			_stationIDs.Add(i);
		}
		
		bool underWater = LevelManager.GetInstance()._townID == 1;

		for(int i = 0; i < _zomList.Count; ++i)
		{
			//Remove that station from the list - we don't want to have that spot used twice
			float value = Mathf.Floor(UnityEngine.Random.value * (_stationIDs.Count - 1));
			int stationID = _stationIDs[(int)value];
			_stationIDs.RemoveAt((int)value);
			
			_zomList[i].SetupCashText();
			
			_zomList[i].PlaceZombieOnGrave(_stationList[stationID]);
			_zomList[i].SetOnGraveWhack();

			//Setup the patience halo     
            int patience = 2;
            
            if (i % 2 == 0)
            {
                patience = 1;    
            }
			
			_zomList[i]._interior = false;
			
			_zomList[i]._patienceHalo.SetPatience(patience);
			_zomList[i]._patienceHalo.SetHidden(true);
			_zomList[i]._patienceHalo.RandomWhackPatience(GlobalVariables.WHACK_MIN_PATIENCE_RATE, GlobalVariables.WHACK_MAX_PATIENCE_RATE);
			_zomList[i]._patienceHalo.RandomizeDecayTimer();
			_zomList[i]._patienceHalo._emptyPatienceEvent = new PatienceHalo.EmptyPatienceEvent(_zomList[i].WakeUpWhack);
            
			if (GlobalVariables.ALLOW_CHEATS)
            {       
                _zomList[i].SetupDebugText(ZombieManager.GetInstance()._gameObject);
            }
			
			if(i == 0)
			{
				_zomList[i]._patienceHalo._decayTimer = 1f;
			}
			else if(i == 4)
			{
				_zomList[i]._patienceHalo._decayTimer = 3f;
			}
			
			if(underWater)
			{
				_zomList[i].SetupGraveyardSpriter("watersplash");
			}
		}
	}

	public void Pause()
    {
    }

	public void Resume()
    {
    }

	/// <summary>
	/// Always returns false, because completion is reported through _stateFinishedEvent instead.
	/// </summary>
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
}
