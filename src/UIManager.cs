/*
 * Keeps a registry of UI windows keyed by their UI type and routes show, hide and score-refresh
 * requests to the registered window, along with one shared black overlay used to dim the screen.
 * Windows are registered by AddWindow and looked up by type; hide-then-show transitions record the
 * next type on the hidden window's GMTween component, and Show reads that value back to redirect
 * the pause menu to a pending summary. ShowLevelSummary fills in the summary window, asks the
 * scene's HUD to show it, fires achievement triggers and picks a win or fail sound. Reset destroys
 * every registered window and the overlay, so windows must be added again afterwards.
 */
using System.Collections.Generic;

using UnityEngine;

// singleton
public class UIManager {
	/// <summary>
	/// Peak overlay alpha on the map scene; other scenes use BLACK_ALPHA.
	/// </summary>
	private const float MAP_BLACK_ALPHA = 0.75f;
	private const float BLACK_ALPHA = 0.7f;
	
	/// <summary>
	/// Created lazily by the first fade call that needs it and destroyed by Reset.
	/// </summary>
	private BlackFader _fader;
	
	/// <summary>
	/// Holds one window per UI type; a second window of the same type replaces the first.
	/// </summary>
	private Dictionary<UI_Type, Window> _UIDatabase = new Dictionary<UI_Type, Window>(); 
	private bool _debugMode = false;
		
	public bool _allowPause = true;
	
	public UIManager() {
		DebugMode = false;		
	}

	// singleton
	private static UIManager SINGLE_INSTANCE = null;
	/// <summary>
	/// Created on first call and the same instance is returned from then on.
	/// </summary>
	public static UIManager GetInstance() {
		if (SINGLE_INSTANCE == null) {
			SINGLE_INSTANCE = new UIManager();
		}
		return SINGLE_INSTANCE;
	}

	// property
	public bool DebugMode {
		set {
			_debugMode = value;
		}
		get {
			return _debugMode;
		}
	}
	// =====================================
	// #region Functions
	
	// =====================================
	public void AddWindow(Window uiWindow) {
		// Re-registering a type overwrites the entry without destroying the window it replaces.
		if (_UIDatabase.ContainsKey(uiWindow._uiType))
		{
			_UIDatabase[uiWindow._uiType] = uiWindow;
		}
		else
		{
			_UIDatabase.Add(uiWindow._uiType, uiWindow);
		}
	}
	
	public void RemoveWindow(Window uiWindow) {
		// Removes by type, so whatever window is registered under this window's type is dropped,
		// even if it is another instance.
		_UIDatabase.Remove(uiWindow._uiType);
	}
	
	public void Clear() {
		// The keys are copied first because removing entries while enumerating the dictionary's
		// own key collection throws.
		List<UI_Type> keys = new List<UI_Type>(_UIDatabase.Keys);
		foreach (UI_Type key in keys) {			
			Window w = _UIDatabase[key];
			_UIDatabase.Remove(key);
			w.Destroy();
			w = null;
		}
	}

	public bool HideThenShow(UI_Type windowTypeHide, UI_Type windowTypeShow) {
		// Both windows must be registered; otherwise nothing is hidden and false is returned.
		if (!_UIDatabase.ContainsKey(windowTypeHide) || !_UIDatabase.ContainsKey(windowTypeShow)) {
			return false;
		}		

		// If the window being hidden is already headed to a funeraria or grave summary, a request
		// to go to the pause menu is refused so the summary is not replaced.
		if(_UIDatabase[windowTypeHide]._gameObject.GetComponent<GMTween>().nextUiType==UI_Type.FUNERARIA_SUMMARY || _UIDatabase[windowTypeHide]._gameObject.GetComponent<GMTween>().nextUiType==UI_Type.GRAVE_SUMMARY)
		{
			if(windowTypeShow==UI_Type.PAUSE_MENU){
				return false;
			}	
		}
		
		_UIDatabase[windowTypeHide].Hide();
		// The hidden window's GMTween keeps the type to show next; the transition itself is left
		// to the component.
		_UIDatabase[windowTypeHide]._gameObject.GetComponent<GMTween>().nextUiType=windowTypeShow;
		
		return true;
	}
	
