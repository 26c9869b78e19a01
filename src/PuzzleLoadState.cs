/*
 * Prepares a graveyard puzzle level in eleven steps spread over frames, with the same pacing as
 * the other load states. Update asks UpdateTimer whether to wait, DoLoadFunction runs the step at
 * _loadCount, and the counter then advances and becomes the load screen's frame. Steps 0 to 3 run
 * on consecutive frames and steps 4 to 9 about 0.2 seconds apart. Step 10 follows, prepares the
 * start popup and raises _stateFinishedEvent.
 */
using UnityEngine;
using System.Collections.Generic;

public class PuzzleLoadState: GameState 
{
   	public StateFinishedEvent 	_stateFinishedEvent;
	public Loading				_loadScreen;
	
	private float				_loadDelay = 0.2f;
	private float				_timer;
	private int					_loadCount;
	private List<LoadDelegates>	_loadDelegateList;
	private delegate void		LoadDelegates();
	
	public delegate void 		StateFinishedEvent ();
	
	public PuzzleLoadState()
	{		

	}
	public string 	GetName(){return "PuzzleLoadState";}
	public void 	Start()
	{	
		_loadDelay = 0.2f;
		// Starting at the full delay means step 3, the first throttled step, is let through on the
		// first frame it is reached.
		_timer = _loadDelay;
		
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
		
		//sound
		AppManager.GetInstance().StopAllSounds();
		AppManager.GetInstance().PlayBGM("town" + LevelManager.GetInstance()._townID, true);
		// A looping ambient effect plays on top of the town music.
		AppManager.GetInstance().PlaySFX("outdoor",true);
	}
	
	public void 	Stop()
	{
		
	}
	
	public void Update(float delta)
	{
		if(UpdateTimer(delta))
		{
			return;
		}
		
		DoLoadFunction();
		
		// Stops at 11, one past the last list index, so frames after the last step run nothing.
		if(_loadCount <= 10)
		{
			_loadCount++;
		}
		
		if(_loadScreen != null)
		{  
			_loadScreen.SetFrame(_loadCount);
		}
	}
	
	public void Pause(){}
	public void Resume(){}
	public bool IsFinished()
	{
		return false;
	}
	public bool MouseDown(float x,float y)
	{
		return true;
	}
	public bool MouseUp(float x,float y)
	{
		return true;
	}
	public void MouseMove(float x,float y)
	{
	}
	public void MouseDown2(float x,float y)
    {
    }
    public void MouseUp2(float x,float y)
    {
    }
	public void DoLoadFunction()
	{
		if(_loadCount >= _loadDelegateList.Count)
		{
			return;
		}

		LoadDelegates thisDelegate = _loadDelegateList[_loadCount];
		if(thisDelegate != null)
		{
			thisDelegate();
		}
	} 
	public bool UpdateTimer(float delta)
	{
		// Only counts 3 to 9 wait; outside that range a step runs every frame.
		if(_loadCount < 10 && _loadCount > 2)
		{
			_timer += delta;
			// The timer is zeroed rather than reduced, so any leftover time is dropped: even a
			// 0.25 second frame lets through just one step.
			if(_timer > _loadDelay)
			{
				_timer = 0.0f;	
			}
			else
			{
				return true;
			}
		}
		
		return false;
	}
	public void LoadZero()
	{
		LevelManager.GetInstance().LoadCurrentLevelData();
	}
	public void LoadOne()
	{
		MainCharacter mainCharacter = new MainCharacter();
		mainCharacter.LoadCharacter();
		// Stored in the shared Singleton, which the puzzle entrance and play states read to move
		// and update the character.
		Singleton.GetInstance()._mainCharacter = mainCharacter;
		_loadScreen.SetText("LOADING_GRAVEYARD2");		
	}
	public void LoadTwo()
	{
		WhackHud hud = new WhackHud();
		UIManager.GetInstance().AddWindow(hud);
		UIManager.GetInstance().UpdateWhackScoreDisplay();
		_loadScreen.SetText("LOADING_GRAVEYARD3");	
	}
	public void LoadThree()
	{
		PuzzleManager.GetInstance().CreatePuzzleHeads();
	}
	public void LoadFour()
	{
		PauseWindow pauseWindow = new PauseWindow(false);
		UIManager.GetInstance().AddWindow(pauseWindow);
	}
	public void LoadFive()
	{
		OptionsWindow options = new OptionsWindow();		
		UIManager.GetInstance().AddWindow(options);
	}
	public void LoadSix()
	{
		ConfirmationWindow confirmWindow = new ConfirmationWindow();
		
		UIManager.GetInstance().AddWindow(confirmWindow);
		
	}
	public void LoadSeven()
	{
		GraveSummary railSummary = new GraveSummary();				
		UIManager.GetInstance().AddWindow(railSummary);
	}
	public void LoadEight()
	{
		TutorialManager.GetInstance().PrepareTutorial();
		_loadScreen.SetText("LOADING_GRAVEYARD4");
	}
	public void LoadNine()
	{
		// Waypoint sprites are created and shown only when cheats are allowed.
		if( GlobalVariables.ALLOW_CHEATS)
		{	
			WaypointToolManager.GetInstance().CreateWaypointSprites();
			WaypointToolManager.GetInstance().ToggleWaypointView();
		}
		PuzzleManager.GetInstance().CreateAdjacentPoints();
		
		// Every station in StationManager gets its particles here.
		for(int i=0;i<StationManager.GetInstance()._stationList.Count;i++)
		{
			StationManager.GetInstance()._stationList[i].CreateParticles();
		}
	}
	public void LoadTen()
	{
		InteriorBackground.GetInstance().SetupMorningAssets();
		
        Resources.UnloadUnusedAssets();
        System.GC.Collect(0);

		// Sets the popup type ahead of the entrance state, which starts the popup's intro.
		LevelPopup.GetInstance().SetType(LevelPopupType.START_POPUP);

		if(_stateFinishedEvent != null)
		{
			// Completion is signalled from inside the last step, during this Update call.
			_stateFinishedEvent();
		}
	}
}
