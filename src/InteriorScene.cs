/*
 * Runs one interior level as a small state machine driven by delegate callbacks. Awake claims the
 * main-game input layer, builds one GameState per GameStateType, starts the first one and then
 * loads the town background. Each frame, Update passes time to the state keyed by _gameStateType,
 * and the input handlers forward mouse events to that same state. When a state reports it is done,
 * its callback sets the next key and calls Start on it, giving the chain: optional upgrade
 * loading, upgrade, loading, entry, play, end. OnDisable stops every state, clears the table and
 * releases the shared managers.
 */
using System.Collections.Generic;
using UnityEngine;

public class InteriorScene : MonoBehaviour, InputHandler
{
	/// <summary>
	/// Key of the state that receives Update and input; it must always be present in _gameStates,
	/// or every lookup here throws KeyNotFoundException.
	/// </summary>
	public GameStateType _gameStateType;
	public Dictionary< GameStateType, GameState >	_gameStates;
	
	private InteriorBackground	_background;

	private InputManager	_inputManager;
	
	private Loading			_loadScreen;
	
	// FOR TESTING TOWN AND LEVEL
	public int _TestingTownID = -1;
	public int _TestingLevelID = -1;
	
	private SeaSky _sky;
	private GMText _debugText;
	
	void Awake( )
	{
		LevelManager.GetInstance()._currentScene = SceneType.FUNERARIA;
		AppManager.GetInstance().PrepareCameraForScene();
		
		// The load screen is built before SetupGameStates because both loading states are handed
		// this same object.
		_loadScreen = new Loading(1);
		_loadScreen.SetFrame(1);
		_loadScreen.SetText("LOADING_UPGRADE1");
		
		_inputManager = InputManager.GetInstance();
		// Registers this object on the main game layer, so the MouseDown, MouseUp and MouseMove
		// handlers below receive pointer input.
		_inputManager.PushLayer( eInputLayers.MAINGAME, this, LayerControl.PROCESS_THIS_LAYER_IF_HIT );
		
		SetupGameStates( );
		SetupBackground( );
	}
	
	void SetupGameStates( )
	{
		// UPGRADE_LOADING is added only when upgrades are allowed; otherwise the scene starts at
		// LOADING and skips the upgrade callbacks. Each type is added once, since Dictionary.Add
		// throws on a duplicate key.
		_gameStates = new Dictionary<GameStateType, GameState>( );
		if (LevelManager.GetInstance()._allowUpgradeScene) {
			LoadUpgradeState loadUpgradeState = new LoadUpgradeState( );
			loadUpgradeState._stateFinishedEvent = new LoadUpgradeState.StateFinishedEvent(FinishedUpgradeLoad);
			loadUpgradeState._loadscreen	= _loadScreen;
			_gameStates.Add( GameStateType.UPGRADE_LOADING, loadUpgradeState );
	
			_gameStateType = GameStateType.UPGRADE_LOADING;
		}		
		else {
			_gameStateType = GameStateType.LOADING;
		}
		
		UpgradeState upgradeState	= new UpgradeState( );
		upgradeState._stateFinishedEvent = new UpgradeState.StateFinishedEvent(FinishedUpgrade);
		_gameStates.Add( GameStateType.UPGRADE, upgradeState );
		
		LoadState loadState	= new LoadState( );
		loadState._stateFinishedEvent = new LoadState.StateFinishedEvent(LoadFinished);
		loadState._loadScreen	= _loadScreen;
		_gameStates.Add( GameStateType.LOADING, loadState );
		
		EntranceState entranceState	= new EntranceState( );
		entranceState._stateFinishedEvent = new EntranceState.StateFinishedEvent(EntranceFinished);
		_gameStates.Add( GameStateType.ENTRY, entranceState );
		
		PlayState playState	= new PlayState( );
		_gameStates.Add( GameStateType.PLAY, playState );
		
		EndState endState = new EndState( );
		_gameStates.Add( GameStateType.END, endState );
		
		// Only the initial state is started here; every later state is started by the callback
		// that selects it.
		_gameStates[_gameStateType].Start();
	}
	