	public void Show(UI_Type windowTypeShow) {
		if (!_UIDatabase.ContainsKey(windowTypeShow)) {
			return;
		}				
		
		if(windowTypeShow==UI_Type.PAUSE_MENU)
		{
			// When the pause menu's own GMTween points at a summary, that summary is shown instead
			// of the pause menu.
			if(_UIDatabase[windowTypeShow]._gameObject.GetComponent<GMTween>().nextUiType==UI_Type.FUNERARIA_SUMMARY || _UIDatabase[windowTypeShow]._gameObject.GetComponent<GMTween>().nextUiType==UI_Type.GRAVE_SUMMARY)
			{
			   _UIDatabase[_UIDatabase[windowTypeShow]._gameObject.GetComponent<GMTween>().nextUiType].Show();	
			}
			else{
			   _UIDatabase[windowTypeShow].Show();
			}
		}else{
			_UIDatabase[windowTypeShow].Show();
		}
		
	}
	
	public void Show_DebugMode(UI_Type windowTypeShow) {
		if (!_UIDatabase.ContainsKey(windowTypeShow)) {
			return;
		}		
		// Skips the pause-menu redirect that Show applies.
		_UIDatabase[windowTypeShow].Show();		
	}	
	
	public Window GetWindow(UI_Type windowType) {
		if (!_UIDatabase.ContainsKey(windowType)) {
			return null;
		}						
		return _UIDatabase[windowType];
	}

	public void UpdateScoreDisplay() {
		// GetWindow returns null when no HUD is registered, and the cast keeps it null; a HUD of a
		// different class would make the cast throw.
		MainHud hud = (MainHud) GetWindow(UI_Type.HUD);
		if (hud != null) {
			hud.UpdateScore();
		}			
	}	
	
	public void UpdateWhackScoreDisplay() {
		WhackHud hud = (WhackHud) GetWindow(UI_Type.HUD);
		if (hud != null) {
			hud.UpdateScore();
		}			
	}
	
	public void UpdateWhackPatternDisplay() {
		WhackPatternHud hud = (WhackPatternHud) GetWindow(UI_Type.WHACK_PATTERN);
		if (hud != null) {
			hud.UpdateZombieList();
		}			
	}
	
	public void UpdateStoneScoreDisplay() {
		StoneHud hud = (StoneHud) GetWindow(UI_Type.HUD);
		if (hud != null) {
			hud.UpdateScore();
		}			
	}	
	
