/*
 * Drives a whack scene as a state machine, with LOADING, ENTRY, PLAY and END states kept in a
 * dictionary. Input and per-frame updates go to whichever state _gameStateType selects. Awake
 * builds a loading screen, registers the scene on the MAINGAME input layer, creates the states,
 * loads the town background and pushes a helper from MicrogameManager onto the UI layer. The load
 * state calls FinishedLoading, the entrance state calls FinishedEntrance, and TutorialEnded starts
 * play and hooks the HUD timer and ZombieManager to EndLevel, which starts END. OnDisable stops
 * every state and releases the shared objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class WhackScene : MonoBehaviour, InputHandler
{
	//===============================================================
	//Private constants
	//===============================================================
	private const int _WHACK_TUTORIAL = 14;
	
	//===============================================================
	//Public variables
	//===============================================================
	public GameStateType _gameStateType;
	/// <summary>
	/// Keyed by state type. Each MouseDown, MouseUp, MouseMove and Update call indexes it with
	/// _gameStateType, so every value that field takes must be present.
	/// </summary>
	public Dictionary<GameStateType, GameState> _gameStates;
	//===============================================================
	//Private variables
	//===============================================================
	private InputManager _inputManager;
	/// <summary>
	/// Kept from Awake so Update can call UpdateSpriters each frame and OnDisable can destroy it.
	/// </summary>
	private InteriorBackground _background;
	private Loading _loadScreen;
	//===============================================================
	//Sample game state switching
	//===============================================================
	void Awake()
	{
		AppManager.GetInstance().PrepareCameraForScene();
		_loadScreen = new Loading(2);
		_loadScreen.SetFrame(1);	
		_loadScreen.SetText("LOADING_GRAVEYARD1");
		_inputManager = InputManager.GetInstance();
		// The scene becomes the MAINGAME handler before the states exist. The helper pushed later
		// in SetupWhackHelper goes on the UI layer instead.
		_inputManager.PushLayer(eInputLayers.MAINGAME, this, LayerControl.PROCESS_THIS_LAYER_IF_HIT);
		SetupGameStates();
		SetupBackground();
		SetupWhackHelper();
	}
	
	private void SetupGameStates()
	{
		_gameStates = new Dictionary<GameStateType, GameState>();
		_gameStateType = GameStateType.LOADING;
		WhackLoadState loadState = new WhackLoadState();
		loadState._stateFinishedEvent = new WhackLoadState.StateFinishedEvent(FinishedLoading);
		loadState._loadScreen = _loadScreen;
		// Only LOADING is started now; ENTRY, PLAY and END are started by the callbacks when the
		// machine switches to them.
		loadState.Start();
		_gameStates.Add(GameStateType.LOADING, loadState);
		
		WhackEntranceState entranceState = new WhackEntranceState();
		// This delegate lets the entrance state hand control back; FinishedEntrance clears it
		// again when a tutorial takes over.
		entranceState._stateFinishedEvent = new WhackEntranceState.StateFinishedEvent(FinishedEntrance);
		_gameStates.Add(GameStateType.ENTRY, entranceState);
		
		WhackPlayState playState = new WhackPlayState();
		_gameStates.Add(GameStateType.PLAY, playState);
		
		WhackEndState endState = new WhackEndState();
		_gameStates.Add(GameStateType.END, endState);
	}
	
	private void SetupBackground()
	{
		_background = InteriorBackground.GetInstance();
		string backgroundName = "town" + LevelManager.GetInstance()._townData._ID;
		_background.Load(backgroundName, false);
	}
	
	void SetupWhackHelper()
	{
		// The helper is chosen by the current town ID and is loaded before GetWhackHelper is read
		// for the input layer.
		MicrogameManager.GetInstance().LoadWhackHelper(LevelManager.GetInstance()._townID);
		InputManager.GetInstance().PushLayer(eInputLayers.UI, MicrogameManager.GetInstance().GetWhackHelper(), LayerControl.PROCESS_BELOW_LAYERS);
	}
	//===============================================================
	//End game functions
	//===============================================================
	public bool MouseDown(float x, float y)
	{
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
		// Escape is claimed and otherwise ignored; any other key returns false.
		if (keycode == KeyCode.Escape)
		{
			return true;
		}
		return false;
	}
	
	public void FinishedLoading()
	{
		// _gameStateType is still LOADING here, so the cast targets the state that raised the
		// callback. Its screen reference is dropped before the screen is destroyed.
		WhackLoadState loadState = (WhackLoadState)_gameStates[_gameStateType];
		loadState._loadScreen = null;
		_loadScreen.Destroy();
		
		_gameStateType = GameStateType.ENTRY;
		_gameStates[_gameStateType].Start();
	}
	
	public void FinishedEntrance()
	{
		//the trigger only gets returned when the player olds the tutorial. otherwise, the tutorial has already been done
		if (TutorialManager.GetInstance().TriggerGraveyardTutorial(_WHACK_TUTORIAL))
		{
			TutorialManager.GetInstance()._endTutorialEvent = new TutorialManager.EndTutorialEvent(TutorialEnded);
			//set the trigger to null so that when start is called, it does NOT call Start on the tutorialnode.
			//It gets called when user holds the tutorial, like all other TutorialManager.Trigger..() methods
			WhackEntranceState entryState = (WhackEntranceState)_gameStates[_gameStateType];
			entryState._stateFinishedEvent = null;
		}
		// With no current tutorial, play starts at once; otherwise TutorialEnded waits for the end
		// event set above.
		if (TutorialManager.GetInstance()._currentTutorial == null)
		{
			TutorialEnded();
		}
	}
	
	public void TutorialEnded()
	{
		// Both the HUD time-out and ZombieManager's finished event lead to END. The HUD cast needs
		// the current HUD window to be a WhackHud.
		_gameStateType = GameStateType.PLAY;
		_gameStates[_gameStateType].Start();
		
		WhackHud whackHud = (WhackHud)UIManager.GetInstance().GetWindow(UI_Type.HUD);
		whackHud._endTimeEvent = new WhackHud.EndTimeEvent(TimeEnded);
		ZombieManager.GetInstance()._finishedEvent = new ZombieManager.FinishedEvent(EndLevel);
	}
	
	public void TimeEnded()
	{
		// On time-out, ZombieManager is told the whack ended before END starts. A ZombieManager
		// finish calls EndLevel directly, without this step.
		ZombieManager.GetInstance().WhackEnded();
		EndLevel();
	}
	
	
	public void EndLevel()
	{
		//the end sound is handled in ZombieManager
		_gameStateType = GameStateType.END;
		_gameStates[_gameStateType].Start();
	}
	
	//===============================================================
	//Main gameloop
	//===============================================================
	
	// Called once per frame
	void Update()
	{
		_inputManager.UpdateControls();
		float dt = Time.deltaTime;
		_gameStates[_gameStateType].Update(dt);
		CheckCheats();
		// Runs every frame in every state, including LOADING, after the debug keys are checked.
		_background.UpdateSpriters();
	}
	
	
	public void CheckCheats()
	{
		// The debug keys below work only when ALLOW_CHEATS is true. Each fires on key release or
		// on AppManager's matching cheat key.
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
			MainCharState state = Singleton.GetInstance()._mainCharacter._state;
			MainChar_MoveType movetype = Singleton.GetInstance()._mainCharacter._moveType;
			// M logs the main character's state and move type together.
			Debug.Log("Main Char state: " + state.ToString() + "    movetype: " + movetype.ToString());
		}
		
		//turn off the ZOMBIE! string
		if (Input.GetKeyUp(KeyCode.O) || AppManager.GetInstance().GetCheatKey("O"))
		{
			for (int i = 0; i < ZombieManager.GetInstance()._zombieList.Count; i++)
				ZombieManager.GetInstance()._zombieList[i].SetTextVisible(false);
		}
		
		//turn on the patience bar
		if (Input.GetKeyUp(KeyCode.P) || AppManager.GetInstance().GetCheatKey("P"))
		{
			for (int i = 0; i < ZombieManager.GetInstance()._zombieList.Count; i++)
			{
				ZombieManager.GetInstance()._zombieList[i].SetTextPatience();
				ZombieManager.GetInstance()._zombieList[i].SetTextVisible(true);
			}
		}
		
		//spedd time up
		if (Input.GetKeyUp(KeyCode.S) || AppManager.GetInstance().GetCheatKey("S"))
		{
			// S toggles between normal speed and four times speed.
			if(Time.timeScale > 1f)
				Time.timeScale = 1f;
			else
				Time.timeScale = 4f;
		}
		
		//zombie path points
		if (Input.GetKeyUp(KeyCode.W) || AppManager.GetInstance().GetCheatKey("W"))
		{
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
			for (int i = 0; i < ZombieManager.GetInstance()._zombieList.Count; i++)
				Debug.Log (i + ".  " + ZombieManager.GetInstance()._zombieList[i]._state);
		}
		
	}
	
	//===============================================================
	//Cleanup
	//===============================================================
	void OnDisable()
	{
		// Sounds stop and each state is stopped before the dictionary is cleared. Then the
		// background is destroyed, and singletons and UI are reset.
		AppManager.GetInstance().StopAllSounds();
		foreach (GameStateType stateType in _gameStates.Keys)
		{
			_gameStates[stateType].Stop();
		}
		_inputManager = null;
		_gameStates.Clear();
		_background.Destroy();
		_background = null;
		_loadScreen = null;
		Singleton.GetInstance().SinglesReset();
		
		UIManager.GetInstance().Clear();
	}

}