	void SetupBackground( )
	{
		_background = InteriorBackground.GetInstance();
		// With town data ID 3 the asset is "town3"; the special case below swaps in "town11" for
		// town 1 at level index 0.
		string townAsset = "town" + LevelManager.GetInstance()._townData._ID;
		if (LevelManager.GetInstance()._townID == 1 && LevelManager.GetInstance()._levelIndex == 0)
		{
			townAsset = "town11";
		}
		
		_background.Load( townAsset, true );
		
		// The moving sky exists only in town 2 on devices not flagged weak; in every other case
		// _sky stays null.
		if ( ( LevelManager.GetInstance()._townID == 2 ) && ( GlobalVariables.IS_WEAK_DEVICE == false ) )
		{
			_background.PrepareSky();
			_sky = InteriorBackground.GetInstance()._skySprite.gameObject.AddComponent<SeaSky>();
			_sky._damper = 2f;
			_sky.StartMovement();
		}
	}
	
	#region InputHandler
	// keep in mind that the return type actually lets us control which layers get a chance to process input.
	public bool MouseDown( float x, float y )
	{
		// Whatever the current state returns is passed straight back to the input manager.
		return _gameStates[_gameStateType].MouseDown(x,y);
	}
	
	public bool MouseUp( float x, float y )
	{	
		return _gameStates[_gameStateType].MouseUp(x,y);
	}
	
	public void MouseMove( float x, float y )
	{
		_gameStates[_gameStateType].MouseMove(x,y);
	}
	
	public bool ClickedButton (KeyCode keycode)
	{
		// Key presses are never handled here; false is returned for every key.
		return false;
	}
	#endregion
		
	void Update ()
	{
		// Time.deltaTime is scaled by Time.timeScale, so the S cheat's 4x speed also speeds up the
		// current state.
		float delta = Time.deltaTime;
		// Controls are refreshed first, then the current state runs, then cheats, then background
		// animations.
		_inputManager.UpdateControls();
		
		_gameStates[_gameStateType].Update(delta);
		
		CheckCheats();
		
		InteriorBackground.GetInstance().UpdateSpriters();
	}
	
	public void FinishedUpgradeLoad()
	{
		SetGameState(GameStateType.UPGRADE);
		_gameStates[_gameStateType].Start();
		
		// The HUD's end event is also wired to FinishedUpgrade, so the upgrade can end from the
		// HUD as well as from UpgradeState's own callback.
		UpgradeHud upgradeHud =	(UpgradeHud)UIManager.GetInstance().GetWindow( UI_Type.UPGRADE_HUD );
		upgradeHud._endUpgradeEvent = new UpgradeHud.EndUpgradeEvent(FinishedUpgrade);
		
		LoadUpgradeState loadUpgradeState	= (LoadUpgradeState)_gameStates[GameStateType.UPGRADE_LOADING];
		// Only the state's reference is dropped; the load screen stays owned here, and the LOADING
		// state still uses it.
		loadUpgradeState._loadscreen = null;
		

		TutorialManager.GetInstance().TriggerTutorial( TutorialTriggerDisplay.UPGRADE_START, -1 );
		
		// Reset boolean
		StationManager.GetInstance()._upgradeTutorial = false;
		
		// _upgradeTutorial becomes true only when the triggered tutorial has ID 5 or 19. If none
		// triggered, the butler tutorials are tried in turn, and the second is tried only if the
		// first did not set one.
		if ( TutorialManager.GetInstance()._currentTutorial != null )
		{
			if ( TutorialManager.GetInstance()._currentTutorial._ID == 5 || TutorialManager.GetInstance()._currentTutorial._ID == 19 )
			{
				StationManager.GetInstance()._upgradeTutorial = true;
			}
		}
		else
		{
			AssistantManager.GetInstance().PrepareTutorialForButlerButton();
			
			if ( TutorialManager.GetInstance()._currentTutorial == null )
			{
				AssistantManager.GetInstance().PrepareTutorialForCompleteButler();
			}
		}
		

		AppManager.GetInstance().PlaySFX("shopping_prompt", false);
	}
	
	public void FinishedUpgrade()
	{
		AssistantManager.GetInstance().SaveAssistantAssignments();
		PlayerDataManager.GetInstance().SaveActivePlayer(true);		
		SetGameState(GameStateType.LOADING);
		_gameStates[_gameStateType].Start();
	}
	
