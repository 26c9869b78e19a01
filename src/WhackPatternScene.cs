/*
 * Drives a whack-style scene as a state machine. Awake sets the current scene type, creates a
 * loading screen, registers the scene on the MAINGAME input layer, builds the LOADING, ENTRY, PLAY
 * and END states and loads the town background. Input and per-frame updates go to whichever state
 * _gameStateType names. The load state calls FinishedLoading, which starts ENTRY, and the entrance
 * state calls FinishedEntrance, which may hand off to a tutorial. TutorialEnded starts PLAY and
 * hooks the HUD timer and ZombieManager to EndLevel, which starts END. CheckCheats adds debug keys
 * when GlobalVariables.ALLOW_CHEATS is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class WhackPatternScene : MonoBehaviour, InputHandler
{
	//===============================================================
	//Private constants
	//===============================================================
	private const int _WHACK_TUTORIAL = 35;
	
	//===============================================================
	//Public variables
	//===============================================================
	public GameStateType _gameStateType;
	/// <summary>
	/// Maps each state type to its state object. Every input and Update call indexes it with
	/// _gameStateType, so each value that field takes must have an entry here.
	/// </summary>
	public Dictionary<GameStateType, GameState> _gameStates;
	//===============================================================
	//Private variables
	//===============================================================
	private InputManager _inputManager;
	private InteriorBackground _background;
	/// <summary>
	/// Shared between Awake and the load state; FinishedLoading clears the state's reference before
	/// destroying it.
	/// </summary>
	private Loading _loadScreen;
	//===============================================================
	//Sample game state switching
	//===============================================================
	void Awake()
	{
		// Forces LevelManager to report this scene type when it does not already, before the
		// camera is prepared.
		if (LevelManager.GetInstance()._currentScene != SceneType.WHACK_ZOMBIE_PATTERN)
		{
			LevelManager.GetInstance()._currentScene = SceneType.WHACK_ZOMBIE_PATTERN;
		}
		AppManager.GetInstance().PrepareCameraForScene();
		_loadScreen = new Loading(2);
		_loadScreen.SetFrame(1);	
		_loadScreen.SetText("LOADING_GRAVEYARD1");
		_inputManager = InputManager.GetInstance();
		// The scene itself is the MAINGAME input handler and forwards each event to the active
		// state.
		_inputManager.PushLayer(eInputLayers.MAINGAME, this, LayerControl.PROCESS_THIS_LAYER_IF_HIT);
		SetupGameStates();
		SetupBackground();
		
	}
	
	private void SetupGameStates()
	{
		_gameStates = new Dictionary<GameStateType, GameState>();
		_gameStateType = GameStateType.LOADING;
		WhackPatternLoadState loadState = new WhackPatternLoadState();
		loadState._stateFinishedEvent = new WhackPatternLoadState.StateFinishedEvent(FinishedLoading);
		loadState._loadScreen = _loadScreen;
		// Only the load state is started here; the other states are started by the callbacks as
		// the machine switches to them.
		loadState.Start();
		_gameStates.Add(GameStateType.LOADING, loadState);
		
		WhackPatternEntranceState entranceState = new WhackPatternEntranceState();
		entranceState._stateFinishedEvent = new WhackPatternEntranceState.StateFinishedEvent(FinishedEntrance);
		_gameStates.Add(GameStateType.ENTRY, entranceState);
		
		WhackPatternPlayState playState = new WhackPatternPlayState();
		_gameStates.Add(GameStateType.PLAY, playState);
		
		WhackPatternEndState endState = new WhackPatternEndState();
		_gameStates.Add(GameStateType.END, endState);
	}
	
	private void SetupBackground()
	{
		_background = InteriorBackground.GetInstance();
		// The background name is town plus the town data ID, so ID 3 loads town3.
		string backgroundName = "town" + LevelManager.GetInstance()._townData._ID;
		_background.Load(backgroundName, false);
	}
	
	void SetupWhackHelper()
	{
		MicrogameManager.GetInstance().LoadWhackHelper(LevelManager.GetInstance()._townID);
		InputManager.GetInstance().PushLayer(eInputLayers.UI, MicrogameManager.GetInstance().GetWhackHelper(), LayerControl.PROCESS_BELOW_LAYERS);
	}
	//===============================================================
	//End game functions
	//===============================================================
	public bool MouseDown(float x, float y)
	{
		// Passes the active state's result back to the caller.
		return _gameStates[_gameStateType].MouseDown(x, y);
	}
	
	public bool MouseUp(float x, float y)
	{
		return _gameStates[_gameStateType].MouseUp(x, y);
	}
	
	public void MouseMove(float x, float y)
	{
		_gameStates[_gameStateType].MouseMove(x, y);
	}
	
	public bool ClickedButton(KeyCode keycode)
	{
		// Escape is reported as handled and nothing else is done with it; any other key returns
		// false.
		if (keycode == KeyCode.Escape)
		{
			return true;
		}
		return false;
	}
	
	public void FinishedLoading()
	{
		// _gameStateType is still LOADING when this runs, so the cast targets the state that
		// raised the callback.
		WhackPatternLoadState loadState = (WhackPatternLoadState)_gameStates[_gameStateType];
		loadState._loadScreen = null;
		_loadScreen.Destroy();
		
		// ENTRY is started and the game start sound played only after the loading screen is gone.
		_gameStateType = GameStateType.ENTRY;
		_gameStates[_gameStateType].Start();
		AppManager.GetInstance().PlaySFX("gamestart", false);
	}
	
	public void FinishedEntrance()
	{
		//the trigger only gets returned when the player olds the tutorial. otherwise, the tutorial has already been done
		if (TutorialManager.GetInstance().TriggerGraveyardTutorial(_WHACK_TUTORIAL))
		{
			// When a tutorial is triggered, its end event goes to TutorialEnded, so play starts
			// only after that tutorial ends.
			TutorialManager.GetInstance()._endTutorialEvent = new TutorialManager.EndTutorialEvent(TutorialEnded);
			//set the trigger to null so that when start is called, it does NOT call Start on the tutorialnode.
			//It gets called when user holds the tutorial, like all other TutorialManager.Trigger..() methods
			WhackPatternEntranceState entryState = (WhackPatternEntranceState)_gameStates[_gameStateType];
			entryState._stateFinishedEvent = null;
		}
		// With no current tutorial, play starts right away instead of waiting for the end event.
		if (TutorialManager.GetInstance()._currentTutorial == null)
		{
			TutorialEnded();
		}
	}
	
	public void TutorialEnded()
	{
		// PLAY is started first, then both the HUD time-out and ZombieManager's finished event are
		// routed to EndLevel.
		_gameStateType = GameStateType.PLAY;
		_gameStates[_gameStateType].Start();
		
		// The cast needs the current HUD window to be a WhackHud.
		WhackHud whackHud = (WhackHud)UIManager.GetInstance().GetWindow(UI_Type.HUD);
		whackHud._endTimeEvent = new WhackHud.EndTimeEvent(TimeEnded);
		ZombieManager.GetInstance()._finishedEvent = new ZombieManager.FinishedEvent(EndLevel);
	}
	
	public void TimeEnded()
	{
		EndLevel();
	}
	
	
	public void EndLevel()
	{
		// A total score above zero plays the game end sound; zero or less plays the fail sound.
		if (LevelManager.GetInstance()._totalScore > 0)
		{
			AppManager.GetInstance().PlaySFX("game_end", false);
		}
		else
		{
			AppManager.GetInstance().PlaySFX("level_fail", false);
		}
		// END is entered from both the time-out and the ZombieManager finish.
		_gameStateType = GameStateType.END;
		_gameStates[_gameStateType].Start();
	}
	
	//===============================================================
	//Main gameloop
	//===============================================================
	
	// Called once per frame
	void Update()
	{
		// Controls are updated before the active state's Update gets this frame's delta time.
		_inputManager.UpdateControls();
		float dt = Time.deltaTime;
		_gameStates[_gameStateType].Update(dt);
		CheckCheats();
	}
	
	
	public void CheckCheats()
	{
		// The debug keys below work only while ALLOW_CHEATS is true. Each one fires on key release
		// or on AppManager's matching cheat key.
		if (!GlobalVariables.ALLOW_CHEATS)
			return;
		if (Input.GetKeyUp(KeyCode.F) || AppManager.GetInstance().GetCheatKey("F"))
		{
		}

		
		if (Input.GetKeyUp(KeyCode.I) || AppManager.GetInstance().GetCheatKey("I"))
		{
			InputManager.GetInstance().PrintLayers();
		}

		if (Input.GetKeyUp(KeyCode.M) || AppManager.GetInstance().GetCheatKey("M"))
		{
			// M logs the main character's current state.
			MainCharState state = Singleton.GetInstance()._mainCharacter._state;
			Debug.Log("Main Char state: " + state.ToString());
		}
		
		//turn off the ZOMBIE! string
		if (Input.GetKeyUp(KeyCode.O) || AppManager.GetInstance().GetCheatKey("O"))
		{
			// O hides the text on every zombie in ZombieManager's list.
			for (int i = 0; i < ZombieManager.GetInstance()._zombieList.Count; i++)
				ZombieManager.GetInstance()._zombieList[i].SetTextVisible(false);
		}
		
		//turn on the patience bar
		if (Input.GetKeyUp(KeyCode.P) || AppManager.GetInstance().GetCheatKey("P"))
		{
			for (int i = 0; i < ZombieManager.GetInstance()._zombieList.Count; i++)
			{
				// P switches each zombie's text to patience and shows it.
				ZombieManager.GetInstance()._zombieList[i].SetTextPatience();
				ZombieManager.GetInstance()._zombieList[i].SetTextVisible(true);
			}
		}
		
		//spedd time up
		if (Input.GetKeyUp(KeyCode.S) || AppManager.GetInstance().GetCheatKey("S"))
		{
			// S toggles time: any scale above 1 goes back to 1, otherwise it becomes 4.
			if(Time.timeScale > 1f)
				Time.timeScale = 1f;
			else
				Time.timeScale = 4f;
		}
		
		//zombie path points
		if (Input.GetKeyUp(KeyCode.W) || AppManager.GetInstance().GetCheatKey("W"))
		{
			// W toggles the waypoint view.
			WaypointToolManager.GetInstance().ToggleWaypointView();
		}
		
		/// this is a cheat to decrement the patience on whatever zombie we're currently hovering
		if (Input.GetKeyUp(KeyCode.Minus) || AppManager.GetInstance().GetCheatKey("-"))
		{
			// Input.mousePosition is in screen pixels, so GetHoveredZombie receives screen
			// coordinates.
			Zombie z = ZombieManager.GetInstance().GetHoveredZombie(Input.mousePosition.x, Input.mousePosition.y);
			if (z != null)
			{
				z._patienceHalo.DecrementPatience();
			}
		}
		
		/// this is a cheat to increment the patience on whatever zombie we're currently hovering
		if (Input.GetKeyUp(KeyCode.Plus) || AppManager.GetInstance().GetCheatKey("+"))
		{
			Zombie z = ZombieManager.GetInstance().GetHoveredZombie(Input.mousePosition.x, Input.mousePosition.y);
			if (z != null)
			{
				z._patienceHalo.IncrementPatience(1);
			}
		}
		
		if (Input.GetKeyUp (KeyCode.Z) || AppManager.GetInstance().GetCheatKey("Z"))
		{
			// Z logs each zombie's index and state.
			for (int i = 0; i < ZombieManager.GetInstance()._zombieList.Count; i++)
				Debug.Log (i + ".  " + ZombieManager.GetInstance()._zombieList[i]._state);
		}
		
	}
	
	//===============================================================
	//Cleanup
	//===============================================================
	void OnDisable()
	{
		// Disabling resets shared singletons and clears the UI before the state dictionary is
		// emptied.
		Singleton.GetInstance().SinglesReset();
		
		UIManager.GetInstance().Clear();
		if (_gameStates != null)
				_gameStates.Clear();
	}

}
