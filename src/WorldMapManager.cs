using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds and runs the world map: the turning globe with its town icons, one focused panel per
/// town, the map buttons and navigator dial, the level hover and selection highlights, the show of
/// a newly unlocked town or level and the map tutorials. MapScene and its states forward updates
/// and input here. Everything built hangs under one root object, which Destroy removes before it
/// drops the instance, so the next map scene builds afresh.
/// </summary>
public class WorldMapManager
{
	public delegate void UnlockedTownEvent();
	public delegate void ToFocusEvent();
	public delegate void FocusedToNormalEvent();

	private const int _MAP_TUTORIAL = 30;
	private const int _COMPASS_TUTORIAL = 20;
	private const int _ACHIEVEMENT_TUTORIAL = 38;
	/// <summary>
	/// A town's bonus round counts as open once the level before this index, the town's last map
	/// level, is done.
	/// </summary>
	private const int _MATCH3_LEVEL_INDEX = 6;
	/// <summary>
	/// The globe's drag factor: one world unit of horizontal drag turns it 9 degrees.
	/// </summary>
	private const float _DEGREE_PER_WORLD = 9f;
	private const float _UNLOCKED_LEVEL_SHOW_TIME = 1f;
	private const string _GRAVEYARD_ICON = "level_6";

	public UnlockedTownEvent _unlockedTownEvent;
	public ToFocusEvent _toFocusEvent;
	public FocusedToNormalEvent _focusedToNormalEvent;

	public int _selectedTown = -1;
	/// <summary>
	/// What the map tutorial's side arrow points at: the navigator dial.
	/// </summary>
	public GameObject _tutorialObject;
	/// <summary>
	/// Each is true while that map tutorial runs on this map.
	/// </summary>
	public bool _withMapTutorial;
	public bool _withCompassTutorial;
	public bool _withAchievementTutorial;

	private GameObject _mapRoot;
	private GameObject _townsObject;
	private Dictionary<int, MapTown> _mapTowns = new Dictionary<int, MapTown>();
	private Dictionary<int, MapFocusedTown> _focusedTowns = new Dictionary<int, MapFocusedTown>();
	private Dictionary<int, List<SpriterAnimatedSprite>> _focusedSpriters = new Dictionary<int, List<SpriterAnimatedSprite>>();
	private MapFocusedTown _focusedTown;
	private Dictionary<string, Button> _buttons = new Dictionary<string, Button>();
	private Navigator _navigator;
	private WorldMap _worldMap;
	private MapBonnie _bonnie;
	private LevelSelectHover _hoverEffect;
	private LevelSelectHover _selectedEffect;
	private TownName _townName;
	private CompassWindow _compassWindow;
	private FunerariaSummary _funerariaSummary;
	private GraveSummary _graveSummary;
	private Match3Summary _match3Summary;

	private float _minMapAngle = 1.1f;
	private float _maxMapAngle = 19.3f;
	private bool _showingUnlockedTown;
	private int _unlockedTown;
	private float _unlockTimer;
	private bool _mapTutorialAdvanced;
	private float _pressMapAngle;
	private bool _refocusAfterTutorial;

	private static WorldMapManager SINGLE_INSTANCE = null;
	public static WorldMapManager GetInstance()
	{
		if (SINGLE_INSTANCE == null)
		{
			SINGLE_INSTANCE = new WorldMapManager();
		}
		return SINGLE_INSTANCE;
	}

	#region Loading