	public void ShowLevelSummary() {
		//Check to see if the player gets consolation prize. Quite tricky, so first collect data needed.
		float consolationScore = GMDataManager.GetInstance().GetGraveyardConstant("consolation_score");
		// Decides between the win and fail sound at the end.
		bool checkForConsolation = false;
		
		//Last playable level of a town
		if (LevelManager.GetInstance()._levelIndex == 5){
			// Example: with a consolation_score of 1000 and a total of 1200 on level index 5, the
			// flag becomes true; the main-HUD branch below replaces it with its own goal-score
			// test.
			checkForConsolation = LevelManager.GetInstance()._totalScore > consolationScore;
		}	

        // The summary window is initialized before a HUD is asked to show it.
        PrepareSummary();

		if (LevelManager.GetInstance()._currentScene == SceneType.WHACK_ZOMBIE || LevelManager.GetInstance()._currentScene == SceneType.WHACK_ZOMBIE_PATTERN || LevelManager.GetInstance()._currentScene == SceneType.PUZZLE || LevelManager.GetInstance()._currentScene==SceneType.RAIL_DEFENSE) {
			WhackHud hud = (WhackHud) GetWindow(UI_Type.HUD);
			if (hud != null) {
				hud.ShowSummary();
			}
			
			//check for achievement
			AchievementManager.GetInstance().CustomTrigger(AchievementTriggerType.ALL_GRAVEYARDGAMES_PLAYED, LevelManager.GetInstance()._townID);
			AchievementManager.GetInstance().CustomTrigger(AchievementTriggerType.ALL_TOWNS_FINISHED, LevelManager.GetInstance()._townID);
			AchievementManager.GetInstance().CustomTrigger(AchievementTriggerType.ALL_VEHICLE_TOWNS_FINISHED, LevelManager.GetInstance()._townID);
            if(PlayerDataManager.GetInstance().GetActiveProfile()._gameMode==GameMode.LOCA)
            {
                AchievementManager.GetInstance().CustomTrigger(AchievementTriggerType.ALL_TOWNS_FINISHED_LOCAMODE, LevelManager.GetInstance()._townID);
            }
			AchievementManager.GetInstance().CustomTrigger(AchievementTriggerType.ALL_LEVELS_EXPERT, LevelManager.GetInstance()._levelData._queueDataID);			
			AchievementManager.GetInstance().CustomTrigger(AchievementTriggerType.ALL_LEVELS_PERFECT, LevelManager.GetInstance()._levelData._queueDataID);					
		} else if (LevelManager.GetInstance()._currentScene == SceneType.STONE_DEFENSE) {
			StoneHud hud = (StoneHud) GetWindow(UI_Type.HUD);
			if (hud != null) {
				hud.ShowSummary();
			}

			//check for achievement
			AchievementManager.GetInstance().CustomTrigger(AchievementTriggerType.ALL_GRAVEYARDGAMES_PLAYED, LevelManager.GetInstance()._townID);
			AchievementManager.GetInstance().CustomTrigger(AchievementTriggerType.ALL_TOWNS_FINISHED, LevelManager.GetInstance()._townID);
			AchievementManager.GetInstance().CustomTrigger(AchievementTriggerType.ALL_VEHICLE_TOWNS_FINISHED, LevelManager.GetInstance()._townID);
            if(PlayerDataManager.GetInstance().GetActiveProfile()._gameMode==GameMode.LOCA)
            {
                AchievementManager.GetInstance().CustomTrigger(AchievementTriggerType.ALL_TOWNS_FINISHED_LOCAMODE, LevelManager.GetInstance()._townID);
            }
			AchievementManager.GetInstance().CustomTrigger(AchievementTriggerType.ALL_LEVELS_EXPERT, LevelManager.GetInstance()._levelData._queueDataID);			
			AchievementManager.GetInstance().CustomTrigger(AchievementTriggerType.ALL_LEVELS_PERFECT, LevelManager.GetInstance()._levelData._queueDataID);					
		} else {
			MainHud hud = (MainHud) GetWindow(UI_Type.HUD);
			if (hud != null) {
				hud.ShowSummary();
			}

			//check for achievement
			checkForConsolation =  LevelManager.GetInstance()._totalScore >= LevelManager.GetInstance()._levelData._goalScore;
			if(LevelManager.GetInstance()._totalScore>=LevelManager.GetInstance()._levelData._expertScore){
				AchievementManager.GetInstance().CustomTrigger(AchievementTriggerType.ALL_LEVELS_EXPERT, LevelManager.GetInstance()._levelData._queueDataID);			
			}
			if(LevelManager.GetInstance()._totalScore>=LevelManager.GetInstance()._levelData._perfectScore){
				AchievementManager.GetInstance().CustomTrigger(AchievementTriggerType.ALL_LEVELS_PERFECT, LevelManager.GetInstance()._levelData._queueDataID);					
			}
		}
		
		// check for pass or fail sfx
		if (checkForConsolation) {
			AppManager.GetInstance().PlaySFX("level_win", false);
		} else {
			AppManager.GetInstance().PlaySFX("level_fail", false);
		}
	}

    public void PrepareSummary() {
        // Interior levels use the funeraria summary, which has its own initialization when a side
        // quest fails the level; all other levels use the grave summary.
        if (LevelManager.GetInstance()._levelData._interior)
        {
            FunerariaSummary summary = (FunerariaSummary)GetWindow(UI_Type.FUNERARIA_SUMMARY);
            if (summary != null)
            {
                if (SideQuestManager.GetInstance().CauseLevelFail())
                {
                    summary.InitializeForFailedSideQuest();
                }
                else
                {
                    summary.InitializeSummary();
                }
            }
        }
        else
        {
            GraveSummary summary = (GraveSummary)GetWindow(UI_Type.GRAVE_SUMMARY);
            if (summary != null)
            {
                summary.InitializeSummary();
            }
        }
    }
	
	// =====================================
	// Button click event
	// =====================================
	public void GoToMap() {
		// Each exit path tears the UI down through Reset before handing control to LevelManager.
		Reset();
		LORVOZAFunctions.LogLevelExited();
        LevelManager.GetInstance().LevelPausedToMap();
	}
	
	public void GoToMainMenu() {
		Reset();
		LORVOZAFunctions.LogLevelExited();		
		LevelManager.GetInstance().LevelEndToMainMenu();
	}
	
