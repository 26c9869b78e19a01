/*
 * Holds the state carried between scenes, such as the current town, level, score and cutscene, and
 * loads scenes, as a lazily created singleton. The constructor copies the active profile's town
 * and level through SyncPlayerData and maps each SceneType to a Unity scene name. PlayLevel picks
 * the scene for the current level and may route it through an opening cutscene; LevelEnded scores
 * the run, saves on success, clears per-run data with Reset and returns to the map, possibly
 * through an ending cutscene.
 */
using System.Collections.Generic;

using UnityEngine;

public class LevelManager {
	private static LevelManager SINGLE_INSTANCE = null;
	public static LevelManager GetInstance()
	{
		if(SINGLE_INSTANCE == null)
		{
			SINGLE_INSTANCE = new LevelManager();
		}
		return SINGLE_INSTANCE;
	}
	
	// passed around data
	public TownData _townData;
	public LevelData _levelData;
	public LevelQueueData _selectedQueueData;
	public MainCharacterData _mainCharData;
	
	public int _totalScore;
	public int _prevScore;
	
	public bool _levelWasPlayed;
	public bool _wasMapFocused;
	public int _prevTownFocused;
	public bool _prevLevelSuccess;
	
	public string _applicationToLoad;
	
	public SceneType _previousScene;
	public SceneType _currentScene;
	
	/// <summary>
	/// Scene type to Unity scene name; GoToScene throws for a type missing here, as the Dictionary
	/// indexer does.
	/// </summary>
	private Dictionary<SceneType, string> _scenes;
	
	/// <summary>
	/// _levelIndex is a position in the town's level list, not a level id; SnycVariables derives
	/// both fields from _townData and _levelData.
	/// </summary>
	public int _townID;
	public int _levelIndex;
	
	public bool _allowUpgradeScene;
	public bool _flippedTown;
	
	public CutSceneData _cutsceneData;
	public bool _showPayWall;
	
	public LevelManager() {
		SyncPlayerData();
		
		_scenes = new Dictionary<SceneType, string>();
		
		_scenes.Add(SceneType.MAINMENU,				"MainMenuScene");
		_scenes.Add(SceneType.MAP,					"MapScene");
		_scenes.Add(SceneType.FUNERARIA,			"InteriorScene");
		_scenes.Add(SceneType.MATCH3,				"MatchThreeScene");
		_scenes.Add(SceneType.WHACK_ZOMBIE,			"WhackScene");
		_scenes.Add(SceneType.WHACK_ZOMBIE_PATTERN,	"WhackPatternScene");
		_scenes.Add(SceneType.STONE_DEFENSE,		"StoneDefenseScene");
		_scenes.Add(SceneType.PUZZLE,				"PuzzleScene");
		_scenes.Add(SceneType.CUTSCENE,				"CutScene");
		_scenes.Add(SceneType.RAIL_DEFENSE,			"RailDefenseScene");
		_scenes.Add(SceneType.HELP,					"HelpScene");
		_scenes.Add(SceneType.ACHIEVEMENT,			"AchievementsScene");
		
		_currentScene = SceneType.MAINMENU;
		_previousScene = SceneType.MAINMENU;
		
		_allowUpgradeScene = true;
	}
	
	public void SyncPlayerData() {
		SetTown(PlayerDataManager.GetInstance().GetActiveProfile()._currentTownID);
		_levelIndex = PlayerDataManager.GetInstance().GetActiveProfile()._currentLevelIndex;
		if(_townData._levelList.Length > 0) {
			// A saved index past the town's list is clamped to its last level and written back,
			// e.g. index 7 in a 5-level town becomes 4.
			if (_levelIndex >= _townData._levelList.Length) {
				_levelIndex = _townData._levelList.Length - 1;
				
				Debug.Log("current level " + _levelIndex);
				
				PlayerDataManager.GetInstance().GetActiveProfile()._currentLevelIndex = _levelIndex;	
			}
			SetLevel(_townData._levelList[_levelIndex]);
		} else {
			// A town with no levels falls back to level id 1.
			SetLevel(1);
		}
		
		_levelWasPlayed = false;
		_prevLevelSuccess = false;
		_allowUpgradeScene = true;
		_prevTownFocused = -1;
	}
	