	/// <summary>
	/// Prefab "GMPrefabs/Map/MapTowns" holds one child "town&lt;id&gt;" per town of the level data.
	/// </summary>
	public void LoadMapTowns()
	{
		_mapRoot = new GameObject("WorldMapRoot");
		_townsObject = (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/Map/MapTowns"));
		_townsObject.transform.parent = _mapRoot.transform;

		foreach (int id in LevelDataManager.GetInstance()._townDatabase.Keys)
		{
			MapTown town = _townsObject.transform.FindChild("town" + id).gameObject.AddComponent<MapTown>();
			town._id = id;
			town._active = true;
			town.SetLevelSprites();
			// Locked towns keep their level cups hidden.
			town.SetVisibleLevelSprites(town._isPlayable);
			town.RandomizeSpriterTiming();
			_mapTowns.Add(id, town);
		}
	}

	/// <summary>
	/// One prefab "GMPrefabs/Map/FocusedTown&lt;id&gt;" per town, each with a GMTween on its root.
	/// </summary>
	public void LoadFocusedTowns()
	{
		float scale = GlobalVariables.FOCUSED_TOWN_SCALE;
		foreach (int id in LevelDataManager.GetInstance()._townDatabase.Keys)
		{
			GameObject townObject = (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/Map/FocusedTown" + id));
			townObject.transform.parent = _mapRoot.transform;
			MapFocusedTown focusedTown = townObject.AddComponent<MapFocusedTown>();
			focusedTown.SetTownId(id);
			townObject.transform.localScale = new Vector3(scale, scale, 1f);
			townObject.GetComponent<GMTween>().SetLayer(GlobalVariables.FOCUSEDTOWN_LAYER);
			_focusedTowns.Add(id, focusedTown);
		}
	}

	/// <summary>
	/// Prefab "GMPrefabs/Map/MapButtons": Buttons "button_back", "button_compass",
	/// "button_achievements" and the dial "navigator".
	/// </summary>
	public void LoadButtons()
	{
		GameObject buttonsObject = (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/Map/MapButtons"));
		buttonsObject.transform.parent = _mapRoot.transform;

		string[] names = { "button_back", "button_compass", "button_achievements" };
		foreach (string buttonName in names)
		{
			Button button = buttonsObject.transform.FindChild(buttonName).gameObject.GetComponent<Button>();
			button.InitializeFromPrefab();
			_buttons.Add(buttonName, button);
		}
		_buttons["button_back"]._buttonPressedEvent = ClickedBack;
		_buttons["button_compass"]._buttonPressedEvent = ClickedCompass;
		_buttons["button_achievements"]._buttonPressedEvent = ClickedAchievements;
		// The compass only shows once some town's bonus round is open.
		_buttons["button_compass"].SetVisible(GetMaxMatch3Playable() >= GlobalVariables.MATCH3_TOWN_START);

		_navigator = buttonsObject.transform.FindChild("navigator").gameObject.AddComponent<Navigator>();
		_tutorialObject = _navigator.gameObject;
	}

	/// <summary>
	/// The banner with the name of the hovered or focused town.
	/// </summary>
	public void CreateTownDisplay()
	{
		_townName = new TownName();
		_townName._gameObject.SetActive(false);
		UIManager.GetInstance().AddWindow(_townName);
	}

	/// <summary>
	/// Prefab "GMPrefabs/Map/WorldMap" is the turning globe; the town icons and the travelling
	/// marker ("GMPrefabs/Map/MapBonnie") turn with it.
	/// </summary>
	public void CreateWorldMap()
	{
		GameObject mapObject = (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/Map/WorldMap"));
		// Parented first, so the sky and moon that WorldMap puts beside itself also land under the
		// root.
		mapObject.transform.parent = _mapRoot.transform;
		_worldMap = mapObject.AddComponent<WorldMap>();
		_worldMap.AddChild(_townsObject);

		DeviceData devData = AppManager.GetInstance().GetDeviceData();
		if (devData != null)
		{
			_minMapAngle = devData.MinMapAngle;
			_maxMapAngle = devData.MaxMapAngle;
		}

		GameObject bonnieObject = (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/Map/MapBonnie"));
		bonnieObject.transform.parent = _townsObject.transform;
		_bonnie = bonnieObject.AddComponent<MapBonnie>();
		_bonnie._arriveOnTownEvent = ArrivedOnTown;
	}

	/// <summary>
	/// The globe's own animations, plus one animation at each focused town's "spriter&lt;i&gt;"
	/// child: clip "town&lt;id&gt;_&lt;i&gt;" of spriter "world_map". Weak devices get none.
	/// </summary>
	public void CreateWorldAnimations()
	{
		_worldMap.LoadAnimations();

		if (GlobalVariables.IS_WEAK_DEVICE)
			return;

		foreach (MapFocusedTown focusedTown in _focusedTowns.Values)
		{
			List<SpriterAnimatedSprite> spriters = new List<SpriterAnimatedSprite>();
			for (int i = 0; i < focusedTown._spriterTransforms.Count; i++)
			{
				SpriterAnimatedSprite spriter = new SpriterAnimatedSprite("world_map", "map_vfx");
				spriter._gameObject.transform.parent = focusedTown._spriterTransforms[i];
				spriter._gameObject.transform.localPosition = Vector3.zero;
				spriter.PlayRandomFrame("town" + focusedTown._ID + "_" + (i + 1), true);
				spriters.Add(spriter);
			}
			_focusedSpriters.Add(focusedTown._ID, spriters);
		}
	}

	/// <summary>
	/// Takes LevelManager's town as the selected one, preselects its level in that town's panel
	/// and turns the globe to it, from its lowest angle (town 1's).
	/// </summary>
	public void SyncWithLevelManager()
	{
		LevelManager levelManager = LevelManager.GetInstance();
		_selectedTown = levelManager._townData._ID;
		_focusedTowns[_selectedTown]._selectedLevel = levelManager._levelIndex + 1;
		_worldMap.SetDefaultAngle();
		_worldMap.SetTownAngle(_selectedTown);
	}

	/// <summary>
	/// The highest town from MATCH3_TOWN_START on that is playable and has its map levels done, or
	/// 0 when there is none.
	/// </summary>
	public int GetMaxMatch3Playable()
	{
		int maxTown = 0;
		foreach (MapTown town in _mapTowns.Values)
		{
			if (town._id >= GlobalVariables.MATCH3_TOWN_START && town._id > maxTown
			    && town._isPlayable && town.IsLevelPlayable(_MATCH3_LEVEL_INDEX))
			{
				maxTown = town._id;
			}
		}
		return maxTown;
	}

	/// <summary>
	/// Prefabs "GMPrefabs/Map/LevelHover" (under the pointed level) and "GMPrefabs/Map/LevelSelected"
	/// (under the selected level).
	/// </summary>
	public void CreateHoverEffects()
	{
		_hoverEffect = CreateHover("GMPrefabs/Map/LevelHover");
		_selectedEffect = CreateHover("GMPrefabs/Map/LevelSelected");
	}

	private LevelSelectHover CreateHover(string prefabPath)
	{
		GameObject hoverObject = (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab(prefabPath));
		hoverObject.transform.parent = _mapRoot.transform;
		LevelSelectHover hover = hoverObject.AddComponent<LevelSelectHover>();
		hover.SetVisible(false);
		return hover;
	}

	public void SetWindowPointers()
	{
		UIManager uiManager = UIManager.GetInstance();
		_compassWindow = (CompassWindow)uiManager.GetWindow(UI_Type.COMPASS_MENU);
		_funerariaSummary = (FunerariaSummary)uiManager.GetWindow(UI_Type.FUNERARIA_SUMMARY);
		_graveSummary = (GraveSummary)uiManager.GetWindow(UI_Type.GRAVE_SUMMARY);
		_match3Summary = (Match3Summary)uiManager.GetWindow(UI_Type.MATCH3_SUMMARY);
	}

	/// <summary>
	/// Parks every panel at its hidden start above the screen and switches it off until shown.
	/// </summary>
	public void SetFocusedTownsStartY()
	{
		foreach (MapFocusedTown focusedTown in _focusedTowns.Values)
		{
			focusedTown.SetStartY();
			focusedTown.gameObject.SetActive(false);
		}
	}

	#endregion

	#region Towns and levels

	/// <summary>
	/// True when the level after the one just won is open and was never reached before. A new
	/// town is shown by the marker travelling to it, a new level in the same town by turning the
	/// globe to it for a moment; _unlockedTownEvent is raised when the show ends.
	/// </summary>
	public bool CheckUnlockedLevel()
	{
		LevelManager levelManager = LevelManager.GetInstance();
		if (!levelManager._levelWasPlayed || !levelManager._prevLevelSuccess || !_mapTowns.ContainsKey(levelManager._townID))
		{
			return false;
		}

		int town = levelManager._townID;
		int level = levelManager._levelIndex + 1;
		int levelCount = LevelDataManager.GetInstance().GetTownData(town)._levelList.Length;
		// A bonus round sits past the town's level list and opens nothing.
		if (level > levelCount)
		{
			return false;
		}
		if (level == levelCount)
		{
			town++;
			level = 0;
		}
		if (!_mapTowns.ContainsKey(town))
		{
			return false;
		}

		ProfileData profile = PlayerDataManager.GetInstance().GetActiveProfile();
		bool isNew = town > profile._highestTown || (town == profile._highestTown && level > profile._highestLevelIndex);
		MapTown mapTown = _mapTowns[town];
		// _isPlayable carries the free-version lock, so a locked town is never shown as opened.
		if (!isNew || !mapTown._isPlayable || !mapTown.IsLevelPlayable(level))
		{
			return false;
		}

		_selectedTown = town;
		_unlockedTown = town;
		_showingUnlockedTown = true;
		_focusedTowns[town]._selectedLevel = level + 1;
		_worldMap.SetTownAngle(town);

		if (town == levelManager._townID)
		{
			_unlockTimer = _UNLOCKED_LEVEL_SHOW_TIME;
			return true;
		}

		mapTown.SetTownIconLocked();
		_bonnie.SetTargetTown(town);
		_bonnie.SetRoutes(_mapTowns[levelManager._townID].transform.localPosition, mapTown.transform.localPosition);
		_bonnie.StartTravel();
		return true;
	}

	public bool IfShowingUnlockedTown()
	{
		return _showingUnlockedTown;
	}

	private void ArrivedOnTown()
	{
		_mapTowns[_unlockedTown].SetTownIconUnlocked();
		FinishUnlockShow();
	}

	private void FinishUnlockShow()
	{
		_showingUnlockedTown = false;
		if (_unlockedTownEvent != null)
		{
			_unlockedTownEvent();
		}
	}

	/// <summary>
	/// Opens the selected town's panel; false while a panel is open, an unlock is being shown or
	/// the town is locked. An unknown selection falls back to LevelManager's town.
	/// </summary>
	public bool ShowTown()
	{
		if (_focusedTown != null || _showingUnlockedTown)
		{
			return false;
		}
		if (!_focusedTowns.ContainsKey(_selectedTown))
		{
			_selectedTown = LevelManager.GetInstance()._townData._ID;
		}
		if (!_mapTowns[_selectedTown]._isPlayable)
		{
			return false;
		}

		_worldMap.StopSlowDown();
		_focusedTown = _focusedTowns[_selectedTown];
		// Moves a selection that is not playable to the first level not yet done.
		_focusedTown.GetPlayableLevelIndex();
		_focusedTown.Show();
		_mapTowns[_selectedTown].SetSelected(true);
		_townName.SetTown(_selectedTown);
		return true;
	}

	private void HideFocusedTown()
	{
		_focusedTown.Hide();
		_mapTowns[_focusedTown._ID].SetSelected(false);
		_focusedTown = null;
		HideHoverEffect();
		_selectedEffect.SetVisible(false);
		_townName.SetTown(0);

		if (_focusedToNormalEvent != null)
		{
			_focusedToNormalEvent();
		}
	}

	/// <summary>
	/// Plays the open panel's selected level through LevelManager, or shows its saved result first
	/// when it was played before (that summary's play button then starts it). Does nothing while no
	/// panel is open, as during the panels' own set-up.
	/// </summary>
	public void GoToLevel()
	{
		if (_focusedTown == null)
		{
			return;
		}

		TownData townData = _focusedTown._townData;
		int levelIndex = _focusedTown._selectedLevel - 1;
		if (levelIndex >= townData._levelList.Length)
		{
			return;
		}

		ProfileData profile = PlayerDataManager.GetInstance().GetActiveProfile();
		profile._currentTownID = townData._ID;
		profile._currentLevelIndex = levelIndex;

		LevelManager levelManager = LevelManager.GetInstance();
		levelManager.SetTown(townData._ID);
		levelManager.SetLevel(townData._levelList[levelIndex]);
		levelManager.SnycVariables();

		int score = profile.GetScore(townData._ID, levelIndex);
		if (score <= 0)
		{
			levelManager.PlayLevel();
		}
		else if (levelManager._levelData._interior)
		{
			_funerariaSummary.ShowInMap(score, townData._ID, levelIndex);
		}
		else
		{
			_graveSummary.ShowInMap(score, levelIndex + 1, townData._ID);
		}
	}

	/// <summary>
	/// Back closes the open panel, or else leaves for the main menu. Ignored while a popup is up
	/// or an unlock is being shown.
	/// </summary>
	public void ClickedBack()
	{
		if (IsPopupShown() || _showingUnlockedTown)
		{
			return;
		}
		if (_focusedTown != null)
		{
			HideFocusedTown();
			return;
		}
		LevelManager.GetInstance().GoToMainMenu();
	}

	private void ClickedCompass()
	{
		_compassWindow.Show();
		UIManager.GetInstance().ShowBlackFade();

		// The compass tutorial moves on to its pages about the open compass.
		TutorialManager tutorialManager = TutorialManager.GetInstance();
		if (tutorialManager.GetCurrentTutorialID() == _COMPASS_TUTORIAL)
		{
			tutorialManager.HideArrow();
			if (!tutorialManager._tutorialWindow._hasCC)
			{
				tutorialManager.IncrementNode();
			}
		}
	}

	private void ClickedAchievements()
	{
		TutorialManager tutorialManager = TutorialManager.GetInstance();
		if (tutorialManager.GetCurrentTutorialID() == _ACHIEVEMENT_TUTORIAL)
		{
			tutorialManager.FinishTutorial(_ACHIEVEMENT_TUTORIAL);
		}
		LevelManager.GetInstance().GoToAchievementScene();
	}

	/// <summary>
	/// Called once the compass has closed without starting a bonus round: ends the compass
	/// tutorial if it still runs and goes on to the next map tutorial.
	/// </summary>
	public void ClosedCompass()
	{
		TutorialManager tutorialManager = TutorialManager.GetInstance();
		if (tutorialManager.GetCurrentTutorialID() == _COMPASS_TUTORIAL)
		{
			tutorialManager.SkipCurrentTutorial();
			CheckForTutorials();
		}
	}

	/// <summary>
	/// A developer cheat that opens every level, only in the towns the licence allows.
	/// </summary>
	public void ApplyCheat()
	{
		foreach (MapTown town in _mapTowns.Values)
		{
			if (town._id <= GlobalVariables.SURVEY_TOWN_LIMIT || GlobalVariables.IS_FULL_VERSION || GlobalVariables.IS_UNLOCKED)
			{
				town.SetCheat();
				_focusedTowns[town._id].SetCheat();
			}
		}
	}

	/// <summary>
	/// True while a summary or the compass is up, and while the map is still loading.
	/// </summary>
	private bool IsPopupShown()
	{
		if (_compassWindow == null)
		{
			return true;
		}
		return _compassWindow._state != WindowState.HIDDEN
			|| _funerariaSummary._state != WindowState.HIDDEN
			|| _graveSummary._state != WindowState.HIDDEN
			|| _match3Summary._state != WindowState.HIDDEN;
	}

	#endregion

	#region Effects

	public void ShowHoverEffect(GameObject target, bool flag)
	{
		_hoverEffect.SetVisible(true);
		_hoverEffect.PositionHover(target, flag);
	}

	public void HideHoverEffect()
	{
		_hoverEffect.SetVisible(false);
	}

	public void ShowSelectedEffect(GameObject target)
	{
		_selectedEffect.SetVisible(true);
		_selectedEffect.PositionHover(target, target.name == _GRAVEYARD_ICON);
	}

	#endregion

	#region Tutorials

	/// <summary>
	/// Starts the first pending map tutorial: the map tutorial, then the compass tutorial once the
	/// compass shows, then the achievements tutorial once an achievement is unlocked.
	/// </summary>
	public void CheckForTutorials()
	{
		TutorialManager tutorialManager = TutorialManager.GetInstance();
		if (tutorialManager.GetCurrentTutorialID() != -1)
		{
			return;
		}

		_withMapTutorial = false;
		_withCompassTutorial = false;
		_withAchievementTutorial = false;

		if (!tutorialManager.IsTutorialFinished(_MAP_TUTORIAL))
		{
			tutorialManager.TriggerTutorial(TutorialTriggerDisplay.WORLD_MAP);
			_withMapTutorial = tutorialManager.GetCurrentTutorialID() == _MAP_TUTORIAL;
		}

		if (tutorialManager.GetCurrentTutorialID() == -1 && !tutorialManager.IsTutorialFinished(_COMPASS_TUTORIAL)
		    && _buttons["button_compass"].gameObject.activeSelf)
		{
			tutorialManager.TriggerTutorial(TutorialTriggerDisplay.COMPASS);
			_withCompassTutorial = tutorialManager.GetCurrentTutorialID() == _COMPASS_TUTORIAL;
			if (_withCompassTutorial)
			{
				tutorialManager.SetTarget(_buttons["button_compass"].gameObject);
			}
		}

		if (tutorialManager.GetCurrentTutorialID() == -1 && AchievementManager.GetInstance().CheckAchievementTutorial())
		{
			_withAchievementTutorial = true;
			tutorialManager.SetTarget(_buttons["button_achievements"].gameObject);
		}

		// MapScene keeps a played level's town closed while a tutorial runs; it opens once the
		// tutorials are over.
		if (tutorialManager.GetCurrentTutorialID() != -1)
		{
			LevelManager levelManager = LevelManager.GetInstance();
			_refocusAfterTutorial = levelManager._levelWasPlayed && levelManager._levelIndex != 5;
		}
	}

	/// <summary>
	/// Called by the globe as it turns during the map tutorial: turning it answers a page that has
	/// no continue button, once per press. A press that leaves the globe where it was (the tap that
	/// continued the page before also reaches the globe) turns nothing.
	/// </summary>
	public void UpdateWorldTutorials()
	{
		TutorialManager tutorialManager = TutorialManager.GetInstance();
		if (_mapTutorialAdvanced || tutorialManager.GetCurrentTutorialID() != _MAP_TUTORIAL || tutorialManager._tutorialWindow._hasCC
		    || Mathf.Abs(_worldMap.transform.localRotation.eulerAngles.z - _pressMapAngle) < 0.01f)
		{
			return;
		}
		_mapTutorialAdvanced = true;
		tutorialManager.IncrementNode();
	}

	#endregion

	#region Update and input

	public void Update()
	{
		if (_unlockTimer > 0f)
		{
			_unlockTimer -= Time.deltaTime;
			if (_unlockTimer <= 0f)
			{
				FinishUnlockShow();
			}
		}

		if (!_navigator.IsDragged())
		{
			_navigator.SetAngleFromMap(GetMapAngleRatio());
		}

		List<SpriterAnimatedSprite> spriters;
		if (_focusedTown != null && _focusedSpriters.TryGetValue(_focusedTown._ID, out spriters))
		{
			foreach (SpriterAnimatedSprite spriter in spriters)
			{
				spriter.Update();
			}
		}

		// When a map tutorial has ended, the next pending one starts once no popup is up; when none
		// is left, or one was skipped, a played level's town opens.
		TutorialManager tutorialManager = TutorialManager.GetInstance();
		if (tutorialManager.GetCurrentTutorialID() == -1 && !IsPopupShown())
		{
			if (_withMapTutorial || _withCompassTutorial || _withAchievementTutorial)
			{
				CheckForTutorials();
			}
			if (tutorialManager.GetCurrentTutorialID() == -1 && _refocusAfterTutorial && _focusedTown == null && _toFocusEvent != null)
			{
				_refocusAfterTutorial = false;
				_toFocusEvent();
			}
		}
	}

	public void MouseDownTowns(float x, float y)
	{
		if (IsPopupShown())
		{
			return;
		}
		_mapTutorialAdvanced = false;
		_pressMapAngle = _worldMap.transform.localRotation.eulerAngles.z;

		foreach (Button button in _buttons.Values)
		{
			if (button.MouseDown(x, y))
			{
				return;
			}
		}
		if (_navigator.MouseDown(x, y))
		{
			SetMapFromNavigator();
			return;
		}
		foreach (MapTown town in _mapTowns.Values)
		{
			town.MouseDown(x, y);
		}
		_worldMap.MouseDown(x, y);
	}

	public void MouseMoveTowns(float x, float y)
	{
		if (IsPopupShown())
		{
			return;
		}

		foreach (Button button in _buttons.Values)
		{
			button.MouseMove(x, y);
		}
		bool dragged = _navigator.IsDragged();
		_navigator.MouseMove(x, y);
		if (dragged)
		{
			SetMapFromNavigator();
			return;
		}
		if (_worldMap.MouseMove(x, y))
		{
			return;
		}

		int hoveredTown = 0;
		foreach (MapTown town in _mapTowns.Values)
		{
			if (town.MouseMove(x, y))
			{
				hoveredTown = town._id;
			}
		}
		_townName.SetTown(hoveredTown);
	}

	/// <summary>
	/// True when a playable town was tapped; it becomes the selected town.
	/// </summary>
	public bool MouseUpTowns(float x, float y)
	{
		if (IsPopupShown())
		{
			return false;
		}

		foreach (Button button in _buttons.Values)
		{
			if (button.MouseUp(x, y))
			{
				return false;
			}
		}
		if (_navigator.MouseUp(x, y))
		{
			SetMapFromNavigator();
			return false;
		}
		// A drag of the globe is not a tap.
		if (_worldMap.MouseUp(x, y))
		{
			return false;
		}
		foreach (MapTown town in _mapTowns.Values)
		{
			if (town.MouseUp(x, y))
			{
				_selectedTown = town._id;
				return true;
			}
		}
		return false;
	}

	public void MouseDownFocusedTown(float x, float y)
	{
		if (IsPopupShown() || _buttons["button_back"].MouseDown(x, y))
		{
			return;
		}
		if (_focusedTown != null && _focusedTown.GetState() == WindowState.NORMAL)
		{
			_focusedTown.MouseDown(x, y);
		}
	}

	public void MouseMoveFocusedTown(float x, float y)
	{
		if (IsPopupShown())
		{
			return;
		}
		_buttons["button_back"].MouseMove(x, y);
		if (_focusedTown != null && _focusedTown.GetState() == WindowState.NORMAL)
		{
			_focusedTown.MouseMove(x, y);
		}
	}

	public void MouseUpFocusedTown(float x, float y)
	{
		if (IsPopupShown() || _buttons["button_back"].MouseUp(x, y))
		{
			return;
		}
		if (_focusedTown != null && _focusedTown.GetState() == WindowState.NORMAL)
		{
			_focusedTown.MouseUp(x, y);
		}
	}

	/// <summary>
	/// 0 with the globe at its lowest angle, 1 at its highest.
	/// </summary>
	private float GetMapAngleRatio()
	{
		float angle = _worldMap.transform.localRotation.eulerAngles.z;
		return Mathf.Clamp((angle - _minMapAngle) / (_maxMapAngle - _minMapAngle), 0f, 1f);
	}

	/// <summary>
	/// Turns the globe to the dial's angle. WorldMap turns only by drag, so this plays a press, a
	/// move of the length that reaches the angle, and a release at the same spot, which leaves no
	/// spin.
	/// </summary>
	private void SetMapFromNavigator()
	{
		float target = _minMapAngle + _navigator.GetAngleRatio() * (_maxMapAngle - _minMapAngle);
		float current = _worldMap.transform.localRotation.eulerAngles.z;
		float dragX = -ScreenUtils.WorldDistanceToScreen((target - current) / _DEGREE_PER_WORLD);
		_worldMap.MouseDown(0f, 0f);
		_worldMap.MouseMove(dragX, 0f);
		_worldMap.MouseUp(dragX, 0f);
	}

	#endregion

	public void Destroy()
	{
		if (_mapRoot != null)
		{
			GameObject.Destroy(_mapRoot);
		}
		SINGLE_INSTANCE = null;
	}
}
