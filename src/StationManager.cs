/*
 * Keeps a single shared registry of every placed station and drives it through the level editor,
 * the upgrade shop and live play. Stations enter through the AddStation overloads, which give each
 * one its position in _stationList as its index and a per-type running number taken from
 * _stationIdCounter. Later passes build the derived stretcher and casket lists, the upgrade
 * indicators and arrows, and one assistant platform per station type, all from _stationList.
 * SetupCasketLaunchers must run before the casket methods and the launcher part of Update, since
 * it builds the _caskets list they read. Reset tears the registry down, and the next AddStation
 * rebuilds it through Initialize.
 */
using UnityEngine;
using System.Collections.Generic;


public class StationManager : InputHandler
{
	//fields
	public List<Station> 	_stationList;
	public List<Station> 	_stretchers;
	public List<Station> 	_caskets;
	
	/// <summary>
	/// Maps a station type id to the number of stations of that type created so far. The value
	/// before each increment becomes the new station's number, so the first of a type is 0 and the
	/// second is 1.
	/// </summary>
	public Dictionary<int, 	int> 	_stationIdCounter;
	/// <summary>
	/// One platform per station type id, never per station, because AddPlatform refuses a second
	/// platform for an id that is already present.
	/// </summary>
	public Dictionary<int, 	AssistantPlatform> 	_platforms;
	
	public GameObject 		_gameObject;
	public Station 			_heldStation;
	public AssistantPlatform _heldPlatform;
	public bool 			_hasFreezer;
	public Station 			_lastHeldStation;
	/// <summary>
	/// The local position that _lastHeldStation had when it was picked up, kept so that UndoStation
	/// can put it back.
	/// </summary>
	public Vector3 			_lastPosition;

	public List<UpgradeArrow> 			_upgradeArrows;
	/// <summary>
	/// Keyed by station _index, so each station can hold at most one indicator.
	/// </summary>
	public Dictionary<int, UpgradeIndicator> 	_upgradeIndicators;
	public Hook 			_hook;
	public bool 			_paused;
	public bool 			_checkSpeedBoost;
	public bool _upgradeTutorial;
	
	/// <summary>
	/// Added to _gameObject on the first CloseCaskets call and reused on later calls to delay
	/// LaunchCaskets.
	/// </summary>
	private ScheduledEvent 	_launchScheduler;


	public StationManager ()
	{
		Initialize();
	}
	
	private static StationManager SINGLE_INSTANCE = null;
	/// <summary>
	/// Creates the instance lazily on first request. The constructor then runs Initialize, which
	/// pushes the input layer and builds the hook.
	/// </summary>
	public static StationManager GetInstance()
	{
		if (SINGLE_INSTANCE == null)
		{
			SINGLE_INSTANCE = new StationManager();
		}
		
		return SINGLE_INSTANCE;
	}
	
	/// <summary>
	/// Each null collection is created only if missing, so calling this again keeps existing
	/// contents. The input layer is pushed on every call, and the held and undo state and the pause
	/// and freezer flags are always reset.
	/// </summary>
	public void Initialize()
	{
		InputManager.GetInstance().PushLayer(eInputLayers.STATIONS, this, LayerControl.PROCESS_BELOW_LAYERS);
		
		if (_stationList == null)
		{
			_stationList = new List<Station>();
		}
		
		if (_stretchers == null)
		{
			_stretchers = new List<Station> ();
		}
		
		if (_gameObject == null)
		{
			_gameObject = new GameObject();
			_gameObject.name = "Stations";
		}
		
		if (_stationIdCounter == null)
		{
			_stationIdCounter = new Dictionary<int, int>();
		}
		
		// Seeds a zero count for every id in the station database, so the dictionary lookups in
		// AddStation find a key. Ids outside the database are added later by
		// UpdateStationCounters.
		if (_stationIdCounter.Count <= 0)
		{
			foreach (int id in GMDataManager.GetInstance()._stationDatabase.Keys)
			{
				_stationIdCounter.Add (id, 0);
			}
		}
		
		if (_hook == null)
		{
			GameObject go = (GameObject)Object.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/GameElements/hook"));
			go.transform.parent = _gameObject.transform;
			go.name = "hook";
			_hook = go.GetComponent<Hook>();
		}
		
		_heldStation = null;
		_lastHeldStation = null;
		_lastPosition = new Vector3 (0, 0, 0);
		_hasFreezer = false;
		_paused = false;
		_upgradeTutorial = false;
	}
	
	/// <summary>
	/// Speed-boost checking is off by default. It is turned on only in town 1 or at level index 0,
	/// and then only while the profile's tutorial entry for that key still reads 0.
	/// </summary>
	public void SetTutorialVariables()
	{
		_checkSpeedBoost = false;
		
		if (LevelManager.GetInstance()._townID == 1 || LevelManager.GetInstance()._levelIndex == 0)
		{
			int key = 21;
			_checkSpeedBoost = (PlayerDataManager.GetInstance().GetActiveProfile().GetTutorial(key) == 0);
		}
	}
	
	public void SetInToolMode()
	{
		InputManager.GetInstance().PopLayer(eInputLayers.STATIONS);
	}
	
	/* NORMAL STATION CREATION */
	public void AddStation()
	{
		if (_gameObject == null || _stationList == null)
		{
			Initialize();
		}
		
		// The integer overload excludes the upper bound, so the id is a type from 0 to 7. The same
		// holds for the coordinates below: x falls in 100–899 and y in 100–549.
		int id = Random.Range (0, 8);
		
		Station station = new Station(id);
		
		station._gameObject.transform.parent = _gameObject.transform;
		Utils.SeedRandomizer();
		float x = Random.Range (100, 900);
		
		Utils.SeedRandomizer();
		float y = Random.Range (100, 550);
		
		station.SetPosition(x, y);
		station._index = _stationList.Count;
		_stationList.Add (station);
		
		// Takes the number before UpdateStationCounters increments it. For example, with two
		// stations of this id already created, the counter reads 2, this station becomes number 2,
		// and the counter moves to 3.
		station.SetStationNumber(_stationIdCounter[id]);
		UpdateStationCounters(id);
	}
	
	/// <summary>
	/// Places the new station on the waypoint nearest the map centre, not at a screen position.
	/// </summary>
	public void AddStation(int id)
	{
		if (_gameObject == null || _stationList == null)
		{
			Initialize();
		}
		
		Station station = new Station(id);
		
		station._gameObject.transform.parent = _gameObject.transform;
		station._index = _stationList.Count;
		_stationList.Add (station);
		
		int nearestWaypointToCenter = Map.GetInstance().WaypointNearestCenter();
		station.SetWaypoint(nearestWaypointToCenter);
		station.SetStationNumber(_stationIdCounter[id]);
		UpdateStationCounters(id);
	}
	