	public void LoadFinished()
	{
		SetGameState(GameStateType.ENTRY);
		_gameStates[_gameStateType].Start();
		
		LoadState loadState	= (LoadState)_gameStates[GameStateType.LOADING];
		loadState._loadScreen = null;
		
		// The shared load screen is destroyed after both loading states have dropped their
		// references to it.
		_loadScreen.Destroy();
		
		if(TutorialManager.GetInstance()._hasTutorial == true && TutorialManager.GetInstance().HasFirstLevelTutorials() == true)
		{
			// Remove comes before Add because Add throws on an existing key. The swap is safe at
			// this point, since PLAY is not started until EntranceFinished.
			_gameStates.Remove(GameStateType.PLAY);
			TutorialPlayState playState	= new TutorialPlayState( );
			_gameStates.Add( GameStateType.PLAY, playState );
		}
	}
	
	public void EntranceFinished()
	{
		SetGameState(GameStateType.PLAY);
		_gameStates[_gameStateType].Start();
		
		// Play can end in two ways: ZombieManager finishing, or a failed side quest. Both lead to
		// PlayFinished.
		ZombieManager.GetInstance()._finishedEvent = new ZombieManager.FinishedEvent(PlayFinished);
		
		SideQuestManager.GetInstance()._failEvent = new SideQuestManager.FailEvent( EndLevelBySideQuest );
		
		Window window = UIManager.GetInstance().GetWindow( UI_Type.HUD );
		if (window == null)
		{ 
			Debug.Log("hudWindow is nULL");
		}
		MainHud hudWindow =	(MainHud)window;
		// The HUD's time-out goes to ZombieManager.TimeEnded rather than straight to this scene.
		hudWindow._endTimeEvent	= new MainHud.EndTimeEvent(ZombieManager.GetInstance().TimeEnded);

		TutorialManager.GetInstance().TriggerTutorial( TutorialTriggerDisplay.LEVEL_START, -1 );
		
		// Each fallback tutorial is prepared only while no tutorial is active, so at most one of
		// them takes effect.
		if ( TutorialManager.GetInstance()._currentTutorial == null )
		{
			AssistantManager.GetInstance().PrepareTutorialForBodyPart();
			
			if ( TutorialManager.GetInstance()._currentTutorial == null )
			{
				PowerUpManager.GetInstance().PrepareTutorial();
			}
		}
		
		NotificationManager.GetInstance().ShowLevelNotification();
		NotificationManager.GetInstance().ShowAssistantNofication();
		NotificationManager.GetInstance().ShowSideQuestNotification();
		SideQuestManager.GetInstance().ShowTutorials();
		
		Singleton.GetInstance()._mainCharacter._moveEntity._checkDoor	= false;
		
		AppManager.GetInstance().PlaySFX("gamestart", false);
	}
	
	public void PlayFinished()
	{
		SetGameState(GameStateType.END);
		_gameStates[_gameStateType].Start();
	}
	
	public void EndLevelBySideQuest()
	{
		// ZombieManager is told about the failure before the level switches to END.
		ZombieManager.GetInstance().SidequestFailed();
		PlayFinished();
	}
	
	public void SetGameState(GameStateType newStateType)
	{
		_gameStateType = newStateType;
	}
	
