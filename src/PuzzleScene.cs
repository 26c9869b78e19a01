/*
 * Runs a puzzle level through load, entry, play and end GameState objects held in _gameStates.
 * _gameStateType names the state that receives Update, with the frame's delta time, and mouse
 * input. Loading leads straight into the entrance. When the entrance finishes, the puzzle tutorial
 * may run first, and TutorialEnded then starts play and hooks both the HUD timer and
 * PuzzleManager's all-matched event to EndLevel. The scene also loads the town's interior
 * background, and OnDisable stops every state and releases the background, managers and
 * singletons.
 */
using UnityEngine;
using System.Collections.Generic;

public class PuzzleScene : MonoBehaviour, InputHandler
{
	
	const int _PUZZLE_TUTORIAL = 36; //An Important tutorial to direct the player on how to use the puzzle scene.
	
	public GameStateType _gameStateType;
	public Dictionary<GameStateType, GameState> _gameStates;
	
	InputManager		_inputManager;
	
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
		SetupBackground();
	}
	
	void Start()
	{
	}
	
	void SetupGameStates()
	{
		_gameStates = new Dictionary<GameStateType, GameState>();
		
		_gameStateType = GameStateType.LOADING;
		PuzzleLoadState loadState = new PuzzleLoadState();
		loadState._stateFinishedEvent = new PuzzleLoadState.StateFinishedEvent( FinishedLoading);
		loadState._loadScreen = mThumbnail;
		// Only the load state starts here; the others start when their predecessor's callback
		// selects them.
		loadState.Start();
		
		_gameStates.Add( GameStateType.LOADING, loadState );
		
		PuzzleEntranceState entranceState = new PuzzleEntranceState();
		entranceState._stateFinishedEvent = new PuzzleEntranceState.StateFinishedEvent( FinishedEntrance);
				
		_gameStates.Add( GameStateType.ENTRY, entranceState );
		
		PuzzlePlayState playState = new PuzzlePlayState();
		
		_gameStates.Add( GameStateType.PLAY, playState );
		
		PuzzleEndState endState = new PuzzleEndState();
		
		_gameStates.Add( GameStateType.END, endState );
		
	}
	
	void SetupBackground()
	{
		_background = InteriorBackground.GetInstance();
		
		// The background id is built from the town's ID, so ID 3 gives "town3". LevelManager's
		// _townData must be set before this scene wakes.
		string bgid = "town" + LevelManager.GetInstance()._townData._ID;
		_background.Load( bgid , false);
	}
	
	
	public void FinishedLoading()
	{
		// The cast relies on the load state still being current when it calls back.
		PuzzleLoadState state = (PuzzleLoadState)_gameStates[_gameStateType];
		state._loadScreen = null;
		mThumbnail.Destroy();
		
		// There is no tutorial check here; the tutorial waits until the entrance finishes.
		_gameStateType = GameStateType.ENTRY;
		_gameStates[_gameStateType].Start();

	}	
	

	public void FinishedEntrance()
	{
		if( TutorialManager.GetInstance().TriggerGraveyardTutorial( _PUZZLE_TUTORIAL ))
		{
			TutorialManager.GetInstance()._endTutorialEvent = new TutorialManager.EndTutorialEvent(TutorialEnded);
			
			// _gameStateType is still ENTRY at this point, so the cast picks the entrance state,
			// whose finish callback is then cleared while the tutorial runs.
			PuzzleEntranceState state = (PuzzleEntranceState)_gameStates[_gameStateType];
			state._stateFinishedEvent = null;
		}
		
		// Play starts at once when no tutorial triggered or none is current.
		if( TutorialManager.GetInstance()._currentTutorial == null )
		{
			TutorialEnded();
		}
	}
	
	public void TutorialEnded()
	{
        _gameStateType = GameStateType.PLAY;
        _gameStates[_gameStateType].Start();
        
        // The HUD window must be a WhackHud or the cast throws InvalidCastException. If GetWindow
        // returns null, setting _endTimeEvent throws NullReferenceException.
        WhackHud ui_hud = (WhackHud)UIManager.GetInstance().GetWindow(UI_Type.HUD);
        ui_hud._endTimeEvent = new WhackHud.EndTimeEvent( EndLevel );
		
		// Either the timer or a full match ends the level, and each call to EndLevel starts the
		// end state again.
		PuzzleManager.GetInstance()._allMatchEvent = new PuzzleManager.AllMatchedEvent( EndLevel ); 
		
	}
	
	public void EndLevel()
	{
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
	
#region input_handler_methods
	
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


		// Ends the level at once, whatever state is current.
		if( Input.GetKeyUp( KeyCode.F ) || AppManager.GetInstance().GetCheatKey("F") )
		{
			EndLevel();
		}
		
		if( Input.GetKeyUp( KeyCode.I ) || AppManager.GetInstance().GetCheatKey("I") )
		{
			InputManager.GetInstance().PrintLayers();
		}
		
		if( Input.GetKeyUp( KeyCode.S ) || AppManager.GetInstance().GetCheatKey("S") )
		{
			// This is the same 1x/4x speed toggle: a scale above 1 returns to 1, and anything else
			// becomes 4.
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
	}
	
	void OnDisable()
	{
		PuzzleManager.GetInstance().Destroy();
		
		
		AppManager.GetInstance().StopAllSounds();
		
		
		// Each state is stopped before the dictionary is cleared.
		foreach( GameStateType key in _gameStates.Keys )
		{
			_gameStates[ key ].Stop();
		}
		
		_inputManager = null;
		
		_gameStates.Clear();
		
		_background.Destroy();
		_background = null;
		
		mThumbnail = null;

		UIManager.GetInstance().Clear();
		
		Singleton.GetInstance().SinglesReset();
	}
}
