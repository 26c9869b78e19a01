/*
 * Drives one match-three level through four GameState objects keyed by GameStateType (loading,
 * entry, play and end), with _gameStateType choosing which one gets Update and mouse input each
 * frame. Each step's finish callback moves to the next. FinishedLoading runs the level's tutorial
 * if one triggers, TutorialEnded starts the entrance, and FinishedEntrance hooks
 * MatchThreeManager's end callback and starts play. EndLevel then starts the end state and plays a
 * win or lose animation. OnDisable stops every state and resets the managers.
 */
using UnityEngine;
using System.Collections.Generic;

public class MatchThreeScene : MonoBehaviour, InputHandler
{
	const int MATCH_THREE_TUTORIAL = 16;
	
	public GameStateType _gameStateType;
	public Dictionary<GameStateType, GameState> _gameStates;
	
	public bool			_testScene;
	public int			_testLevel;
	
	InputManager		_inputManager;
	
	Loading mThumbnail;
	
	
	void Awake()
	{
		LevelManager.GetInstance()._currentScene = SceneType.MATCH3;

		LevelManager.GetInstance()._levelIndex = 6;
		
		AppManager.GetInstance().PrepareCameraForScene();
		
		// Initialize Loading Screen
		mThumbnail = new Loading(Loading.ANIMATED);
		mThumbnail.SetFrame(Loading.LOADING);
		mThumbnail.SetText("LOADING_MATCHTHREE1");
		
		// Initialize Input
		_inputManager = InputManager.GetInstance();
		// The input layer is pushed before the states exist. Mouse events reach them only through
		// UpdateControls in Update, which runs after Awake.
		_inputManager.PushLayer( eInputLayers.MAINGAME, this, LayerControl.PROCESS_THIS_LAYER_IF_HIT );
		
		SetupGameStates();
	}
	
	
	
	void SetupGameStates()
	{
		_gameStates = new Dictionary<GameStateType, GameState>();
		
		_gameStateType = GameStateType.LOADING;
		MatchThreeLoadState loadState = new MatchThreeLoadState();
		loadState._stateFinishedEvent = new MatchThreeLoadState.StateFinishedEvent( FinishedLoading);
		loadState._loadScreen = mThumbnail;
		
		// Only the load state is started here; the others start when a callback makes them
		// current.
		loadState.Start();
		
		
		_gameStates.Add( GameStateType.LOADING, loadState );
		
		MatchThreeEntranceState entranceState = new MatchThreeEntranceState();
		entranceState._stateFinishedEvent = new MatchThreeEntranceState.StateFinishedEvent( FinishedEntrance);
		
		_gameStates.Add( GameStateType.ENTRY, entranceState );
		
		MatchThreePlayState playState = new MatchThreePlayState();
		
		_gameStates.Add( GameStateType.PLAY, playState );
		
		MatchThreeEndState endState = new MatchThreeEndState();
		
		_gameStates.Add( GameStateType.END, endState );
		
	}
	
#region input_handling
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
	
	
	public void FinishedLoading()
	{
		// The cast relies on the load state still being current when it calls back.
		MatchThreeLoadState state = (MatchThreeLoadState)_gameStates[_gameStateType];
		state._loadScreen = null;
		mThumbnail.Destroy();

		
		// If the tutorial triggers, TutorialManager is given TutorialEnded to call when it
		// finishes. If no tutorial is current afterwards, TutorialEnded runs directly below
		// instead.
		if( TutorialManager.GetInstance().TriggerGraveyardTutorial( MATCH_THREE_TUTORIAL ))
		{
			TutorialManager.GetInstance()._endTutorialEvent = new TutorialManager.EndTutorialEvent(TutorialEnded);
		}
		
		if( TutorialManager.GetInstance()._currentTutorial == null )
		{
			TutorialEnded();
		}
	}
	
	public void TutorialEnded()
	{
		_gameStateType = GameStateType.ENTRY;
		_gameStates[_gameStateType].Start();

		MatchThreeManager.GetInstance().OnTutorialEnded();
	}
	
	public void FinishedEntrance()
	{
		// The end callback is hooked just before play starts.
		MatchThreeManager.GetInstance()._OnEnd = new MatchThreeManager.GameEnd(EndLevel);
		_gameStateType = GameStateType.PLAY;
		_gameStates[_gameStateType].Start();
	}
	
	public void EndLevel( bool win )
	{
		_gameStateType = GameStateType.END;
		_gameStates[_gameStateType].Start();
		
		if( win == true )
		{
			MatchThreeManager.GetInstance().PlayWinAnimation();
		}
		else
		{
			MatchThreeManager.GetInstance().PlayLoseAnimation();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Input is processed before the state update within each frame.
		_inputManager.UpdateControls();
		
		float deltaTime = Time.deltaTime;
		
		_gameStates[_gameStateType].Update( deltaTime );
		
		CheckCheats();
	} 
	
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
			// Toggles game speed: a scale of 1 becomes 4, and 4 returns to 1. Any scale at or
			// below 1, such as 0.5, goes to 4.
			if( Time.timeScale > 1.0f )
			{
				Time.timeScale = 1.0f;
			}
			else {
				Time.timeScale = 4.0f;
			}
		}
	}
	
	void OnDisable()
	{
		MatchThreeManager.GetInstance().Destroy();
				
		AppManager.GetInstance().StopAllSounds();
		
		
		foreach( GameStateType key in _gameStates.Keys )
		{
			// States get Stop here, not Destroy as in the map scene, before the dictionary is
			// cleared.
			_gameStates[ key ].Stop();
		}
		
		_inputManager = null;
		
		_gameStates.Clear();
		
		mThumbnail = null;
		
		Singleton.GetInstance().SinglesReset();
		UIManager.GetInstance().Clear();
	}
}