	/// <summary>
	/// Nothing runs unless ALLOW_CHEATS is set. Each cheat fires either when its key is released or
	/// when AppManager reports the matching cheat key.
	/// </summary>
	public void CheckCheats()
	{
		// Do not process these cheats in release version
		if ( GlobalVariables.ALLOW_CHEATS == false )
		{
			return;
		}
		
		// F - FINISH
		if ( Input.GetKeyUp(KeyCode.F) ||  AppManager.GetInstance().GetCheatKey("F") )
		{
			// Zombies are finished first, then the score is topped up to perfect: with a perfect
			// score of 1000 and a total of 640, 360 is added. After that the level moves to END.
			ZombieManager.GetInstance().CheatFinishAllZombies();
			
			// Add the difference from the current score and perfect score so we can get perfect score
			LevelManager.GetInstance().AddScore( LevelManager.GetInstance()._selectedQueueData._perfectScore - LevelManager.GetInstance()._totalScore, true );
			
			PlayFinished();
		}
		
		// O - Add Score 500
		if ( Input.GetKeyUp(KeyCode.O) ||  AppManager.GetInstance().GetCheatKey("O")  )
		{
			LevelManager.GetInstance().AddScore( 500, true );
		}
		
		// P - INCREMENT PATIENCE
		if ( Input.GetKeyUp(KeyCode.P) ||  AppManager.GetInstance().GetCheatKey("P")  )
		{
			Zombie hoveredZombie = (Zombie) ZombieManager.GetInstance().GetHoveredZombie( Input.mousePosition.x, Input.mousePosition.y );
			if ( hoveredZombie != null )
			{
				hoveredZombie._patienceHalo.IncrementPatience( 1 );
			}
		}
		
		// S - Speed up the time
		if ( Input.GetKeyUp(KeyCode.S) ||  AppManager.GetInstance().GetCheatKey("S")  )
		{
			// Acts as a toggle: any scale above 1 returns to 1, and any other scale becomes 4.
			if ( Time.timeScale > 1.0f )
			{
				Time.timeScale = 1f;
			} else {
				Time.timeScale = 4f;
			}
		}
		
		if ( Input.GetKeyUp(KeyCode.T) ||  AppManager.GetInstance().GetCheatKey("T")  )
		{
			GlobalVariables.INSTANT_TASK = !GlobalVariables.INSTANT_TASK;
		}
		
		if ( Input.GetKeyUp( KeyCode.Minus ) ||  AppManager.GetInstance().GetCheatKey("-")  )
		{
			// This cheat reads the pointer from InputManager, while the P cheat reads
			// Input.mousePosition directly.
			Vector2 mousePosition = InputManager.GetInstance().GetMousePosition();

			Zombie zombie = ZombieManager.GetInstance().GetHoveredZombie( mousePosition.x, mousePosition.y );
			if ( zombie != null )
			{
				zombie._patienceHalo.CheatDecrementPatience();
			}
		}
	}
	
	public void DebugZombieScores()
	{
		// The text object is created hidden on first use, so this first call goes on to show it,
		// and the next call hides it again.
		if ( _debugText == null )
		{
			GameObject t = (GameObject) GameObject.Instantiate( PrefabManager.GetInstance().GetPrefab( "GMPrefabs/GameElements/DebugText" ) );
			t.name = "DebugText";
			t.transform.position = new Vector3( 0f, 0f, -900f );
			
			_debugText = t.GetComponent<GMText>();
			_debugText.SetVisible( false );
		}
		
		if ( _debugText.IsVisible() == true )
		{
			_debugText.SetVisible( false );
			return;
		}
		
		string display = "Zombie scores: \n" ;
		
		int paid = 0;
		for ( int i = 0; i < ZombieManager.GetInstance()._zombieList.Count; ++i )
		{
			Zombie z = ZombieManager.GetInstance()._zombieList[ i ];
			display += "\nzombie " + i + "  pay " + z.GetPay().ToString() + ",   bonus " + z.GetBonus().ToString() + ",    state " + z._state.ToString();
			// Only FINISHED zombies count toward the total: a finished zombie with pay 50 and
			// bonus 10, plus a waiting one with pay 40, gives Total Paid 60.
			if ( z._state == ZombieStateType.FINISHED )
			{
				paid += z.GetPay() + z.GetBonus();
			}
		}
		
		display += "\n\nTotal Paid: " + paid.ToString();
		
		_debugText.SetText( display );
		_debugText.SetVisible( true );
	}
	
		
	public void OnDisable()
	{
		// Teardown order is: debug text, side quests, sounds, every registered state, then the
		// background and shared singletons.
		_sky = null;
		if ( _debugText != null )
		{
			Destroy( _debugText.gameObject );
		}
		
		SideQuestManager.GetInstance().Destroy();
		
		AppManager.GetInstance().StopAllSounds();
		
		// Every state is stopped while the keys are being enumerated; Clear comes only after the
		// loop, because changing a dictionary inside foreach throws.
		foreach ( GameStateType _gamestateType in _gameStates.Keys )
		{
			_gameStates[ _gamestateType ].Stop();
		}
		
		_inputManager = null;
		_gameStates.Clear();
		
		_background.Destroy();
		_background = null;
		_loadScreen = null;
		Singleton.GetInstance().SinglesReset();
		// Restores normal speed, so a 4x scale set by the S cheat does not carry over into the
		// next scene.
		Time.timeScale = 1f;
	}
}