	public bool IsInteriorScene() {
		return _currentScene == SceneType.FUNERARIA;
	}
	
	public bool IsStoneDefense() {
		return _currentScene == SceneType.RAIL_DEFENSE || _currentScene == SceneType.STONE_DEFENSE;
	}
	
	public bool IsWhackZombie() {
		return _currentScene == SceneType.WHACK_ZOMBIE || _currentScene == SceneType.WHACK_ZOMBIE_PATTERN || _currentScene == SceneType.PUZZLE;
	}
	
	public bool IsMatchThree() {
		return _currentScene == SceneType.MATCH3;
	}
	
	public bool IsGameScene() {
		return IsInteriorScene() || IsStoneDefense() || IsWhackZombie();
	}
	
	public void SetLevel(int id) {
		_levelData = LevelDataManager.GetInstance().GetLevelData(id);
		_prevLevelSuccess = false;
	}
	
	public void SetTown(int id) {
		_townData = LevelDataManager.GetInstance().GetTownData(id);
		// Even town ids, e.g. 2 or 4, are marked flipped.
		_flippedTown = id % 2 == 0;
	}
	
	public void SnycVariables() {
		_townID = _townData._ID;
		// Stays 0 when the level id is not in the town's list.
		_levelIndex = 0;
		
		for(int i=0; i<_townData._levelList.Length; i++) {
			if(_townData._levelList[i] == _levelData._ID) {
				_levelIndex = i;
				break;
			}
		}
	}
	
	public void LoadCurrentLevelData() {
		LoadCurrentLevelData(_levelData._ID);
		_totalScore = 0;
		_prevScore = 0;
		
		SnycVariables();
	}
	
	public void LoadCurrentLevelData(int id) {
		Debug.Log("LoadCurrentLevelData " + id);
		
		_levelData = LevelDataManager.GetInstance().GetLevelData(id);
		
		bool isPhone = AppManager.GetInstance().IsPhone();
		// On small-nook phones the phone flag is dropped for rail and stone defense; the check
		// reads _currentScene, so it depends on which scene is current when this runs.
		if (isPhone && GlobalVariables.IsSmallNook()) {
			if (_currentScene == SceneType.RAIL_DEFENSE || _currentScene == SceneType.STONE_DEFENSE) {
				isPhone = false;
			}
		}
		LevelWaypointData.GetInstance().Load(_levelData._waypointID, isPhone);
		
		// The queue object is reused between loads; after Reset clears it, the next load creates a
		// new one.
		if(_selectedQueueData == null)
			_selectedQueueData = new LevelQueueData();
		
		_selectedQueueData.Load(_levelData._queueDataID);
	}
	
	public void AddScore(int addingScore, bool updateUI = true) {
		_prevScore = _totalScore;
		_totalScore += addingScore;
		
		if(updateUI) {
			// Interior levels update the main score display, the stone defense scene its own, and
			// every other case, rail defense and match-three included, the whack display.
			if(_levelData._interior) 
				UIManager.GetInstance().UpdateScoreDisplay();
			else if(_currentScene == SceneType.STONE_DEFENSE) {
				UIManager.GetInstance().UpdateStoneScoreDisplay();
			} else {
				UIManager.GetInstance().UpdateWhackScoreDisplay();
			}
		}
	}
	
