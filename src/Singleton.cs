/*
 * Keeps one lazily created shared instance holding references to the game's managers, lists of
 * live objects that can be paused, and the open microgame window. Pausing goes through a stack of
 * two IDs, one for a full game pause and one for a microgame pause, so the two can overlap. Shared
 * objects pause when either ID is pushed and resume only after both are popped. GlobalPause and
 * GlobalResume also toggle scheduled events, microgame timers, the open window and the manager for
 * the current scene. SinglesReset empties the lists and resets the managers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

class Singleton
{
    private static Singleton SINGLE_INSTANCE = null;

    public InputManager _inputManager;
    public PrefabManager _prefabManager;
    public SpriteData _spriteData;
    public CharacterSpriteDataManager _characterSpriteData;
    public SpriterAnimationManager _spriterAnimationManager;
    public UIManager _uiManager;
    public StationManager _stationManager;
    public MainCharacter _mainCharacter;
    public ZombieManager _zombieManager;
    public AssistantManager _assistantManager;

    /// <summary>
    /// Registries that the pause and resume methods walk; SinglesReset empties them.
    /// </summary>
    public List<MoveableEntity> _allMoveableEntities;
    public List<Character> _allCharacters;
    public List<Scaling> _allScalings;
    public List<ScheduledEvent> _allScheduledEvents;
    public List<MicrogameTimer> _microgameTimers;
    public List<Countdowntimer> _countdowntimerList;
    public List<PointInterpolate> _interpolationList;

    public MicrogamesWindow _activeMicrogamesWindow;
    
	private static string MICRO_PAUSE_ID = "MICRO_PAUSE";
	private static string GAME_PAUSE_ID = "GAME_PAUSE";
    /// <summary>
    /// Holds at most one entry per ID, because PauseCommonItems adds an ID only when it is absent;
    /// an empty stack means not paused.
    /// </summary>
    private List<string> _pauseStack;

    /// <summary>
    /// Set by GlobalPause and cleared by GlobalResume or ResetGlobalPause. It is separate from
    /// _pauseStack, and SinglesReset leaves it untouched.
    /// </summary>
    private bool _globalPause;

    private Singleton()
    {
        _zombieManager = ZombieManager.GetInstance();
        _stationManager = StationManager.GetInstance();
        _inputManager = InputManager.GetInstance();
        _spriteData = SpriteData.GetInstance();
        _characterSpriteData = CharacterSpriteDataManager.GetInstance();
        _spriterAnimationManager = SpriterAnimationManager.GetInstance();
        _uiManager = UIManager.GetInstance();
        _assistantManager = AssistantManager.GetInstance();
        _prefabManager = PrefabManager.GetInstance();

        _allMoveableEntities = new List<MoveableEntity>();
        _allCharacters = new List<Character>();
        _allScalings = new List<Scaling>();
        _allScheduledEvents = new List<ScheduledEvent>();
        _microgameTimers = new List<MicrogameTimer>();
        _countdowntimerList = new List<Countdowntimer>();
        _interpolationList = new List<PointInterpolate>();
        _pauseStack = new List<string>();

        AppManager appM = AppManager.GetInstance();

        // Creating the instance sets the time scale back to normal speed.
        Time.timeScale = 1;
    }

    public static Singleton GetInstance()
    {
        if (SINGLE_INSTANCE == null)
        {
            SINGLE_INSTANCE = new Singleton();
        }

        return SINGLE_INSTANCE;
    }

    public static bool IsInitialized()
    {
        // Lets callers test for the instance without creating it through GetInstance.
        return !(SINGLE_INSTANCE == null);
    }

    public void SinglesReset()
    {
        TutorialManager tutorialManager = TutorialManager.GetInstance();
        tutorialManager.Reset();

        PowerUpManager powerUpManager = PowerUpManager.GetInstance();
        powerUpManager.Reset();

        LevelPopup popup = LevelPopup.GetInstance();
        popup.Destroy();

        _allMoveableEntities.Clear();
        _allCharacters.Clear();
        _allScalings.Clear();
        _allScheduledEvents.Clear();

        _microgameTimers.Clear();
        _countdowntimerList.Clear();
        _interpolationList.Clear();

        _inputManager.ClearLayer();
        _characterSpriteData.ClearData();
        _spriterAnimationManager.Reset();
        _uiManager.Clear();
        _stationManager.Reset();
        _zombieManager.Reset();
        _assistantManager.Reset();

        NotificationManager notificationManager = NotificationManager.GetInstance();
        notificationManager.Reset();
        
        _activeMicrogamesWindow = null;

        // The pause stack is emptied here, but _globalPause is left for ResetGlobalPause.
        _pauseStack.Clear();

        if (_mainCharacter != null)
            _mainCharacter.Destroy();
        _mainCharacter = null;

        AppManager appM = AppManager.GetInstance();

        Door door = Door.GetInstance();
        door.Destroy();

        _prefabManager.ClearBank();
    }

    public void GlobalPause()
    {
        // Shared items pause first; the loops below cover only what a microgame pause leaves
        // running.
        PauseCommonItems(GAME_PAUSE_ID);

        //Scheduled events
        for (int i = 0; i < _allScheduledEvents.Count; i++)
        {
            _allScheduledEvents[i]._paused = true;
        }

        //Microgame timers
        for (int i = 0; i < _microgameTimers.Count; i++)
        {
            _microgameTimers[i].SetPause(true);
        }

        //Current active microgame
        if (_activeMicrogamesWindow != null)
        {
            _activeMicrogamesWindow.SetPause(true);
        }

        // Only the manager for the current scene is paused; other scenes get just the shared
        // items.
        if (LevelManager.GetInstance()._currentScene == SceneType.STONE_DEFENSE)
        {
            StoneDefenseManager sManager = StoneDefenseManager.GetInstance();
            sManager.SetPause(true);
        }
        else if (LevelManager.GetInstance()._currentScene == SceneType.RAIL_DEFENSE)
        {
            RailDefenseManager sManager = RailDefenseManager.GetInstance();
            sManager.SetPause(true);
        }
        else if (LevelManager.GetInstance()._currentScene == SceneType.MATCH3)
        {
            MatchThreeManager manager = MatchThreeManager.GetInstance();
            manager.SetPause(true);
        }
        else if (LevelManager.GetInstance()._currentScene == SceneType.WHACK_ZOMBIE_PATTERN)
        {
            WhackPatternManager whackManager = WhackPatternManager.GetInstance();
            whackManager.SetPause(true);
        }

        _globalPause = true;
    }

    public void GlobalResume()
    {
        // ResumeCommonItems returns early while a microgame pause is still stacked, but the steps
        // below still run. Example: GlobalPause, MicrogamePause, then GlobalResume leaves
        // characters paused but scheduled events and microgame timers running.
        ResumeCommonItems(GAME_PAUSE_ID);

        //Scheduled events
        for (int i = 0; i < _allScheduledEvents.Count; i++)
        {
            _allScheduledEvents[i]._paused = false;
        }

        //Microgame timers
        for (int i = 0; i < _microgameTimers.Count; i++)
        {
            _microgameTimers[i].SetPause(false);
        }

        //Current active microgame
        if (_activeMicrogamesWindow != null)
        {
            _activeMicrogamesWindow.SetPause(false);
        }

        if (LevelManager.GetInstance()._currentScene == SceneType.STONE_DEFENSE)
        {
            StoneDefenseManager sManager = StoneDefenseManager.GetInstance();
            sManager.SetPause(false);
        }
        else if (LevelManager.GetInstance()._currentScene == SceneType.RAIL_DEFENSE)
        {
            RailDefenseManager sManager = RailDefenseManager.GetInstance();
            sManager.SetPause(false);
        }
        else if (LevelManager.GetInstance()._currentScene == SceneType.MATCH3)
        {
            MatchThreeManager manager = MatchThreeManager.GetInstance();
            manager.SetPause(false);
        }
        else if (LevelManager.GetInstance()._currentScene == SceneType.WHACK_ZOMBIE_PATTERN)
        {
            WhackPatternManager whackManager = WhackPatternManager.GetInstance();
            whackManager.SetPause(false);
        }
        else if (LevelManager.GetInstance()._currentScene == SceneType.FUNERARIA)
        {
            // In FUNERARIA, resuming while the current tutorial ID is 4 calls TutorialManager's
            // TutorialPause.
            if (TutorialManager.GetInstance().GetCurrentTutorialID() == 4)
            {
                TutorialManager.GetInstance().TutorialPause();
            }
        }

        _globalPause = false;
    }

    /// <summary>
    /// Shares the stack with GlobalPause. After MicrogamePause, GlobalPause and MicrogameResume,
    /// the shared items stay paused until GlobalResume pops the last ID.
    /// </summary>
    public void MicrogamePause()
    {
        //Microgame is just paused, don't mess with scheduled events, microgame timers, or microgame windows
        PauseCommonItems(MICRO_PAUSE_ID);
    }

    public void MicrogameResume()
    {
        ResumeCommonItems(MICRO_PAUSE_ID);
    }

    private void PauseCommonItems(string pauseID)
    {
        // Pausing again with an ID already stacked still reapplies every flag below but adds no
        // second entry, so one resume undoes it.
        if(!_pauseStack.Contains(pauseID))
            _pauseStack.Add(pauseID);

        //Moveable entities
        for (int i = 0; i < _allMoveableEntities.Count; i++)
        {
            _allMoveableEntities[i]._paused = true;
        }

        //Characters
        for (int i = 0; i < _allCharacters.Count; i++)
        {
            _allCharacters[i]._paused = true;
        }

        //Scalings
        for (int i = 0; i < _allScalings.Count; i++)
        {
            _allScalings[i]._paused = true;
        }

        //Countdown
        foreach (Countdowntimer c in _countdowntimerList)
            c.Pause(true);

        //Point interpolates
        foreach (PointInterpolate p in _interpolationList)
            p._update = false;

        // Zombie and spawner pause only happens in these scenes, matching the scenes handled on resume.
        if (LevelManager.GetInstance()._currentScene == SceneType.FUNERARIA ||
	        LevelManager.GetInstance()._currentScene == SceneType.WHACK_ZOMBIE ||
	        LevelManager.GetInstance()._currentScene == SceneType.STONE_DEFENSE ||
	        LevelManager.GetInstance()._currentScene == SceneType.RAIL_DEFENSE)
        {
            //Global zombie pause
            _zombieManager.SetPaused(true);

            //Spawner pause
            _stationManager.SetPause(true);
        }

        Window hud = _uiManager.GetWindow(UI_Type.HUD);
        if (hud != null)
            hud._pauseTime = true;

        AppManager appM = AppManager.GetInstance();

        // Sound effects are stopped outright; the resume path does not restart them.
        appM.StopAllSFX();

        // Always true here, since an ID was just pushed.
        if(_mainCharacter != null)
            _mainCharacter._paused = (_pauseStack.Count > 0);
    }

    private void ResumeCommonItems(string pauseID)
    {
        if(_pauseStack.Contains(pauseID))
            _pauseStack.Remove(pauseID);
        
        // Another ID still on the stack keeps everything paused.
        if (_pauseStack.Count > 0)
        {
            return;
        }

        //Moveable entities
        for (int i = 0; i < _allMoveableEntities.Count; i++)
        {
            _allMoveableEntities[i]._paused = false;
        }

        //Characters
        for (int i = 0; i < _allCharacters.Count; i++)
        {
            _allCharacters[i]._paused = false;
        }

        //Scalings
        for (int i = 0; i < _allScalings.Count; i++)
        {
            _allScalings[i]._paused = false;
        }

        //Countdown
        foreach (Countdowntimer c in _countdowntimerList)
            c.Pause(false);

        //Point interpolates
        foreach (PointInterpolate p in _interpolationList)
            p._update = true;


        if (LevelManager.GetInstance()._currentScene == SceneType.FUNERARIA ||
            LevelManager.GetInstance()._currentScene == SceneType.WHACK_ZOMBIE ||
			LevelManager.GetInstance()._currentScene == SceneType.STONE_DEFENSE ||
            LevelManager.GetInstance()._currentScene == SceneType.RAIL_DEFENSE)
        {
            //Global zombie pause
            _zombieManager.SetPaused(false);

            //Spawner pause
            _stationManager.SetPause(false);
        }
        
        Window hud = _uiManager.GetWindow(UI_Type.HUD);
        // On tutorial levels, HUD time stays paused even after every pause is lifted.
        if (hud != null && !TutorialManager.GetInstance().IsTutorialLevel())
            hud._pauseTime = false;

        if(_mainCharacter != null)
            _mainCharacter._paused = (_pauseStack.Count > 0);
    }

    /// <summary>
    /// Reports the stack rather than _globalPause, so it is true during a microgame pause too.
    /// </summary>
    public bool CheckPause()
    {
        return (_pauseStack.Count > 0);
    }

    public void ResetGlobalPause()
    {
        _globalPause = false;
    }

    public bool CheckGlobalPause()
    {
        return _globalPause;
    }
}