	/// <summary>
	/// Editor version of AddStation(int). It also creates editor waypoints for the station's "wpt1"
	/// and "wpt2" points and an assistant platform for its type.
	/// </summary>
	public void AddStationInTool(int id)
	{
		//new station and station transform
		if (_gameObject == null || _stationList == null)
		{
			Initialize();
		}
		
		Station station = new Station(id);
		
		station._gameObject.transform.parent = _gameObject.transform;
		station._index = _stationList.Count;
		_stationList.Add (station);
		int nearestWaypointToCenter = Map.GetInstance().WaypointNearestCenter();
		station.SetWaypoint(nearestWaypointToCenter);
		station.SetStationNumber(_stationIdCounter[id]);
		UpdateStationCounters(id);
		
		
		for (int i = 1; i <= 2; i++)
		{
			string key = "wpt" + i.ToString();
			Vector2 waypointPos = station.GetStationPoints(key);
			
			// A zero vector means the station has no such point, so no waypoint is created and the
			// key stays absent from _waypoints.
			if (waypointPos != Vector2.zero)
			{
				int waypointID = WaypointToolManager.GetInstance().CreateWaypoint(waypointPos.x, waypointPos.y);
				station._waypoints.Add (key, waypointID);
			}
		}
		
		//add platform (not for lever)
		if (id != (int)StationType.STRETCHER && 
			id != (int)StationType.GRAVE &&
			id != (int)StationType.STEROID_CHAIR &&
			id != (int)StationType.LEVER && 
			id != (int)StationType.CASKET)
		{
			// AddPlatform returns null and creates nothing if this type already has a platform.
			AddPlatform(id);
		}
	}

	/// <summary>
	/// Adopts a station that already exists and does not assign it a number, so it keeps whatever
	/// _stationNumber it carries. The counter is still incremented, so HasStation reports the type
	/// as present.
	/// </summary>
	public void AddStation(Station st)
	{
		//new station and station transform
		if (_gameObject == null || _stationList == null)
		{
			Initialize();
		}
		
		st._index = _stationList.Count;
		_stationList.Add (st);
		st._gameObject.transform.parent = _gameObject.transform;
		
		UpdateStationCounters(st._ID);
	}
	
	/// <summary>
	/// Only the calls matter here; the positions returned for each waypoint key are not kept.
	/// </summary>
	public void PrepareWaypointTransforms()
	{
		//use for game
		for (int i = 0; i < _stationList.Count; i++)
		{
			foreach (string key in _stationList[i]._waypoints.Keys)
			{
				_stationList[i].GetStationPoints(key);
			}
		}
	}
	
	/// <summary>
	/// Unknown ids are added with 0 first, so the increment never fails on a missing key.
	/// </summary>
	public void UpdateStationCounters(int id)
	{
		//first, lets check if the dictionary has this id
		if (!_stationIdCounter.ContainsKey(id))
		{
			_stationIdCounter.Add(id, 0);
		}
		
		//increment the number of the station
		int count = _stationIdCounter[id];
		count++;
		_stationIdCounter[id] = count;
	}
	
	//remove STATION from list and destroy
	public void RemoveStation(Station st)
	{
		if (st == null)
		{
			return;
		}
		
		_stationList.Remove(st);
		
		//reset the counter only once no station of this type is left
		int val = _stationIdCounter[st._ID];
		if (CountAvailableStation(st._ID) == 0) val = 0;
		_stationIdCounter[st._ID] = val;
		
		//get rid of waypoints
		if (st._waypoints != null && st._waypoints.Count > 0)
		{
			foreach (string key in st._waypoints.Keys)
			{
				WaypointToolManager.GetInstance().RemoveWaypoint(st._waypoints[key]);
			}
		}
		
		if (val <= 0)
		{
			RemovePlatform(st._ID);
		}
		
		st.Destroy();
	}
	
	/// <summary>
	/// Finds the first station matching both type and number; if none matches, RemoveStation(null)
	/// simply returns.
	/// </summary>
	public void RemoveStation(int id, int stNumber)
	{
		Debug.Log ("remove: " + id);
		
		Station st = null;
		for (int i = 0; i < _stationList.Count; i++)
		{
			Station station = _stationList[i];
			if (station._ID == id && station._stationNumber == stNumber)
			{
				st = station;
				break;
			}
		}
		
		RemoveStation (st);
	}
	
