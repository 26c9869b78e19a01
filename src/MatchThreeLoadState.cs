/*
 * Builds a match-three level in eleven steps spread over several frames while a loading screen
 * counts along. Start queues the steps and switches the music. Each Update asks UpdateTimer
 * whether to wait, runs the step at _loadCount through DoLoadFunction, advances the counter and
 * hands it to the load screen as its frame. Steps 0 to 3 run on consecutive frames, steps 4 to 9
 * wait about 0.2 seconds each, and step 10 follows on the next frame and raises
 * _stateFinishedEvent.
 */
using UnityEngine;
using System.Collections.Generic;

public class MatchThreeLoadState: GameState 
{
   	/// <summary>
   	/// Raised from LoadTen after the last step runs; when it is null, nothing is called.
   	/// </summary>
   	public StateFinishedEvent 	_stateFinishedEvent;
	/// <summary>
	/// Gets the step counter as its frame number, and status text keys from steps two, five and
	/// eight.
	/// </summary>
	public Loading				_loadScreen;
	
	private float				_loadDelay = 0.2f;
	/// <summary>
	/// Seeded with _loadDelay in Start, so step 3, the first timed step, passes at once: any
	/// positive delta pushes the timer past 0.2.
	/// </summary>
	private float				_timer;
	/// <summary>
	/// Index of the next step to run. It climbs from 0 to 11 and stays at 11 once every step has
	/// run.
	/// </summary>
	private int					_loadCount;
	private List<LoadDelegates>	_loadDelegateList;
	private delegate void		LoadDelegates();
	
	public delegate void 		StateFinishedEvent ();
	
	public MatchThreeLoadState()
	{		

	}
	public string 	GetName(){return "MatchThreeLoadState";}
	public void 	Start()
	{	
		_loadDelay = 0.2f;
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
		// The track name is "town" followed by the town ID, so town 3 plays "town3".
		AppManager.GetInstance().PlayBGM("town" + LevelManager.GetInstance()._townID, true);
	}
	
	public void 	Stop()
	{
		
	}
	
	public void Update(float delta)
	{
		// A true result means the step spacing has not elapsed yet, so nothing runs or advances
		// this frame.
		if(UpdateTimer(delta))
		{
			return;
		}
		
		DoLoadFunction();
		
		// Caps the counter at 11, one past the last list index, so later frames run nothing and
		// keep showing the final frame.
		if(_loadCount <= 10)
		{
			_loadCount++;
		}
		
		if(_loadScreen != null)
		{  
			_loadScreen.SetFrame(_loadCount);
		}
	}
	
	public void DoLoadFunction()
	{
		// Guards the list index: once all eleven steps have run, this returns without calling
		// anything.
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
		// Only counts 3 to 9 are throttled. Counts 0 to 2 and 10 or more return false at once,
		// giving one step per frame.
		if(_loadCount < 10 && _loadCount > 2)
		{
			_timer += delta;
			// At 60 fps, where delta is about 0.0167, roughly 13 frames pass before the timer
			// exceeds 0.2 and resets, and that lets one step through.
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
	
	private void LoadZero()
	{
		// Runs as the very first step, ahead of every Prepare call in the later steps.
		MatchThreeManager.GetInstance().LoadLevel(LevelManager.GetInstance()._townID);
		AppManager.GetInstance().PlaySFX(MatchThreeManager.GetInstance().GetAmbientSound(),true);
	}
	
	private void LoadOne()
	{
		MatchThreeManager.GetInstance().PrepareRecap();
		PauseWindow pauseWindow = new PauseWindow(true);
		UIManager.GetInstance().AddWindow(pauseWindow);
	}
	
	private void LoadTwo()
	{
		MatchThreeHud hud = new MatchThreeHud();
		UIManager.GetInstance().AddWindow(hud);
		ConfirmationWindow confirmWindow = new ConfirmationWindow();
		UIManager.GetInstance().AddWindow(confirmWindow);
		_loadScreen.SetText("LOADING_MATCHTHREE2");
	}
	
	private void LoadThree()	
	{
		MatchThreeManager.GetInstance().PrepareGrid();
	}
	
	private void LoadFour()
	{
		MatchThreeManager.GetInstance().PrepareTrack();
	}
	
	private void LoadFive()
	{
		MatchThreeManager.GetInstance().PrepareHealthBars();
		OptionsWindow options = new OptionsWindow();
		options._ingame = true;
		UIManager.GetInstance().AddWindow(options);
		_loadScreen.SetText("LOADING_MATCHTHREE3");
	}
	
	private void LoadSix()
	{
		MatchThreeManager.GetInstance().PrepareHeroes();
	}
	
	private void LoadSeven()
	{
		MatchThreeManager.GetInstance().PrepareManiac();
		MatchThreeManager.GetInstance().PrepareZombies();		
	}
	
	private void LoadEight()
	{
		MatchThreeManager.GetInstance().PrepareBackground();
		_loadScreen.SetText("LOADING_MATCHTHREE4");
	}
	
	private void LoadNine()
	{
		MatchThreeManager.GetInstance().PrepareProjectiles();
	}
	
	private void LoadTen()
	{
		TutorialManager.GetInstance().PrepareTutorial();
		MatchThreeManager.GetInstance().PrepareGridCamera();
        
        // Starts unloading assets that nothing references any more and collects generation 0
        // before control moves on.
        Resources.UnloadUnusedAssets();
        System.GC.Collect(0);
        
		// The finish is signalled from inside the last step, so the handler runs during this
		// Update call, before the counter moves to 11.
		if(_stateFinishedEvent != null)
		{
			_stateFinishedEvent();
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
		return false;
	}
	public bool MouseUp(float x,float y)
	{
		return false;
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
}