	public void RestartLevel() {
		int townID = LevelManager.GetInstance()._townID;
		// The logged level number is one-based, e.g. level index 0 is logged as 1.
		int specificID = LevelManager.GetInstance()._levelIndex+1;
		// Logged before Reset, while the level data is still current.
		LORVOZAFunctions.LogLevelRestarted(townID, specificID);
		Reset();
		LevelManager.GetInstance().PlayLevel(false);
	}

	// =====================================
	// interface
	// =====================================	
	public void CreateFader() {
		GameObject obj = (GameObject) MonoBehaviour.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/GameElements/BlackFader"));
		_fader = obj.GetComponent<BlackFader>();
		Assertion.AssertNotNull(_fader, "black fader");
		// The overlay starts fully transparent, so creating it does not darken the screen.
		_fader.SetAlpha(0f);		
		_fader._fadeSpeed = 0.33f;
		// The layer is negated before being applied; SetBlackLayer follows the same convention.
		_fader.SetZLayer(-GlobalVariables.BLACK_LAYER);
	}
	
	public void ShowBlackFade() {
		if (_fader == null) {
			CreateFader();
		}
		
		// In debug mode the map's alpha is not used; every scene gets BLACK_ALPHA.
		if(!UIManager.GetInstance().DebugMode)
		{
			if(LevelManager.GetInstance()._currentScene == SceneType.MAP)
			{
				_fader._maxAlpha = MAP_BLACK_ALPHA;	
			}
			else
			{
				_fader._maxAlpha = BLACK_ALPHA;			
			}
		}
		else
		{
			_fader._maxAlpha = BLACK_ALPHA;
		}
		
		// Restores the fader's default speed, which ShowBlackFadeWithDuration may have changed.
		_fader.ResetSpeed();
		_fader.Show();
	}
	
	public void HideBlackFade() {
		if (_fader == null) {
			CreateFader();
		}
		_fader.Hide();
	}
	
	public bool HasBlackFade() {
		if (_fader == null) {
			return false;
		}
		
		// Any state other than HIDDEN counts, so a fade still in progress reports true.
		return _fader._state != BlackFadeState.HIDDEN;
	}	
	
	public void ShowBlackFadeWithDuration(float delay)
	{
		if (_fader == null) {
			CreateFader();
		}
		
		// Unlike ShowBlackFade, this ignores DebugMode and does not call ResetSpeed, so the speed
		// set here stays until something resets it.
		if(LevelManager.GetInstance()._currentScene == SceneType.MAP)
		{
			_fader._maxAlpha = MAP_BLACK_ALPHA;	
		}
		else
		{
			_fader._maxAlpha = BLACK_ALPHA;
		}
		
		_fader._fadeSpeed = delay;
		_fader.Show();
	}
	
	public void SetBlackLayer(float layer) {
		if (_fader == null) {
			CreateFader();
		}
		
		_fader.SetZLayer(-layer);
	}
	
	// application pause is shared across all UI
	public void TriggerApplicationPause() {
		// Nothing happens while a global pause is already active.
		if (Singleton.GetInstance().CheckGlobalPause()) {
			return;
		}
		Window UI = UIManager.GetInstance().GetWindow(UI_Type.HUD);
		if (UI == null) {
			return;
		}	
		
		// The HUD is cast to the class that matches the current scene type; if no scene check
		// matches, no pause menu is shown.
		if(LevelManager.GetInstance().IsInteriorScene())
		{
			((MainHud) UI).ShowPauseMenu();	
		}
		else if(LevelManager.GetInstance().IsStoneDefense())
		{
			((StoneHud) UI).ShowPauseMenu();			
		}
		else if(LevelManager.GetInstance().IsWhackZombie())
		{
			((WhackHud) UI).ShowPauseMenu();				
		}
		else if(LevelManager.GetInstance().IsMatchThree())
		{
			((MatchThreeHud) UI).ShowPauseMenu();				
		}
	}		
	
	public void Reset() {
		DebugMode = false;
		_allowPause = true;
		
		
		// Windows are only destroyed in this loop; the dictionary is emptied afterwards in one
		// call.
		foreach(UI_Type type in _UIDatabase.Keys)
		{
			_UIDatabase[type].Destroy();
		}

		_UIDatabase.Clear();
		
		if (_fader != null) {
			// The fader's GameObject is destroyed as well, so the next fade call builds a new one
			// through CreateFader.
			MonoBehaviour.Destroy(_fader.gameObject);
		}
		_fader = null;
	}
	// #endregion
	// =====================================
}
