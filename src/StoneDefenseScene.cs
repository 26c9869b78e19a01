/*
 * Runs a graveyard scene as a chain of states kept in a dictionary keyed by GameStateType, and
 * _gameStateType picks the one that gets input and per-frame updates. Awake registers the scene as
 * the main-game input layer, builds the states and starts loading at once. Callbacks then move
 * LOADING to ENTRY, through an optional tutorial, to PLAY and finally END. Each step sets
 * _gameStateType before calling Start on the new state, so later input and updates go to that
 * state. OnDisable stops every state and tears down the shared managers.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoneDefenseScene : MonoBehaviour, InputHandler
{
	/// <summary>
	/// Tutorial id passed to TriggerGraveyardTutorial when the entrance finishes.
	/// </summary>
	private const int _STONEDEF_TUTORIAL = 15;
	
	public GameStateType _gameStateType = GameStateType.NONE;
	/// <summary>
	/// The indexer throws for a key with no entry, so every value given to _gameStateType must have
	/// a state added here.
	/// </summary>
	public Dictionary<GameStateType,GameState> _gameStates = null;
	
	protected InputManager _inputManager = null;
	
	
	protected InteriorBackground _background = null;
	
	protected Loading _loadScreen = null;
	
	//Monobehavior calls
	//---------------------------------------------

	// Use this for initialization
	void Awake()
	{
		AppManager appManager = AppManager.GetInstance();
		appManager.PrepareCameraForScene();
		
		//Create the loading screen.
		_loadScreen= new Loading(2);
		_loadScreen.SetFrame(1);
		_loadScreen.SetText("LOADING_GRAVEYARD1");
		
		//Get the Input manager running
		_inputManager = InputManager.GetInstance();
		_inputManager.PushLayer(eInputLayers.MAINGAME,this,LayerControl.PROCESS_THIS_LAYER_IF_HIT);
		
		//Setup all the scene states.
		SetupGameStates();
		//Setup Background
		SetupBackground();
	}
	
	private void SetupGameStates()
	{
		_gameStates = new Dictionary<GameStateType, GameState>();
		
		//Loading state
		_gameStateType = GameStateType.LOADING;
		// Start runs before this state is added and before the other states exist, so loading
		// begins inside Awake.
		StoneLoadState self = new StoneLoadState();
		self._stateFinishedEvent = new StoneLoadState.StateFinishedEvent(FinishedLoading);
		self._loadScreen = _loadScreen;
		//At this point everything will load.
		self.Start();
		_gameStates.Add(GameStateType.LOADING,self);
		
		////Entrace state. 
		StoneEntraneState entrance = new StoneEntraneState();
		entrance._stateFinishedEvent = new StoneEntraneState.StateFinishedEvent(FinishedEntrance);
		_gameStates.Add(GameStateType.ENTRY,entrance);
		
		//The main game state.
		StonePlayState play = new StonePlayState();
		_gameStates.Add(GameStateType.PLAY,play);
		
		//The End state.
		StoneEndState end = new StoneEndState();
		_gameStates.Add(GameStateType.END,end);
	}
	
	private void SetupBackground()
	{
		_background = InteriorBackground.GetInstance();
		//Load background for the current town
		string s = "town"+LevelManager.GetInstance()._townData._ID;
		_background.Load(s,false);
	}
	
	
	//InputHandler
	//---------------------------------------------------------------------
	public bool MouseDown(float x,float y)
	{
		return _gameStates[_gameStateType].MouseDown(x,y);
	}
	
	public bool MouseUp(float x,float y)
	{
		return _gameStates[_gameStateType].MouseUp(x,y);
	}
	
	public void MouseMove(float x,float y)
	{
	 	_gameStates[_gameStateType].MouseMove(x,y);
	}
	
	public bool ClickedButton(KeyCode keycode)
	{
		// Escape is reported as handled and every other key as not handled.
		if(keycode == KeyCode.Escape) return true;
		return false;
	}
	
	
	//---------------------------------------------------------------
	
	public void FinishedLoading()
	{
		//Unload loading
		StoneLoadState state = (StoneLoadState)_gameStates[_gameStateType];
		// The state drops its reference first, so it no longer holds the screen that is destroyed
		// on the next step.
		state._loadScreen = null;
		
		//needed to introduce this to avoid having to use a callback.
		_loadScreen.Destroy();
		
		//setup next state
		_gameStateType = GameStateType.ENTRY;
		_gameStates[_gameStateType].Start();

		// The HUD end-of-life callback is wired only once loading has finished, and it routes
		// straight to EndLevel.
		StoneHud hud = (StoneHud)UIManager.GetInstance().GetWindow(UI_Type.HUD);
		hud._endLifeEvent = new StoneHud.EndLifeEvent(EndLevel);
		
		//Hide the graves
		StationManager.GetInstance().HideGraves();
	}
	
	
	public void FinishedEntrance()
	{
		// When the tutorial triggers, the entrance's finish callback is cleared and starting play
		// is left to the tutorial's end event.
		if( TutorialManager.GetInstance().TriggerGraveyardTutorial(_STONEDEF_TUTORIAL))
		{
			//trigger tutorial
			TutorialManager.GetInstance()._endTutorialEvent = new TutorialManager.EndTutorialEvent(TutorialEnded);
			
			StoneEntraneState state = (StoneEntraneState)_gameStates[_gameStateType];
			state._stateFinishedEvent = null;
		}
			
		//Make sure we start a game
		if(TutorialManager.GetInstance()._currentTutorial == null)
			TutorialEnded();

	}
	
	public void TutorialEnded()
	{
		StoneHud hud = (StoneHud)UIManager.GetInstance().GetWindow(UI_Type.HUD);
		hud._endTimeEvent = new StoneHud.EndTimeEvent(TimeEnded);
		
		// EndLevel has three routes: the HUD life event, the HUD time event through TimeEnded, and
		// this zombie manager event.
		ZombieManager.GetInstance()._finishedEvent = new ZombieManager.FinishedEvent(EndLevel);
		//Here is where the actual game starts
		
		_gameStateType = GameStateType.PLAY;
		_gameStates[_gameStateType].Start();
	}
	

	public void TimeEnded()
	{
		//we are done here!
		EndLevel();
	}
	
	public void EndLevel()
	{
		// Each call restarts the END state, so more than one of the end routes firing calls Start
		// again.
		_gameStateType = GameStateType.END;
		_gameStates[_gameStateType].Start();
		
		//Don't stop layer control. Otherwise we can't continue. 
	}

	// Update is called once per frame
	void Update()
	{
		_inputManager.UpdateControls();
		
		float dt = Time.deltaTime;
		// Time.deltaTime is scaled by Time.timeScale, so the S cheat also speeds up the state
		// updates.
		_gameStates[_gameStateType].Update(dt);
		
		CheckCheats();
	}
	
	public void CheckCheats()
	{
		if(!GlobalVariables.ALLOW_CHEATS)
			return;
		
		if(Input.GetKeyUp(KeyCode.F) || AppManager.GetInstance().GetCheatKey("F"))
		{
		}
		
		if(Input.GetKeyUp(KeyCode.I) || AppManager.GetInstance().GetCheatKey("I"))
		{
			InputManager.GetInstance().PrintLayers();
			
		}
		
		if(Input.GetKeyUp(KeyCode.M) || AppManager.GetInstance().GetCheatKey("M"))
		{
			//get state of main char
			MainCharState state = Singleton.GetInstance()._mainCharacter._state;
			Debug.Log("Main Char state: " + state);
			
		}
		
		if(Input.GetKeyUp(KeyCode.S) || AppManager.GetInstance().GetCheatKey("S"))
		{
			// Any scale above 1 resets to 1 and anything else becomes 4, so 1 becomes 4 and 4
			// becomes 1.
			if(Time.timeScale > 1) Time.timeScale = 1;
			else Time.timeScale = 4;
			
		}
		
		if(Input.GetKeyUp(KeyCode.W) || AppManager.GetInstance().GetCheatKey("W"))
		{
			WaypointToolManager.GetInstance().ToggleWaypointView();
		}
		
		if(Input.GetKeyUp(KeyCode.Minus) || AppManager.GetInstance().GetCheatKey("-"))
		{
			// Finds the zombie under the mouse pixel position; with none hovered the cheat does
			// nothing.
			Zombie zombie = ZombieManager.GetInstance().GetHoveredZombie(Input.mousePosition.x, Input.mousePosition.y);
			if(zombie != null)
			{
				zombie._patienceHalo.DecrementPatience();
			}
		
		}
		
		if(Input.GetKeyUp(KeyCode.Plus) || AppManager.GetInstance().GetCheatKey("+"))
		{
			Zombie zombie = ZombieManager.GetInstance().GetHoveredZombie(Input.mousePosition.x, Input.mousePosition.y);
			if(zombie != null)
			{
				zombie._patienceHalo.IncrementPatience(1);
			}
		
		}
		
		
		if(Input.GetKeyUp(KeyCode.Z) || AppManager.GetInstance().GetCheatKey("Z"))
		{
			for(int i=0;i<ZombieManager.GetInstance()._zombieList.Count;i++)
			{
				Debug.Log(i+".  "+ZombieManager.GetInstance()._zombieList[i]._state);
			}
		
		}
		
	}
	
	
	//Called when disable is called.
	void OnDisable()
	{
		AppManager.GetInstance().StopAllSounds();
		// Every state is stopped while it is still reachable, before the dictionary is cleared.
		foreach(GameStateType key in _gameStates.Keys)
			_gameStates[key].Stop();
		_inputManager = null;
		_gameStates.Clear();
		_background.Destroy();
		_background = null;
		
		_loadScreen = null;
		
		
		//Turn off Stone defense manager
		StoneDefenseManager.GetInstance().Destroy();
		
		// Reset runs after the scene's own objects are released, so singletons start fresh for the
		// next scene.
		Singleton.GetInstance().SinglesReset();
		
		UIManager.GetInstance().Clear();
	}
}
