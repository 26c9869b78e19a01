/*
 * Runs a rail defense level with a dictionary of load, entry, play and end GameState objects.
 * _gameStateType selects the state that gets Update with the frame's delta time and mouse input.
 * Finishing the load starts the entrance, hooks the HUD timer to EndLevel and plays a start sound.
 * Finishing the entrance may trigger a tutorial, after which TutorialEnded hooks ZombieManager's
 * finished event to EndLevel and starts play. The town background is loaded in Awake and released
 * in OnDisable, along with the states and managers.
 */
using UnityEngine;
using System.Collections.Generic;

public class RailDefenseScene : MonoBehaviour, InputHandler
{
	const int _STONEDEF_TUTORIALB = 37;
	
	public GameStateType _gameStateType;
	public Dictionary<GameStateType, GameState> _gameStates;
	
	InputManager _inputManager;
	InteriorBackground _background;
	
	Loading mThumbnail;

	void Awake()
	{		
		AppManager.GetInstance().PrepareCameraForScene();

		// Initialize Loading Screen
		mThumbnail = new Loading(Loading.ANIMATED);
		mThumbnail.SetFrame(Loading.LOADING);
		mThumbnail.SetText("LOADING_GRAVEYARD1");
        
		// Initialize Input
		_inputManager = InputManager.GetInstance();
		_inputManager.PushLayer( eInputLayers.MAINGAME, this, LayerControl.PROCESS_THIS_LAYER_IF_HIT );
		
		SetupGameStates();
		// The background reads LevelManager's _townData, so that must be set before this scene
		// wakes.
		SetupBackground();
	}
	
	void SetupGameStates()
	{
		_gameStates = new Dictionary<GameStateType, GameState>();
		
		_gameStateType = GameStateType.LOADING;
		RailLoadState loadState = new RailLoadState();
		loadState._stateFinishedEvent = new RailLoadState.StateFinishedEvent( FinishedLoading);
		loadState._loadScreen = mThumbnail;
		loadState.Start();
		
		_gameStates.Add( GameStateType.LOADING, loadState );
		
		RailEntranceState entranceState = new RailEntranceState();
		entranceState._stateFinishedEvent = new RailEntranceState.StateFinishedEvent( FinishedEntrance);
				
		_gameStates.Add( GameStateType.ENTRY, entranceState );
		
		RailPlayState playState = new RailPlayState();
		
		_gameStates.Add( GameStateType.PLAY, playState );
		
		RailEndState endState = new RailEndState();
		
		_gameStates.Add( GameStateType.END, endState );
		
	}
	
	void SetupBackground()
	{
		_background = InteriorBackground.GetInstance();
		
		// For town ID 2 this loads "town2".
		string bgid = "town" + LevelManager.GetInstance()._townData._ID;
		_background.Load( bgid , false);
	}
	
	public void FinishedLoading()
	{
		
		// The cast relies on the load state still being current when it calls FinishedLoading.
		RailLoadState state = (RailLoadState)_gameStates[_gameStateType];
		state._loadScreen = null;
		mThumbnail.Destroy();
		
        _gameStateType = GameStateType.ENTRY;
        _gameStates[_gameStateType].Start();
        // The HUD timer is hooked here, before the entrance and play run, rather than in
        // TutorialEnded as in the puzzle scene. A null window or a non-WhackHud window throws.
        WhackHud ui_hud = (WhackHud)UIManager.GetInstance().GetWindow(UI_Type.HUD);
        ui_hud._endTimeEvent = new WhackHud.EndTimeEvent( EndLevel );
        AppManager.GetInstance().PlaySFX( "gamestart", false);
        
        
		
	}
	
