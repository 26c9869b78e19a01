/*
 * Prepares a rail defense level in eleven steps spread over frames, each step run by
 * DoLoadFunction at index _loadCount. Update asks UpdateTimer whether to wait, then runs one step,
 * advances the counter and shows it as the load screen's frame. Zombies for the selected queue are
 * loaded in three growing batches, followed by the HUD, windows, cart, tutorial and power-ups.
 * Step 10 sets up the morning background and the start popup and raises _stateFinishedEvent.
 */
using UnityEngine;
using System.Collections.Generic;

public class RailLoadState: GameState 
{
   	public StateFinishedEvent 	_stateFinishedEvent;
	public Loading				_loadScreen;
	
	private float				_loadDelay = 0.2f;
	private float				_timer;
	private int					_loadCount;
	/// <summary>
	/// Length of the selected zombie queue. It is read in LoadOne and reused by the next two steps.
	/// </summary>
	private int					_numQueueCount;
	private List<LoadDelegates>	_loadDelegateList;
	private delegate void		LoadDelegates();
	
	public delegate void 		StateFinishedEvent ();
	
	public RailLoadState()
	{		

	}
	public string 	GetName(){return "RailLoadState";}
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
		AppManager.GetInstance().PlayBGM("town" + LevelManager.GetInstance()._townID, true);
		// Town 9 gets its own ambient loop, while every other town layers two loops.
		if(LevelManager.GetInstance()._townID == 9)
		{
			AppManager.GetInstance().PlaySFX("ambient_slingshot B_hawaii",true);
		}
		else
		{
			AppManager.GetInstance().PlaySFX("outdoor",true);
			AppManager.GetInstance().PlaySFX("ambient_slingshot B",true);
		}
	}
	
	public void 	Stop()
	{
		
	}
	
	public void Update(float delta)
	{
		// While UpdateTimer reports a wait, neither a step nor the frame counter advances.
		if(UpdateTimer(delta))
		{
			return;
		}
		
		DoLoadFunction();
		
		// The counter stops at 11, one past the last index, so once finished DoLoadFunction
		// returns at once.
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
		// Only counts 3 to 9 are spaced by _loadDelay; the others run one step per frame.
		if(_loadCount < 10 && _loadCount > 2)
		{
			_timer += delta;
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
		LevelManager.GetInstance().LoadCurrentLevelData();
	}
	
	private void LoadOne()
	{
		ZombieManager.GetInstance().Initialize();
		// The queue must be selected before this step, because its length sizes all three zombie
		// batches.
		_numQueueCount = LevelManager.GetInstance()._selectedQueueData._zombieQueue.Count;
		// The argument grows across three steps with integer division: a queue of 10 passes 3
		// here, then 6, then 10.
		ZombieManager.GetInstance().LoadSeveralZombies(_numQueueCount/3);
		_loadScreen.SetText("LOADING_GRAVEYARD2");
		
	}
	
	private void LoadTwo()
	{
		// Multiplying before dividing keeps precision: 10*2/3 gives 6, whereas 10/3*2 would give
		// 4.
		ZombieManager.GetInstance().LoadSeveralZombies(_numQueueCount*2/3);		
	}
	
	private void LoadThree()
	{
		// The last batch passes the full queue length.
		ZombieManager.GetInstance().LoadSeveralZombies(_numQueueCount);
		_loadScreen.SetText("LOADING_GRAVEYARD3");
	}
	
	private void LoadFour()
	{
		WhackHud hud = new WhackHud();
		UIManager.GetInstance().AddWindow(hud);
		hud.UpdateScore();
	}
	
	private void LoadFive()
	{
		PauseWindow pauseWindow = new PauseWindow(false);
		UIManager.GetInstance().AddWindow(pauseWindow);
		
		OptionsWindow options = new OptionsWindow();		
		UIManager.GetInstance().AddWindow(options);
	}
	
	private void LoadSix()
	{
		ConfirmationWindow confirmWindow = new ConfirmationWindow();
		UIManager.GetInstance().AddWindow(confirmWindow);
		
		GraveSummary railSummary = new GraveSummary();		
		
		UIManager.GetInstance().AddWindow(railSummary);
	}
	
	private void LoadSeven()
	{
		SlingShotUI ui = new SlingShotUI();
		UIManager.GetInstance().AddWindow(ui);
		
		// Creates the cart that RailEntranceState positions and RailEndState later idles.
		RailDefenseManager.GetInstance().CreateRailCart();
	}
	
	private void LoadEight()
	{
		TutorialManager.GetInstance().PrepareTutorial();
		
		RailDefenseManager.GetInstance().PrepareLevelStart();
		_loadScreen.SetText("LOADING_GRAVEYARD4");
	}
	
	private void LoadNine()
	{
		// Waypoint sprites appear only when cheats are allowed.
		if(GlobalVariables.ALLOW_CHEATS)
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
		InteriorBackground.GetInstance().AssignChildToParent("glow_morning_1","sky");
        Resources.UnloadUnusedAssets();
        System.GC.Collect(0);
		LevelPopup.GetInstance().SetType(LevelPopupType.START_POPUP);

		// Fires during this Update call from inside the last step.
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
