/*
 * Runs the world map as a small state machine: Awake builds a loading state, a normal state and a
 * town-focus state in _stateDatabase, keyed by MapState. _state picks which of them gets Update
 * and mouse input each frame. The loading state calls EndLoading when it is done, and EndLoading
 * chooses between the normal and the focused map using LevelManager and tutorial data.
 * WorldMapManager and the normal state call back into GoToNormal and GoToFocused to switch later,
 * and those two keep LevelManager's _wasMapFocused and _prevTownFocused current for the next
 * visit. OnDisable destroys every state and resets the shared managers and singletons.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapScene : MonoBehaviour, InputHandler
{
	/// <summary>
	/// Key into _stateDatabase for the active state; change it through SetState so that the new
	/// state's Start runs.
	/// </summary>
	public MapState _state;
	
	public Dictionary<MapState,MapUpdateState> _stateDatabase;
	
	InputManager _inputManager;
	
	Loading _loadScreen;
	
	void Awake()
	{
		// Singletons are reset before any manager is used here, and again at the end of OnDisable.
		Singleton.GetInstance().SinglesReset();
		
		LevelManager.GetInstance()._currentScene = SceneType.MAP;
		AppManager.GetInstance().PrepareCameraForScene();

		_loadScreen = new Loading(Loading.ANIMATED);
		_loadScreen.SetFrame(Loading.LOADING);
		_loadScreen.SetText ( "NULL" );

		_state = MapState.LOADING;
		_stateDatabase = new Dictionary<MapState,MapUpdateState>();
		
		_inputManager = InputManager.GetInstance();
		_inputManager.ClearLayer();
		
		GameObject _mapFrame = Instantiate( PrefabManager.GetInstance().GetPrefab( "GMPrefabs/Map/frame" ) ) as GameObject;
		
		// Hook up states to update delegate
		
		MapLoadState _loadState = new MapLoadState();
		// The load state is started right away; the other two states start only when SetState
		// selects them.
		_loadState._endLoadEvent = new MapLoadState.EndLoadEvent( EndLoading );
		_loadState._loadScreen = _loadScreen;
		_loadState.Start();
		_stateDatabase.Add( MapState.LOADING, _loadState );
		
		MapNormalState _normalState = new MapNormalState();
		_normalState._townClickedEvent = new MapNormalState.TownClickedEvent(GoToFocused);
		_stateDatabase.Add( MapState.NORMAL, _normalState );
		
		MapFocusedState _focusedState = new MapFocusedState();
		_stateDatabase.Add( MapState.TOWNFOCUS, _focusedState );
		
		// These are registered on the shared WorldMapManager, so map events outside this class can
		// switch the state.
		WorldMapManager.GetInstance()._focusedToNormalEvent = new WorldMapManager.FocusedToNormalEvent( GoToNormal );
		WorldMapManager.GetInstance()._toFocusEvent = new WorldMapManager.ToFocusEvent( GoToFocused );
		
		if( LevelManager.GetInstance()._previousScene != SceneType.SPLASH )
		{
			AppManager.GetInstance().PlayBGM( "mainmenu", true);
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		// The input layer is pushed in Start, after Awake has cleared all layers.
		_inputManager.PushLayer( eInputLayers.MAINGAME, this, LayerControl.PROCESS_THIS_LAYER_IF_HIT );
	}
	
	// Update is called once per frame
	void Update () 
	{
	
		_stateDatabase[ _state ].Update();
		_inputManager.UpdateControls();
		
		if( GlobalVariables.ALLOW_CHEATS )
		{
			if( Input.GetKeyUp( KeyCode.C ) || AppManager.GetInstance().GetCheatKey("C") ) 
			{
				WorldMapManager.GetInstance().ApplyCheat();
			}

			if( Input.GetKeyUp( KeyCode.X ) || AppManager.GetInstance().GetCheatKey("X") ) 
			{
				GlobalVariables.ALLOW_CHEAT_DISPLAY = !GlobalVariables.ALLOW_CHEAT_DISPLAY;
			}
		}
		
		// This key is read whether or not cheats are allowed.
		if( Input.GetKeyUp( KeyCode.I ) || AppManager.GetInstance().GetCheatKey("I") ) 
		{
			InputManager.GetInstance().PrintLayers();
		}
	}
	
#region input_handler
	
	public bool MouseDown( float x, float y )
	{
		return _stateDatabase[_state].MouseDown( x, y );
	}
	
	public bool MouseUp( float x, float y )
	{
		return _stateDatabase[_state].MouseUp( x, y );
	}
	
	public void MouseMove( float x, float y )
	{
		_stateDatabase[_state].MouseMove( x, y );
	}
	
	public bool ClickedButton( KeyCode keycode )
	{
	
		if( keycode == KeyCode.Escape )
		{
			/// Clicked on back button, go back to main menu
			WorldMapManager.GetInstance().ClickedBack();
			return true;
		}
		
		return false;
	}
	
#endregion //input_handler
	
	
	/// <summary>
	/// Sets the state.
	/// </summary>
	/// <param name='newState'>
	/// New state
	/// </param>
	public void SetState( MapState newState )
	{
		// Start is called on the new state, and the old state gets no call. A MapState with no
		// entry throws KeyNotFoundException.
		_state = newState;
		_stateDatabase[ _state ].Start();
	}
	
	
	public void EndLoading()
	{
		// Drops the load state's links to the callback and to the loading screen before the screen
		// itself is destroyed.
		MapLoadState loadState = (MapLoadState)_stateDatabase[ MapState.LOADING ];
		loadState._endLoadEvent = null;
		loadState._loadScreen = null;
		_loadScreen.Destroy();
		
		if( WorldMapManager.GetInstance().CheckUnlockedLevel() )
		{
			GoToNormal();
			// The unlock callback is hooked only after the map has switched to normal.
			WorldMapManager.GetInstance()._unlockedTownEvent = new WorldMapManager.UnlockedTownEvent( TownWasUnlocked );
		}
		else
		{
			WorldMapManager.GetInstance().CheckForTutorials();
			int currentTutorialID = TutorialManager.GetInstance().GetCurrentTutorialID();
			
			WorldMapManager.GetInstance()._selectedTown = LevelManager.GetInstance()._prevTownFocused;
			
			// Tutorial IDs 20, 30 and 38 keep the map unfocused. For example, with the level
			// played, _levelIndex 3 and tutorial ID -1, ignoreFocused is false and the first
			// branch focuses the town. With ID 30, both focus branches fail and the map opens
			// normal.
			bool ignoreFocused = ((currentTutorialID == 20)||(currentTutorialID == 38)||(currentTutorialID == 30));
			
			if ( LevelManager.GetInstance()._levelWasPlayed && (LevelManager.GetInstance()._levelIndex != 5) && !ignoreFocused )
			{
				GoToFocused();
			}
			else if ( LevelManager.GetInstance()._wasMapFocused && (LevelManager.GetInstance()._prevTownFocused >0) && !ignoreFocused)
			{
				GoToFocused();
			}
			else
			{
				GoToNormal();
			}
		}
	}
	
	public void TownWasUnlocked()
	{
		
		WorldMapManager.GetInstance().CheckForTutorials();
		
		// if there are no active tutorials open the focused map.
		int currentTutorialID = TutorialManager.GetInstance().GetCurrentTutorialID();
		// Otherwise the state is left unchanged here.
		if ( currentTutorialID == -1 )
		{
			GoToFocused();
		}
		
	}
	
	public void GoToNormal()
	{
		// The black fade shown by GoToFocused is hidden only when leaving the focused state.
		if( _state == MapState.TOWNFOCUS )
		{
			UIManager.GetInstance().HideBlackFade();
		}
		
		SetState( MapState.NORMAL );
		
		LevelManager.GetInstance()._wasMapFocused = false;
	}
	
	
	public void GoToFocused()
	{
		/// Ignore if we're busy
		if( WorldMapManager.GetInstance().ShowTown() )
		{
			UIManager.GetInstance().SetBlackLayer( GlobalVariables.BLACK_LAYER );
			UIManager.GetInstance().ShowBlackFade();
			
			SetState( MapState.TOWNFOCUS );
			
		}
		
		// These flags are written even when ShowTown returns false and the state does not change.
		LevelManager.GetInstance()._wasMapFocused = true;
		LevelManager.GetInstance()._prevTownFocused = WorldMapManager.GetInstance()._selectedTown;
	}
	
	
	public void OnDisable()
	{
		_inputManager.ClearLayer();
		
		// Sounds keep playing when LevelManager's current scene is SPLASH.
		if( LevelManager.GetInstance()._currentScene != SceneType.SPLASH )
		{
			AppManager.GetInstance().StopAllSounds();
		}
		
		// Each state's Destroy runs before the dictionary is cleared. The loop only reads the
		// collection, so it is not modified during enumeration.
		foreach( MapState key in _stateDatabase.Keys )
		{
			_stateDatabase[key].Destroy();
		}
		
		_stateDatabase.Clear();
		
		WorldMapManager.GetInstance().Destroy();
		
		TutorialManager.GetInstance().Reset();
		UIManager.GetInstance().Reset();
		
		Singleton.GetInstance().SinglesReset();
	}
}