	public void LevelEnded(bool finished = true) {
		bool levelSuccess = true;
		
		if(_selectedQueueData != null && _levelData._interior) {
			// Only interior levels with queue data have a goal; others count as successful.
			levelSuccess = _totalScore >= _selectedQueueData._goalScore;
		}
		
		// Unfinished interior runs fail whatever the score, e.g. 900 against a goal of 800 with
		// finished false; non-interior runs succeed even when unfinished.
		bool actualSuccess = (levelSuccess && (finished || !_levelData._interior));
		
		// does outcome have side effects
		if(actualSuccess) {
			// Saving runs before Reset, which zeroes _totalScore.
			SaveAtEnd();
		}
		
		Reset();
		
		_levelWasPlayed = true;
		_prevLevelSuccess = actualSuccess;
		
		// is there an ending cutscene
		if(actualSuccess && _cutsceneData != null && !_cutsceneData._playAtStart) {
			GotoCutscene(SceneType.MAP);
		} else {
			GoToScene(SceneType.MAP);
		}
	}
	
	public void SaveAtEnd() {
		int level = 0;
		
		// Finds the level's position in the town list; 0 when absent, which the tutorial
		// achievement check below treats as the first level.
		for (int i=0; i < _townData._levelList.Length; i++)
		{
			if(_levelData._ID == _townData._levelList[i]) {
				level = i;
				break;
			}
		}
		
		// Match-three saves a per-town score and skips the level score, assistants and
		// achievements.
		if(_currentScene == SceneType.MATCH3) {
			PlayerDataManager.GetInstance().GetActiveProfile().SaveMatch3Score(_townData._ID, _totalScore);
		} else {
			
			AssistantManager.GetInstance().SaveCapturedAssistants();
			
			// check current max level but do not overwrite data if score is lower
			if (_totalScore > PlayerDataManager.GetInstance().GetActiveProfile().GetScore(_townData._ID, level) && GetInstance()._currentScene == SceneType.FUNERARIA) {
				
				// Zombie sprite data is stored only when this run beats the stored score in the
				// interior scene.
				PlayerDataManager.GetInstance().GetActiveProfile().SetZombieSpriters(ZombieManager.GetInstance().GetSpriters());
				
				if(level == 0) {
					AchievementManager.GetInstance().Trigger(AchievementTriggerType.LEVEL_TUTORIAL_END);
				}
			}
			
			// save no matter what
			PlayerDataManager.GetInstance().GetActiveProfile().SaveScore(_townData._ID, level, _totalScore);
		}
	}
	
	public void EndFreemium() {
		// Sets the paywall flag before returning to the main menu; nothing in this class clears
		// it.
		_showPayWall = true;
		LevelEndToMainMenu();
	}
	
	public void LevelEndToMainMenu() {
		Reset();
		_levelWasPlayed = false;
		GoToScene(SceneType.MAINMENU);
	}
	
	public void LevelPausedToMap() {
		Reset();
		// Counts as played but unsuccessful, and nothing is saved.
		_levelWasPlayed = true;
		_prevLevelSuccess = false;
		GoToScene(SceneType.MAP);
	}
	
	public bool IsTutorialLevel() {
		return _townID == 1 && _levelIndex == 0;
	}
	
	public void GoToMatch3(int townID = -1) {
		if(townID != -1) {
			SetTown(townID);	
			_townID = townID;
		}
		
		// Uses a fixed level index and marks the current level data as not interior, so AddScore
		// and LevelEnded treat the run as non-interior.
		_levelIndex = 6;
		_levelData._interior = false;
		
		SceneType type = SceneType.MATCH3;
		
		GoToScene(type);
	}
	
	public void PlayLevel(bool allowCutscene = true) {		
		Singleton.GetInstance().ResetGlobalPause();
		
		SceneType type = SceneType.FUNERARIA;
		
		_allowUpgradeScene = true;
		
		// _levelData must already be set, e.g. by SetLevel; SnycVariables derives town id and
		// index from it.
		SnycVariables();
		
		if(!_levelData._interior) {
			// Non-interior levels map their graveyard type to a scene; interior levels stay in
			// FUNERARIA.
			type = GetScene((GraveyardType)_levelData._graveyardType);
		} else if(_townID == 1 && _levelIndex == 0) {
			// The tutorial level, town 1 index 0, turns the upgrade scene off.
			_allowUpgradeScene = false;
		}
		
		// Drops cutscene data left from an earlier level before the check below.
		_cutsceneData = null;
		
		bool gotoCutScene = false;
		
		// check play count
		PlayerDataManager.GetInstance().GetActiveProfile().UpdateHighestTown(_townID, _levelIndex);
		
		gotoCutScene = CutSceneManager.GetInstance().CheckIfLevelHasCutScene();
		
		// Opening cutscenes play only when allowCutscene is true; the level scene is then passed
		// on as the cutscene's next scene.
		if(gotoCutScene && _cutsceneData._playAtStart && allowCutscene) {
			GotoCutscene(type);
		} else {
			GoToScene(type);
		}
	}
	