	//get station
	public Station GetStation(int id, int number)
	{
		for (int i = 0; i < _stationList.Count; i++)
		{
			Station station = _stationList[i];
			if (station._ID == id && station._stationNumber == number)
			{
				return station;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns the first station in list order whose game object is active and which reports itself
	/// available, or null.
	/// </summary>
	public Station GetVacantStation(int id)
	{
		for (int i = 0; i < _stationList.Count; i++)
		{
			Station station = _stationList[i];
			if (station._ID == id && station._gameObject.active && station.IsAvailableForUse())
			{
				return station;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Only idle zombies on stations that are neither caskets nor freezers qualify. A new list is
	/// built on each call.
	/// </summary>
	public List<Station> GetStationsWithZombies()
	{
		List<Station> stations = new List<Station>();
		stations.Clear();
		
		for (int i = 0; i < _stationList.Count; i++)
		{
			if (_stationList[i].HasZombie() &&
				!_stationList[i].IsCasket() && !_stationList[i].IsFreezer() &&
				_stationList[i]._zombie.IsIdle())
			{
				stations.Add (_stationList[i]);
			}
		}
		
		return stations;
	}
	
	public Station GetRandomStationWithZombie(Zombie attacker)
	{
		//added a zombie on the station, get a new station to attack
		List<Station> stations = GetStationsWithZombies();
		
		Station aStation = null;
		if (stations.Count <= 0)
		{
			return aStation;
		}
		
		// Random.value lies in [0,1], so the cast gives 0–100 before the modulo. For example, 0.57
		// gives 57, and 57 % 3 = 0 for three stations. If that station belongs to the attacker,
		// the next index is used, wrapping to 0.
		int index = (int)(Random.value * 100) % stations.Count;
		if (stations[index]._zombie == attacker)
		{
			//cannot attack own station, get next index
			int prevIndex = index;
			index++;
			if (index >= stations.Count) index = 0;
			
			// Only one candidate exists and it is the attacker's own station, so there is nothing
			// to attack.
			if (prevIndex == index)
			{
				//no available station
				return aStation;
			}
		}
		
		aStation = stations[index];
		return aStation;
	}
	
	/// <summary>
	/// Candidates are regular activity stations that are empty, usable and not messy or destroyed.
	/// Their list indices are collected and one is picked with the same 0–100 modulo scheme.
	/// </summary>
	public Station GetRandomActivityStation()
	{
		List<int> stationNums = new List<int>();
		stationNums.Clear();
		
		for (int i = 0; i < _stationList.Count; i++)
		{
			if (_stationList[i].IsRegularActivityType() &&
				_stationList[i]._zombie == null &&
				_stationList[i].IsUsable() &&
			    !_stationList[i].IsMessyOrDestroyed())
			{
				stationNums.Add (i);
			}
		}
		
		//fail, couldn't find any stations to zombie to
		if (stationNums.Count == 0)
		{
			return null;
		}
		
		int index = (int)(Random.value * 100) % stationNums.Count;
		return _stationList[stationNums[index]];
	}
	
	/// <summary>
	/// Answers from the creation counter, not from the live list, so it is true once any station of
	/// the type has been counted.
	/// </summary>
	public bool HasStation(int id)
	{
		if (_stationIdCounter == null)
		{
			return false;
		}
		
		if (_stationIdCounter.ContainsKey(id))
		{
			return (_stationIdCounter[id] > 0);
		}
		
		return false;
	}
	
	public Station GetStationByIndex(int index)
	{
		if (index >= 0 && index < _stationList.Count)
		{
			return _stationList[index];
		}
		
		return null;
	}
	
	/// <summary>
	/// Searches every station's waypoint map for the waypoint id; used to tell station-owned
	/// waypoints from free ones.
	/// </summary>
	public bool StationOwnsWaypoint(int id)
	{
		for (int i = 0; i < _stationList.Count; i++)
		{
			foreach (string key in _stationList[i]._waypoints.Keys)
			{
				if (_stationList[i]._waypoints[key] == id) return true;
			}
		}
		
		return false;
	}
	
	public void SetLeverActive()
	{
		// Looks up the lever numbered 0, which is the first lever created while the counter
		// started at zero.
		Station station = GetStation((int)StationType.LEVER, 0);
		if (station != null)
		{
			station.SetActiveLever();
		}
	}
	
	/// <summary>
	/// Also drops the waypoint tool's undo details, so only the station move can be undone
	/// afterwards.
	/// </summary>
	public void SetLastStation(Station st)
	{
		if (st != null)
		{
			_lastHeldStation = st;
			_lastPosition = _lastHeldStation._gameObject.transform.localPosition;
			WaypointToolManager.GetInstance().RemoveUndoDetails();
		}
	}
	
	/// <summary>
	/// Restores the saved position through screen coordinates, because SetPosition takes screen
	/// values. Each owned waypoint is then moved to its station-side transform and its lines are
	/// redrawn.
	/// </summary>
	public void UndoStation()
	{
		if (_lastHeldStation != null)
		{
			/* set original position */
			Vector2 posInScreenCoords = ScreenUtils.WorldToScreen(_lastPosition);
			_lastHeldStation.SetPosition(posInScreenCoords.x, posInScreenCoords.y);
			
			/* set waypoints and lines */
			foreach (string key in _lastHeldStation._waypoints.Keys)
			{
				Transform tr = _lastHeldStation._wpTransforms[key];
				Vector2 wayPosition = ScreenUtils.WorldToScreen(tr.position);
				int id = _lastHeldStation._waypoints[key];
				WaypointToolManager.GetInstance().SetWaypointPosition(id, wayPosition.x, wayPosition.y);
				WaypointToolManager.GetInstance().UpdateLinePositions(id);
			}
		}
	}


	/**** input *****/
	public bool MouseDown(float x, float y) 
	{
		return false;
	}
	
	public bool MouseUp(float x, float y)
	{
		return false;
	}
	
	public void MouseMove(float x, float y)
	{
		
	}

	public bool ClickedButton(KeyCode keycode)
	{
		return false;
	}
	
	/// <summary>
	/// A station under the pointer takes precedence; a platform is picked only when no station was
	/// hit. The return value is false in every case.
	/// </summary>
	public bool MouseDownInTool(float x, float y)
	{
		_heldStation = GetHitStation(x, y);
		SetLastStation(_heldStation);

		if (_heldStation == null)
		{
			_heldPlatform = GetHitPlatform(x, y);
		}

		return false;
	}

	public bool MouseUpInTool(float x, float y)
	{
		_heldStation = null;
		_heldPlatform = null;
		return false;
	}

	/// <summary>
	/// After moving the station, each owned waypoint is moved to the station's matching transform,
	/// which moved with it, and its lines are refreshed.
	/// </summary>
	public void MouseMoveInTool(float x, float y)
	{
		if (_heldStation != null)
		{
			_heldStation.SetPosition(x, y);
		
			//check if there's a waypoint to move
			foreach (string key in _heldStation._waypoints.Keys)
			{
				Transform tr = _heldStation._wpTransforms[key];
				Vector2 wayPosition = ScreenUtils.WorldToScreen(tr.position);
				int id = _heldStation._waypoints[key];
				WaypointToolManager.GetInstance().SetWaypointPosition(id, wayPosition.x, wayPosition.y);
				WaypointToolManager.GetInstance().UpdateLinePositions(id);
			}
		}
   
		if (_heldPlatform != null)
		{
			_heldPlatform.SetPosition(x, y);
		}
	}

	/// <summary>
	/// Rebuilds _stretchers from _stationList. Each stretcher is parked at (screen width, 1.3 ×
	/// screen height) and hidden, and gets a move entity. For example, on a 1024×768 screen the
	/// park point is (1024, 998.4).
	/// </summary>
	public void SetStretcherList()
	{
		_stretchers.Clear();
		for (int i = 0; i < _stationList.Count; i++)
		{
			if (_stationList[i]._type == StationType.STRETCHER)
			{
				_stretchers.Add (_stationList[i]);
				_stationList[i].SetPosition(GlobalVariables.SCREENWIDTH, (1.3f * GlobalVariables.SCREENHEIGHT));
				
				_stationList[i].SetVisible(false);
				_stationList[i].CreateMoveEntity();
			}
		}
	}
	
	/// <summary>
	/// Returns stretchers to their original positions and makes them visible for the shop. Their
	/// "sprite1" hit boxes are refreshed and enlarged so they can be clicked.
	/// </summary>
	public void PrepareStretchersForUpgrade()
	{
		//after hitting pause, we need to reset the stretchers
		for (int i = 0; i < _stretchers.Count; i++)
		{
			_stretchers[i].SetVisible(true);
			_stretchers[i].SetPosition(_stretchers[i]._originalPosition.x, _stretchers[i]._originalPosition.y);
			_stretchers[i]._sprites["sprite1"].UpdateHitBox();
			_stretchers[i]._sprites["sprite1"].SetHitIncrease();
		}
	}
	
	/// <summary>
	/// Undoes PrepareStretchersForUpgrade by parking the stretchers at the same off-screen point
	/// that SetStretcherList uses.
	/// </summary>
	public void PrepareStretchersForGame()
	{
		//after hitting pause, we need to reset the stretchers
		for (int i = 0; i < _stretchers.Count; i++)
		{
			_stretchers[i].SetPosition(GlobalVariables.SCREENWIDTH, (1.3f * GlobalVariables.SCREENHEIGHT));
			_stretchers[i].SetVisible(false);
		}
	}

	public void SetupStationTimers()
	{
		for (int i = 0; i < _stationList.Count; i++)
		{
			if (_stationList[i]._type == StationType.LEVER)
			{
				continue;
			}
			
			Station st = _stationList[i];
			st.SetupTimer();
		}
	}

	/// <summary>
	/// Needs _caskets from SetupCasketLaunchers. Every casket first gets its cash text and an empty
	/// launcher, and then unusable ones are dropped from _caskets, though they stay in
	/// _stationList.
	/// </summary>
	public void SetupCasketTexts()
	{
		for (int i = 0; i < _caskets.Count; i++)
		{
			Station st = _caskets[i];
			st.SetupCashText();
			st._launcher.ShowEmptyLauncher();
		}
		
		//remove unusable caskets from the list
		for (int i = _caskets.Count - 1; i >= 0; i--)
		{
			if (i < _caskets.Count && !_caskets[i].IsUsable())
			{
				_caskets.RemoveAt(i);
			}
		}
	}
	
	/// <summary>
	/// Rebuilds _caskets in list order and gives each casket its launcher. Every later casket
	/// method relies on those launchers existing.
	/// </summary>
	public void SetupCasketLaunchers()
	{
		if (_caskets == null)
		{
			_caskets = new List<Station>();
		}
		_caskets.Clear();
		
		for (int i = 0; i < _stationList.Count; i++)
		{
			Station station = _stationList[i];
			if (station._type == StationType.CASKET)
			{
				station.CreateLauncher();
				_caskets.Add(station);
			}
		}
	}

	public void LoadCaskets()
	{
		for (int i = 0; i < _caskets.Count; i++)
		{
			Station st = _caskets[i];
			if (st.IsUsable())
			{
				st._launcher.Load();
			}
		}
	}
	
	

	
	/// <summary>
	/// Raises levels to their minimums first, so the shop sprites reflect at least the minimum
	/// level. _hasFreezer only latches to true here; it is cleared again only by Initialize.
	/// </summary>
	public void SetSpritesForUpgrading()
	{
		SetUpgradesFirstLevel();
		
		for (int i = 0; i < _stationList.Count; i++)
		{
			if (_stationList[i]._type == StationType.LEVER)
			{
				//lever has its own button upgrade
				continue;
			}
			
			_stationList[i].UpdateUpgradedSpritesShopping();
			
			if (_hasFreezer == false)
			{
				_hasFreezer = _stationList[i].IsFreezer();
			}
		}
	}
	
	public void SetSpritesForTool()
	{
		for (int i = 0; i < _stationList.Count; i++)
		{
			if (_stationList[i]._type == StationType.LEVER)
			{
				//lever has its own button upgrade
				continue;
			}
			_stationList[i].UpdateUpgradedSpritesTool();
		}
	}
	
	public void SetSpritesForIngame()
	{
		for (int i = 0; i < _stationList.Count; i++)
		{
			if (_stationList[i]._type == StationType.LEVER)
			{
				//lever has its own button upgrade
				continue;
			}
		
			_stationList[i].UpdateUpgradedSprites();
		}
	}
	
	public void SetUpgradesFirstLevel()
	{
		for (int i = 0; i < _stationList.Count; i++)
		{
			if (_stationList[i]._type == StationType.LEVER)
			{
				//lever has its own button upgrade
				continue;
			}
			
			Station st = _stationList[i];
			// Example: a station saved at level 0 with a minimum of 1 is raised to 1. A station
			// already at 2 is left alone.
			if (st._dataSaved._upgradeLevel < st._minimumLevel)
			{
				st._dataSaved._upgradeLevel = st._minimumLevel;
			}
		}
	}
	
	public void SyncTimerColorWithUpgradeLevel()
	{
	}
	
	public void SetupUpgradeStats()
	{
		for (int i = 0; i < _stationList.Count; i++)
		{
			if (_stationList[i]._type == StationType.LEVER)
			{
				//lever has its own button upgrade
				continue;
			}
			
			Station st = _stationList[i];
			st.SetupUpgradeStats();
		}
	}
	
	public void HideGraves()
	{
		for (int i = 0; i < _stationList.Count; i++)
		{
			if (_stationList[i]._type == StationType.GRAVE)
			{
				Station station = _stationList[i];
				station.SetVisible(false);
			}
		}
	}
	
	/// <summary>
	/// Only graves are stopped; every other type is skipped.
	/// </summary>
	public void StopStationActivities()
	{
		for (int i = 0; i < _stationList.Count; i++)
		{
			if (_stationList[i]._type != StationType.GRAVE) continue;
			
			Station station = _stationList[i];
			station.StopProcessing();
		}
	}
	
	/// <summary>
	/// The station under the pointer stays in _heldStation, and UpgradeStation later applies the
	/// confirmed upgrade to it. The method returns true only when the confirmation window was
	/// opened.
	/// </summary>
	public bool Upgrade_MouseUp(float x, float y)
	{
		_heldStation = GetHitStation(x, y);
		if (_heldStation != null && _heldStation._type == StationType.LEVER) return false;
		
		if (_heldStation != null && _heldStation.AllowUpgrades())
		{
			UpgradeConfirmWindow win = (UpgradeConfirmWindow)UIManager.GetInstance().GetWindow(UI_Type.UPGRADE_CONFIRMATION);
			win.Setup(_heldStation);
			win.Show();
			
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Returns true only when the hovered upgradable station changes. Hovering nothing upgradable
	/// clears _heldStation, but hovering the lever leaves it unchanged.
	/// </summary>
	public bool Upgrade_MouseMove(float x, float y)
	{
		Station hitStation = GetHitStation(x, y);
		if (hitStation != null && hitStation._type == StationType.LEVER) return false;
		
		if (hitStation == null || !hitStation.AllowUpgrades())
		{
			_heldStation = null;
			return false;
		}

		if (hitStation != _heldStation)
		{
			_heldStation = hitStation;
			return true;
		}
		
		return false;
	}
	
	public void HideUpgradeWindows()
	{
	}
	
	/// <summary>
	/// The purchase sound plays even when no upgrade happened.
	/// </summary>
	public void UpgradeStation()
	{
		//get the station and set the properties
		if (_heldStation == null)
		{
			Debug.Log ("_heldStation is null");
		} else {
			if (!_heldStation.AllowUpgrades())
			{
				Debug.Log ("held stations AllowUpgrades: " + _heldStation.AllowUpgrades());
			}
		}
		
		if (_heldStation != null && _heldStation.AllowUpgrades())
		{
			_heldStation.UpgradeStation();
		}
		
		AppManager.GetInstance().PlaySFX("buy", false);
	}
	
	public void ResetUpgradeStationTexture()
	{
		if (_heldStation != null)
		{
			_heldStation.UpdateUpgradedSpritesShopping();
		}
	}

	/// <summary>
	/// Replaces any previous indicator and arrow collections; DestroyUpgradeIndicators should run
	/// first if old ones exist. Recommendations apply only when the level data names a station id
	/// above 0.
	/// </summary>
	public void SetupUpgradeIndicators()
	{
		_upgradeIndicators = new Dictionary<int, UpgradeIndicator>();
		_upgradeArrows = new List<UpgradeArrow>();
		
		LevelData data = LevelManager.GetInstance()._levelData;
		bool allowRecommends = (data._recoStationID > 0);
		
		for (int i = 0; i < _stationList.Count; i++)
		{
			if (_stationList[i].IsLever()) continue;
			
			bool upgradeAllowed = _stationList[i].AllowUpgrades();
			if (upgradeAllowed)
			{
				CreateUpgradeIndicator(_stationList[i], data, allowRecommends);
				CreateArrow(_stationList[i]);
			}
			
			//hide certain caskets for snow2
			SetCasketUpgradeVisibility(_stationList[i], upgradeAllowed);
		}
	}
	
	/// <summary>
	/// A recommended indicator wins when the station's type is the recommended one and it sits one
	/// level below the recommended level. For example, a recommended level of 2 targets a station
	/// at level 1. Otherwise only level-0 stations get a "new" indicator with a price.
	/// </summary>
	private void CreateUpgradeIndicator(Station st, LevelData leveldata, bool allowRecommends)
	{
		if (allowRecommends && 
		    st._ID == leveldata._recoStationID && 
		    st._dataSaved._upgradeLevel == (leveldata._recoStationLevel - 1))
		{
			//reco station
			allowRecommends = false;
			UpgradeIndicator ind = new UpgradeIndicator (st.IsTallStation());
			// Uses the station's "upgrade_indicator" child as the anchor if it has one, and falls
			// back to the station's own position.
			Transform iTransform = st._gameObject.transform.FindChild("upgrade_indicator");
			
			if (iTransform != null)
			{
				ind._gameObject.transform.position = iTransform.transform.position;
			}
			else 
			{
				ind._gameObject.transform.position = st._gameObject.transform.position;
			}
			
			ind.SetForRecommended();
			_upgradeIndicators.Add (st._index, ind);
		}
		//only add new upgrade indicator at level 0
		else 
		if (st._dataSaved._upgradeLevel == 0)
		{
			//upgrade available
			UpgradeIndicator ind = new UpgradeIndicator (st.IsTallStation());
			Transform iTransform = st._gameObject.transform.FindChild("upgrade_indicator");
			
			if (iTransform != null)
			{
				ind._gameObject.transform.position = iTransform.transform.position;
			} 
			else 
			{
				ind._gameObject.transform.position = st._gameObject.transform.position;
			} 
			
			// The price modifier is applied and the result truncated. For example, a cost of 130 ×
			// 0.75 gives 97.5, truncated to 97, which the discount rule below raises to 98.
			int cost = (int)(st.GetStationUpgradeData()._cost * PlayerDataManager.GetInstance().GetActiveProfile().GetUpgradePriceModifier ());
			
			//pretty ugly, but we don't want odd numbers in the price display
			if (PlayerDataManager.GetInstance().GetActiveProfile().HasUpgradeDiscounts && 
			    cost%2 != 0) cost ++; 
			
			ind.SetForNew(cost);
			_upgradeIndicators.Add (st._index, ind);
		}
	}
	
	/// <summary>
	/// Hides caskets that are still at level 0 and cannot be upgraded.
	/// </summary>
	private void SetCasketUpgradeVisibility(Station st, bool upgradeAllowed)
	{
		//hide certain caskets for snow2
		if (st.IsCasket() && st._dataSaved._upgradeLevel == 0 && !upgradeAllowed)
		{
			st.SetVisible(false);
		}
	}
	
	/// <summary>
	/// Each arrow is created for an upgradable station and linked to it through AssignStation.
	/// </summary>
	public void CreateArrow(Station st)
	{
		GameObject go = (GameObject)Object.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/GameElements/UpgradeArrow"));
		go.name = "upgradeArrow";
		UpgradeArrow upgradeArrow = go.GetComponent<UpgradeArrow>();
		upgradeArrow.AssignStation(st);
		_upgradeArrows.Add(upgradeArrow);
		
	}
	
	/// <summary>
	/// Looks up each arrow's station by indexing _stationList with the arrow's station index.
	/// Arrows show only on stations above level 0, since level-0 stations carry a shop indicator
	/// instead.
	/// </summary>
	public void ShowArrows()
	{
		for (int i = 0; i < _upgradeArrows.Count; i++)
		{
			if (_upgradeArrows[i] != null)
			{
				//note that _upgradeArrows will always contain the SAME amount of components that _upgradeIndicators have
				int index = _upgradeArrows[i]._stationIndex; 
				Station station = _stationList[index];
				//only show arrows for stations that have already been upgraded
				//the rest should have a shop indicator (stations might have been discounted for a limited amount of time)
				if(station._dataSaved._upgradeLevel > 0)
				{
                    _upgradeArrows[i].SetVisible(true);
				}
			}
		}
	}
	
	public void ShowArrowOnStation(Station st)
	{
		if (st == null) return;
		
		for (int i = 0; i < _upgradeArrows.Count; i++)
		{
			if (_upgradeArrows[i] != null && _upgradeArrows[i]._stationIndex == st._index)
			{
				_upgradeArrows[i].SetVisible(true);
			}
		}
	}
	
	public void HideArrow(Station st)
	{
		for (int i = 0; i < _upgradeArrows.Count; i++)
		{
			if (_upgradeArrows[i] != null && _upgradeArrows[i]._stationIndex == st._index)
			{
				_upgradeArrows[i].SetVisible(false);
			}
		}
	}
	
	/// <summary>
	/// Number 0 always passes, and numbers at or beyond the casket count fail. Otherwise the casket
	/// numbered one lower must be upgraded. For example, casket 2 of 3 passes only if casket 1 is
	/// above level 0.
	/// </summary>
	public bool PrevCasketExists(Station st)
	{
		int num = st._stationNumber;
		
		//if its the first 
		if (num == 0) 
		{
			return true;
		}
		
		//we are passing the max amount of caskets we have, so false
		if (num >= _caskets.Count)
		{
			return false;
		}
		
		int prevNum = num - 1;
		
		for (int i = 0; i < _caskets.Count; i++)
		{
			if (prevNum == _caskets[i]._stationNumber)
			{
				return (_caskets[i]._dataSaved._upgradeLevel > 0);
			}
		}
		
		return false;
	}
				
	/// <summary>
	/// Also destroys every platform and leaves _platforms null. The next AddPlatform recreates the
	/// dictionary.
	/// </summary>
	public void DestroyUpgradeIndicators()
	{
		if (_upgradeArrows != null)
		{
			for (int i = 0; i < _upgradeArrows.Count; i++)
			{
				if (_upgradeArrows[i] != null)
				{
					_upgradeArrows[i].gameObject.SetActive(false);
					Object.Destroy ( _upgradeArrows[i].gameObject );
				}
			}
			
			_upgradeArrows.Clear();
		}
		
		if (_upgradeIndicators != null)
		{
			foreach (int key in _upgradeIndicators.Keys)
			{
				UpgradeIndicator indicator = _upgradeIndicators[key];
				Object.Destroy ( indicator._gameObject );
			}
			
			_upgradeIndicators.Clear();
		}
		
		DestroyPlatforms();
	}

	
	/// <summary>
	/// True when at least two other stations of the same type have a strictly higher level. For
	/// example, with this station at 1 and others at 2, 3 and 1, the count is 2, so the result is
	/// true.
	/// </summary>
	public bool CheckIfOther2StationExists(Station st)
	{
		//find if we have 2 other stations
		List<Station> otherStations = new List<Station>();
		for (int i = 0; i < _stationList.Count; i++)
		{
			if (_stationList[i] == st) continue;
		
			if (_stationList[i]._type == st._type)
			{
				otherStations.Add (_stationList[i]);
			}
		}
		
		//count the stations with greater upgrade level
		int count = 0;
		for (int i = 0; i < otherStations.Count; i++)
		{
			Station s = otherStations[i];
			if (s._dataSaved._upgradeLevel > st._dataSaved._upgradeLevel)
			{
				count ++;
			}
		}
		
		return count > 1;
	}
	
	/// <summary>
	/// With the default level of -1, every station of the id is counted; otherwise only those at
	/// exactly that level.
	/// </summary>
	public int CountAvailableStation(int stationID, int level = -1)
	{
		int count = 0;
		for (int i = 0; i < _stationList.Count; i++)
		{
			Station st = _stationList[i];
			if (st._ID == stationID)
			{
				if (level < 0) count ++;
				else
				if (st._dataSaved._upgradeLevel == level) count ++;
			}
			
		}
		
		return count;
	}
	
	public void CreatePlatforms()
	{
		if (_platforms == null)
		{
			_platforms = new Dictionary<int, AssistantPlatform>();
		}
		
		_platforms.Clear();
	}
	
	/// <summary>
	/// Stacks new platforms from (100, 200) in 75-unit steps down the y axis. Types that already
	/// have a platform return null and do not advance the step, so three new types land at y = 200,
	/// 275 and 350.
	/// </summary>
	public void CreatePlatformsForStations()
	{
		Vector2 pos = new Vector2(100f, 200f);
		
		for (int i = 0; i < _stationList.Count; i++)
		{
			Station st = _stationList[i];
			if (st.AssistantAllowed())
			{
				AssistantPlatform platform = AddPlatform(st._ID);
				
				if (platform != null)
				{
					platform.SetPosition(pos.x, pos.y);
					pos.y += 75f;
				}
			}
		}
	}
	
	public AssistantPlatform AddPlatform(int stationID)
	{
		if (_platforms == null)
		{
			CreatePlatforms();
		}
		
		if (!_platforms.ContainsKey(stationID))
		{
			GameObject go = (GameObject)Object.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/GameElements/AssistantPlatform"));
			go.transform.parent = _gameObject.transform;			
			
			AssistantPlatform assistantPlatform = go.AddComponent<AssistantPlatform>();
			assistantPlatform.SetStationType(stationID);
			
			_platforms.Add (stationID, assistantPlatform);
			return assistantPlatform;
		}
		
		return null;
	}
	
	public void RemovePlatform(int stationID)
	{
		if (_platforms == null)
		{
			return;
		}
		
		if (_platforms.ContainsKey(stationID))
		{
			AssistantPlatform platform = _platforms[stationID];
			// Destroys the object at once rather than at frame end, so it is gone before the entry
			// is removed.
			Object.DestroyImmediate (platform.gameObject); // use destroyimmediate
			_platforms.Remove(stationID);
			platform = null;
		}
	}
	
	public AssistantPlatform GetPlatform(int stationID)
	{
		if (_platforms == null) return null;
		
		if (_platforms.ContainsKey(stationID))
		{
			return _platforms[stationID];
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns the first platform hit, in dictionary enumeration order.
	/// </summary>
	public AssistantPlatform GetHitPlatform(float x, float y)
	{
		if (_platforms == null) return null;
		
		foreach (int id in _platforms.Keys)
		{
			if (_platforms[id].HitTest(x, y))
			{
				return _platforms[id];
			}
		}
		
		return null;
	}
	
	public void SetPlatformGlow(bool allowglow)
	{
		if (_platforms == null) return;
		
		foreach (int id in _platforms.Keys)
		{
			_platforms[id].Play = allowglow;
		}
	}
	
	public void HidePlatforms()
	{
		if (_platforms == null) return;
		
		foreach (int id in _platforms.Keys)
		{
			_platforms[id].SetVisible(false);
		}
	}
	
	public void DestroyPlatforms()
	{
		if (_platforms == null) return;
		
		foreach (int id in _platforms.Keys)
		{
			if (_platforms[id] != null)
			{
				Object.DestroyImmediate (_platforms[id].gameObject);
			}
		}
		
		_platforms.Clear();
		_platforms = null;
	}

/************ GAME RELATED ************************/
	public void Update()
	{
		if (_paused) return;
		
		//STATION update
		for (int i=0; i<_stationList.Count; i++)
		{
			_stationList[i].Update();
		}

		//LAUNCHER update
		if (_caskets != null)
		{
			for (int i = 0; i < _caskets.Count; i++)
			{
				_caskets[i]._launcher.Update();	
			}
		}
	}
	
	
	/// <summary>
	/// Grave-scene update: it ticks casket covers where present instead of launchers.
	/// </summary>
	public void UpdateGrave()
	{
		if (_paused) return;
		
		//STATION update
		for (int i=0; i<_stationList.Count; i++)
		{
			_stationList[i].Update();
			if (_stationList[i]._casketCover != null)
			{
				_stationList[i]._casketCover.Update();
			}
		}

	}
	
	//stretcher - queue
	public Station GetFreeStretcher()
	{
		for(int i=0; i<_stretchers.Count; i++)
		{
			if (_stretchers[i]._state == StationState.VACANT && _stretchers[i]._dataSaved._upgradeLevel > 0)
			{
				return _stretchers[i];
			}
		}
		
		return null;
	}
	
	//check if stretchers can now be accepted in better spans
	public void StretchersRetargetting()
	{
		Vector2 posExit = LevelWaypointData.GetInstance().GetExitPos();
		
		List<Station> moveStations = new List<Station>();
		List<float> distances = new List<float>();
		
		////first find list of stretchers that are moving
		for (int i = 0; i < _stretchers.Count; i++)
		{
			if (_stretchers[i]._state == StationState.EXITING)
			{
				continue;
			}
			
			if (_stretchers[i]._state == StationState.VACANT)
			{
				continue;
			}
			
			moveStations.Add (_stretchers[i]);
			float distance = Vector2.Distance(posExit, _stretchers[i]._moveEntity._position);
			distances.Add (distance);
		}
		
		////stretchers moving closely to the exit should have higher priority in changing targets
		//sort from greatest to least with means from the exit point
		for (int i = 0; i < moveStations.Count; i++)
		{
			for (int j = i + 1; j < moveStations.Count; j++)
			{
				if (distances[i] < distances[j])
				{
					//swap priorities
					float temp = distances[i];
					distances[i] = distances[j];
					distances[j] = temp;
				
					//swap stations
					Station st = moveStations[i];
					moveStations[i] = moveStations[j];
					moveStations[j] = st;
				}
			}
		}
		
		////check if they're closer to other targets
		for (int i = 0; i < moveStations.Count; i++)
		{	
			Station st = moveStations[i];
			// A new free point is fetched for each stretcher, so a point claimed by an earlier
			// reassignment is not offered again.
			StretcherPoint freePoint = Map.GetInstance().GetFreeStretcherPoint();
			
			//if no more available points, escape
			if (freePoint == null) continue;
			
			Vector2 currentPoint = st._stretcherPoint._waypoint._position;
			Vector2 freePointPos = freePoint._waypoint._position;
			
			float currentPointToExit = Vector2.Distance(posExit, currentPoint);
			float freePointToExit = Vector2.Distance(posExit, freePointPos);
			
			//this should also prevent stretchers going back to the professional suite point
			if (currentPointToExit > freePointToExit) continue;
			
			st.RemoveFromStretcherPoint();
			st.SetStrecherPoint(freePoint, false);
		}
	}
	

	
		
	/// <summary>
	/// Returns distinct types that allow assistants, in the order they first appear in the list.
	/// </summary>
	public List<StationType> GetStationsForAssistants()
	{
		List<StationType> types = new List<StationType>();
		
		for (int i = 0; i < _stationList.Count; i++)
		{
			if (!types.Contains(_stationList[i]._type) && _stationList[i].AssistantAllowed())
			{
				types.Add (_stationList[i]._type);
			}
		}
		
		return types;
	}
	
	/// <summary>
	/// Returns the first hit in list order, so earlier-added stations win where hit areas overlap.
	/// </summary>
	public Station GetHitStation(float x, float y)
	{
		for (int i=0; i<_stationList.Count; i++)
		{
			if (_stationList[i].HitTest(x, y))
			{
				return _stationList[i];
			}
		}
		
		return null;
	}
	
	//for tutorial, zombies on mobile use an offset so a zombie would select ITS OWN station
	public Station GetHitStationWithOffset(float x, float y)
	{
		//first try without the offset
		Station st = GetHitStation(x,y);
		
		//if it doesn't hit any stations, try with the offset
		if (st == null)
		{
			st = GetHitStation (x + GlobalVariables.MOBILE_ZOMBIE_OFFSET.x, y + GlobalVariables.MOBILE_ZOMBIE_OFFSET.y);
		}
		
		return st;
	}
	
	/// <summary>
	/// True as soon as any station's timer hit test passes.
	/// </summary>
	public bool CheckHitTimer(float x, float y)
	{
		for (int i=0; i<_stationList.Count; i++)
		{
			if (_stationList[i].HitTestTimer(x, y))
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Caskets are enlarged from the _caskets list when empty. Other types are enlarged from
	/// _stationList when empty and neither messy nor destroyed.
	/// </summary>
	public void FocusStations(int stationID)
	{
		if (stationID == (int)StationType.CASKET)
		{
			foreach(Station st in _caskets)
			{
				if (st._zombie == null)
				{
					st.SetScale(GlobalVariables.STATION_FOCUS_SCALE);
				}
			}
		}
		else
		{
			foreach (Station st in _stationList)
			{
				if (st._ID == stationID && st._zombie == null && !st.IsMessyOrDestroyed())
				{
					st.SetScale(GlobalVariables.STATION_FOCUS_SCALE);
				}
			}
		}
		
	}
	
	public void UnFocusStations()
	{
		foreach (Station st in _stationList)
		{
			if (st.IsCasket())
			{
				st.SetScale(1f);
			}
			else
			{
				st.SetScale(1f);
			}
		}
	}

	/// <summary>
	/// Does nothing while any launcher is mid-animation. Otherwise it closes every occupied casket
	/// and stops its zombie's patience, then schedules LaunchCaskets 1.1 seconds later. A warning
	/// is logged when nothing was closed.
	/// </summary>
	public void CloseCaskets()
	{
		if (IsLauncherAnimating())
		{
			return;
		}
		
		//close
		bool animate = false;
		int caskets = 0;
		for (int i = 0; i < _caskets.Count; i++)
		{
			if (_caskets[i]._zombie != null)
			{
				_caskets[i]._launcher.CloseCasket();
				_caskets[i]._zombie.DisablePatience();
				_caskets[i].PlayParticle();
				animate = true;
				caskets ++;
			}
		}
		
		//slight delay for launcher to get into place
		if (_launchScheduler == null)
		{
			_launchScheduler = _gameObject.AddComponent<ScheduledEvent>();
		}
		
		if (animate && _launchScheduler != null)
		{
			_launchScheduler._event = LaunchCaskets;
			_launchScheduler._time = 1.1f;
			_launchScheduler.StartTimer();
		}
		else
		{
			Debug.LogWarning ("No Launch Scheduler");
		}
	}
	
	/// <summary>
	/// Counts occupied caskets whose launchers no longer accept zombies, which are the ones just
	/// closed. Two or more earn the game constant "bonus_&lt;n&gt;casket", so three gives
	/// "bonus_3casket". The same bonus goes to each finished zombie, and the exit sound plays once.
	/// </summary>
	public void LaunchCaskets()
	{
		int caskets = 0;
		for (int i = 0; i < _caskets.Count; i++)
		{
			if (_caskets[i]._zombie != null && !_caskets[i]._launcher.AllowZombies())
			{
				caskets ++;
			}
		}
		
		int bonus = 0;
		if (caskets > 1)
		{
			bonus = GMDataManager.GetInstance().GetGameConstant("bonus_" + caskets.ToString() + "casket");
		}
		
		bool soundPlayed = false;
		//launch
		for (int i = 0; i < _caskets.Count; i++)
		{
			if (_caskets[i]._zombie != null && !_caskets[i]._launcher.AllowZombies())
			{
				_caskets[i]._zombie.SetFinished(bonus);
				_caskets[i]._launcher.Launch();
				soundPlayed = true;
			}
		}
		
		if (soundPlayed) AppManager.GetInstance().PlaySFX ("casketexit", false);
	}
	
	/// <summary>
	/// True only when some casket is occupied and no launcher is currently animating.
	/// </summary>
	public bool CheckZombieInCaskets()
	{
		bool hasCaskets = false;
		
		for (int i = 0; i < _caskets.Count; i++)
		{
			if (_caskets[i]._zombie != null)
			{
				hasCaskets = true;
				break;
			}
		}
		
		if (hasCaskets && IsLauncherAnimating()) hasCaskets = false;
		return hasCaskets;
	}
	
	/// <summary>
	/// A launcher that does not accept zombies is taken as mid-animation; any such launcher makes
	/// the result true.
	/// </summary>
	public bool IsLauncherAnimating()
	{
		bool isAnimating = false;
		
		for (int i = 0; i < _caskets.Count; i++)
		{
			if (!_caskets[i]._launcher.AllowZombies())
			{
				isAnimating = true; 
				break;
			}
		}
		
		return isAnimating;
	}
	
	/// <summary>
	/// Fails as soon as one station is messy or destroyed. Otherwise each station with cleaning
	/// particles gets a new "cleanbonus" effect at the old one's position, and the window is shown.
	/// </summary>
	public bool CheckCleanStations()
	{
		for (int i = 0; i < _stationList.Count; i++)
		{
			if (_stationList[i].IsMessyOrDestroyed())
			{
				return false;
			}
		}
		
		for (int i = 0; i < _stationList.Count; i++)
		{
			Station st = _stationList[i];
			if (st._cleaningParticles != null)
			{
				Vector3 pos = st._cleaningParticles._gameObject.transform.position;
				st._cleaningParticles = new GMParticles("cleanbonus");
				st._cleaningParticles._gameObject.transform.parent = st._gameObject.transform;
				st._cleaningParticles._gameObject.transform.position = pos;
				st._cleaningParticles.Play();
			}
		}
		
		NoMessWindow win = (NoMessWindow)UIManager.GetInstance().GetWindow(UI_Type.TOWN_NAME);
		if (win != null)
		{
			win.Show();
		}
		return true;
	}
	
	/// <summary>
	/// Repeating the current value returns at once. Otherwise the flag is stored and every
	/// station's cleaning, station and mess particles are paused or resumed to match.
	/// </summary>
	public void SetPause(bool pauseValue)
	{
		if (pauseValue == _paused) return;
		
		_paused = pauseValue;
		for (int i = 0; i < _stationList.Count; i++)
		{
			Station st = _stationList[i];
			if (st._cleaningParticles != null)
			{
				st._cleaningParticles.SetPause(_paused);
			}
			st.SetParticlePause(_paused);
			
			if (st._messParticles != null) 
			{
				st._messParticles.SetPause(_paused);
			}
		}
	}
	
	/// <summary>
	/// Converts the world point to screen coordinates for the hit test, and counts a hit station
	/// only if its game object is active.
	/// </summary>
	public bool HasStationOnPoint(Vector3 worldPos)
	{
		Vector2 screenPos = ScreenUtils.WorldToScreen(worldPos);
		Station station = GetHitStation(screenPos.x, screenPos.y);
		
		if (station == null)
		{
			return false;
		}
		
		return (station._gameObject.active);
	}

	/// <summary>
	/// After this, _stationList, _stretchers and _stationIdCounter are null, so the next AddStation
	/// calls Initialize to rebuild them, reseed the counters and create a new hook. The "Stations"
	/// root object is kept and reused.
	/// </summary>
	public void Reset()
	{
		_heldStation = null;
		
		if (_stretchers != null)
		{
			_stretchers.Clear();
		}
		_stretchers = null;
		
		if (_stationIdCounter != null)
		{
			_stationIdCounter.Clear();
		}
		_stationIdCounter = null;
		
		DestroyPlatforms();
		
		if (_stationList != null)
		{
			int count = _stationList.Count;
			// Removes from the end, so each RemoveAt leaves earlier indices valid while the
			// stations are destroyed.
			for (int i = count-1; i >= 0; i--)
			{
				Station st = _stationList[i];
				_stationList.RemoveAt(i);
				st.Destroy();
				st = null;
			}
			
			_stationList.Clear ();
		}
		
		_stationList = null;
		_lastHeldStation = null;
		
		if (_hook != null)
		{
			Object.Destroy (_hook.gameObject);
			_hook = null;
		}
	}

}