	public void FinishedEntrance()
	{

		if( TutorialManager.GetInstance().TriggerGraveyardTutorial( _STONEDEF_TUTORIALB ))
		{
			TutorialManager.GetInstance()._endTutorialEvent = new TutorialManager.EndTutorialEvent(TutorialEnded);
			
			// _gameStateType is still ENTRY here, so this clears the entrance state's finish
			// callback while the tutorial decides when play begins.
			RailEntranceState state = (RailEntranceState)_gameStates[_gameStateType];
			state._stateFinishedEvent = null;
		}
		
		// Play starts at once if the tutorial did not trigger or none is current.
		if( TutorialManager.GetInstance()._currentTutorial == null )
		{
			TutorialEnded();
		}
	}
	
	public void TutorialEnded()
	{
		// ZombieManager's callback is hooked before play starts, so it is in place from the first
		// play update.
		ZombieManager.GetInstance()._finishedEvent = new ZombieManager.FinishedEvent( EndLevel );
		
		_gameStateType = GameStateType.PLAY;
		_gameStates[_gameStateType].Start();
	}
	
	
	
	
	/// <summary>
	/// Passes straight through to EndLevel with no extra work.
	/// </summary>
	public void TimeEnded()
	{
		EndLevel();
	}
	
	
	public void EndLevel()
	{
		// Either the HUD timer or ZombieManager can call this, and each call starts the end state
		// again.
		_gameStateType = GameStateType.END;
		_gameStates[_gameStateType].Start();
	}
	
	// Update is called once per frame
	void Update ()
	{
		_inputManager.UpdateControls();
		float deltaTime = Time.deltaTime;
		
		_gameStates[_gameStateType].Update( deltaTime );
		
		CheckCheats();
	} 
	
	#region input_event_handlers
	public bool MouseDown( float x, float y )
	{
		return _gameStates[_gameStateType].MouseDown( x, y );
	}
	
	public bool MouseUp( float x, float y )
	{
		return _gameStates[_gameStateType].MouseUp( x, y );
	}
	
	public void MouseMove( float x, float y )
	{
		_gameStates[_gameStateType].MouseMove( x, y );
	}
	
	public bool ClickedButton( KeyCode keycode )
	{
		if( keycode == KeyCode.Escape )
		{
			return true;
		}
		return false;
	}
	
	#endregion
	
	public void CheckCheats()
	{
		if( !GlobalVariables.ALLOW_CHEATS )
		{
			return;
		}

		if( Input.GetKeyUp( KeyCode.I ) || AppManager.GetInstance().GetCheatKey("I") )
		{
			InputManager.GetInstance().PrintLayers();
		}
		
		if( Input.GetKeyUp( KeyCode.S ) || AppManager.GetInstance().GetCheatKey("S") )
		{
			if( Time.timeScale > 1.0f )
			{
				Time.timeScale = 1.0f;
			}
			else {
				Time.timeScale = 4.0f;
			}
		}
		
		if( Input.GetKeyUp( KeyCode.W ) || AppManager.GetInstance().GetCheatKey("W") )
		{
			WaypointToolManager.GetInstance().ToggleWaypointView();
		}
		
		if( Input.GetKeyUp( KeyCode.Z ) || AppManager.GetInstance().GetCheatKey("Z") )
		{
			// Logs each zombie's list index followed by its _state, one line per zombie.
			for( int i = 0; i < ZombieManager.GetInstance()._zombieList.Count; i++ )
			{
				Debug.Log( i + ".  " + ZombieManager.GetInstance()._zombieList[i]._state );
			}
		}
	}
	
	void OnDisable()
	{
		AppManager.GetInstance().StopAllSounds();
		
		
		// Each state gets Stop before the dictionary is cleared.
		foreach( GameStateType key in _gameStates.Keys )
		{
			_gameStates[ key ].Stop();
		}
		
		_inputManager = null;
		
		_gameStates.Clear();
		
		_background.Destroy();
		_background = null;
		
		mThumbnail = null;
		
		// Unlike the puzzle and match-three scenes, the level manager is destroyed near the end,
		// after the states and background.
		RailDefenseManager.GetInstance().Destroy();
		Singleton.GetInstance().SinglesReset();
		UIManager.GetInstance().Clear();
		
	}
}