	private SceneType GetScene(GraveyardType type) {
		if(type == GraveyardType.WHACK_ZOMBIE) {
			return SceneType.WHACK_ZOMBIE;
		} else if(type == GraveyardType.WHACK_ZOMBIE_PATTERN) {
			return SceneType.WHACK_ZOMBIE_PATTERN;
		} else if(type == GraveyardType.STONE_DEFENSE) {
			return SceneType.STONE_DEFENSE;
		} else if(type == GraveyardType.TRAIN_DEFENSE) {
			return SceneType.RAIL_DEFENSE;
		} else if(type == GraveyardType.PUZZLE) {
			return SceneType.PUZZLE;
		}
		
		// Any other graveyard type falls back to match-three.
		return SceneType.MATCH3;
	}
	
	public void GotoCutscene (SceneType nextScene = SceneType.MAP) {
		Assertion.AssertNotNull(_cutsceneData, "_cutsceneData");
		
		CutSceneManager.GetInstance().SetCutScene(_cutsceneData._name);
		
		// Only opening cutscenes set the next scene; for ending cutscenes the nextScene argument
		// is not used.
		if (_cutsceneData._playAtStart) {
			CutSceneManager.GetInstance()._nextScene = _scenes[nextScene];
			CutSceneManager.GetInstance()._nextSceneType = nextScene;
		}
		
		// Clearing the data keeps the same cutscene from being shown again.
		_cutsceneData = null;
		GoToScene(SceneType.CUTSCENE);
	}
	
	public void GotoSurveyEnd () {
		_cutsceneData = null;
		CutSceneManager.GetInstance().SetCutScene("SurveyEnd");
		GoToScene(SceneType.CUTSCENE);
	}
	
	public void GotoCredits () {
		_cutsceneData = null;
		CutSceneManager.GetInstance().SetCutScene("Credits");
		CutSceneManager.GetInstance()._nextScene = _scenes[ SceneType.MAINMENU ];
		CutSceneManager.GetInstance()._nextSceneType = SceneType.MAINMENU;
		GoToScene(SceneType.CUTSCENE);
	}
	
	public void GoToHelp () {
		Debug.Log("GoToHelp()");
		GoToScene(SceneType.HELP);
	}
	
	public void GoToAchievementScene () {
		GetInstance()._levelWasPlayed = false;
		GoToScene(SceneType.ACHIEVEMENT);
	}
	
	public void GoToMainMenu () {
		_levelWasPlayed = false;
		GoToScene(SceneType.MAINMENU);
	}
	
	public void GoToMap () {
		_levelWasPlayed = false;
		GoToScene(SceneType.MAP);
	}
	
	public void GoToScene(string scene) {
		// Loads by name without updating _currentScene or _previousScene.
		Application.LoadLevel(scene);
	}
	
	public void GoToScene (SceneType sceneType) {
		// _previousScene changes only on a real scene change, so reloading the current scene keeps
		// it.
		if (_currentScene != sceneType)
		{
			_previousScene = _currentScene;
			_currentScene = sceneType;
		}
	
		GoToScene(_scenes[sceneType]);
	}
	
	public void Reset() {
		// Clears per-run data only; town, level and flags such as _levelWasPlayed are kept.
		_selectedQueueData = null;
		_mainCharData = null;
		_totalScore = 0;
		_prevScore = 0;
	}
}
