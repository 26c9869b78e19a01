using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the level's zombies, built from the selected queue, and runs them in the funeraria (with
/// its tutorial) and in the whack, stone defense and rail defense games: entry over time, mouse
/// pick-up and drop, escape and wake-up counts, power-up effects and the end of the level.
/// </summary>
public class ZombieManager
{
	public delegate void FinishedEvent();
	public delegate void ReleasedZombieEvent();

	public List<Zombie> _zombieList;
	public Zombie _heldZombie;
	public PowerUpCrate _powerUpCrate;
	public Anvil _anvil;

	public FinishedEvent _finishedEvent;
	public ReleasedZombieEvent _releasedZombieEvent;

	public GameObject _gameObject;
	public GameObject _scheduleObject;

	public bool _allowZombieEntrance;
	public bool _tutorialZombieStations;
	public bool _chamomileEffectActive;
	public bool _disableHandling;
	public bool _pauseCustomCursor;

	public int _zombieWokeUp;
	public int _escapedFunerariaCounter;

	// A level uses at most this many of the four tourist looks, one on weak devices.
	private const int _MAX_TOURIST_TYPES = 2;

	private List<string> _touristSpriters;
	private ScheduledEvent _powerupTimer;
	private int _escapedCounter;
	private bool _createCrateTutorials;
	private bool _paused;
	private bool _finished;
	private bool _shopClosed;

	#region INSTANCE
	private static ZombieManager SINGLE_INSTANCE = null;

	private ZombieManager()
	{
		_zombieList = new List<Zombie>();
		_touristSpriters = new List<string>();
		ClearLevel();
	}

	public static ZombieManager GetInstance()
	{
		if (SINGLE_INSTANCE == null)
		{
			SINGLE_INSTANCE = new ZombieManager();
		}

		return SINGLE_INSTANCE;
	}
	#endregion

	#region SETUP
	public void Initialize()
	{
		DestroyZombies();
		ClearLevel();
		CreateObjects();

		// Only the funeraria has stretchers for the anvil to drop on.
		if (LevelManager.GetInstance()._currentScene == SceneType.FUNERARIA)
		{
			_anvil = new Anvil(_gameObject);
		}
	}

	/// <summary>
	/// Graveyard games load the whole queue at once.
	/// </summary>
	public void LoadZombies()
	{
		Initialize();
		LoadSeveralZombies(LevelManager.GetInstance()._selectedQueueData._zombieQueue.Count);
	}

	/// <summary>
	/// Loads queue entries in order until count zombies exist, e.g. 4 loaded and count 6 adds two.
	/// </summary>
	public void LoadSeveralZombies(int count)
	{
		List<ZombieQueue> queue = LevelManager.GetInstance()._selectedQueueData._zombieQueue;

		while (_zombieList.Count < count && _zombieList.Count < queue.Count)
		{
			Zombie zombie = new Zombie(queue[_zombieList.Count]);
			zombie._gameObject.transform.parent = _gameObject.transform;
			_zombieList.Add(zombie);
		}
	}

	public int CountZombies()
	{
		return _zombieList.Count;
	}

	public int CountProcessedZombies()
	{
		int count = 0;
		for (int i = 0; i < _zombieList.Count; i++)
		{
			if (_zombieList[i]._state == ZombieStateType.FINISHED)
			{
				count++;
			}
		}
		return count;
	}

	public Zombie GetZombie(int index)
	{
		return _zombieList[index];
	}

	/// <summary>
	/// The first zombie type of the level's queue the active profile has not seen yet, or -1.
	/// </summary>
	public int GetNewZombie()
	{
		ProfileData profile = PlayerDataManager.GetInstance().GetActiveProfile();
		List<ZombieQueue> queue = LevelManager.GetInstance()._selectedQueueData._zombieQueue;

		for (int i = 0; i < queue.Count; i++)
		{
			if (!profile.IsZombieSeen(queue[i]._zombieID))
			{
				return queue[i]._zombieID;
			}
		}
		return -1;
	}

	/// <summary>
	/// One entry per zombie: its spriter when it was processed, "0" (an empty slot) otherwise.
	/// </summary>
	public List<string> GetSpriters()
	{
		List<string> spriters = new List<string>();
		for (int i = 0; i < _zombieList.Count; i++)
		{
			Zombie zombie = _zombieList[i];
			spriters.Add(zombie._state == ZombieStateType.FINISHED ? zombie._spriter : "0");
		}
		return spriters;
	}

	/// <summary>
	/// Keeps a new tourist look only while the level has room for another one, otherwise reuses a
	/// look already taken, so fewer tourist spriters are loaded.
	/// </summary>
	public string LimitTouristTypes(string spriter)
	{
		if (_touristSpriters.Contains(spriter))
		{
			return spriter;
		}

		int limit = GlobalVariables.IS_WEAK_DEVICE ? 1 : _MAX_TOURIST_TYPES;
		if (_touristSpriters.Count < limit)
		{
			_touristSpriters.Add(spriter);
			return spriter;
		}

		return _touristSpriters[Random.Range(0, _touristSpriters.Count)];
	}

	public void SetupParticles()
	{
		for (int i = 0; i < _zombieList.Count; i++)
		{
			_zombieList[i].SetupParticles();
		}
	}

	public void SetupZombieCashTexts()
	{
		for (int i = 0; i < _zombieList.Count; i++)
		{
			_zombieList[i].SetupCashText();
		}
	}

	public void CreatePowerUps()
	{
		CreateObjects();

		GameObject g = (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/GameElements/PowerUpCrate"));
		g.name = "powerup_crate";
		g.transform.parent = _gameObject.transform;
		_powerUpCrate = g.GetComponent<PowerUpCrate>();
	}

	public void CreatePowerupTimer()
	{
		CreateObjects();

		GameObject g = new GameObject();
		g.name = "powerup_timer";
		g.transform.parent = _gameObject.transform;
		_powerupTimer = g.AddComponent<ScheduledEvent>();
	}

	public void SetCreateTutorials(bool value)
	{
		_createCrateTutorials = value;
	}

	public bool GetCrateTutorials()
	{
		return _createCrateTutorials;
	}

	/// <summary>
	/// First-level tutorials: the zombies become tutorial zombies that lose no patience, and none
	/// enters before the first tutorial has been read.
	/// </summary>
	public void DisablePatienceDecrement()
	{
		_allowZombieEntrance = TutorialManager.GetInstance().IsTutorialFinished(1);

		for (int i = 0; i < _zombieList.Count; i++)
		{
			_zombieList[i]._tutorial = true;
			_zombieList[i].DisablePatience();
		}
	}

	public void FinishedMessyTutorial()
	{
		_allowZombieEntrance = true;
	}
	#endregion

	#region FUNERARIA
	public void Update()
	{
		UpdateInterior(false);
	}

	public void UpdateForTutorial()
	{
		UpdateInterior(true);
	}

	private void UpdateInterior(bool tutorial)
	{
		if (_paused)
		{
			return;
		}

		float delta = Time.deltaTime;

		_anvil.Update(delta);
		LetZombiesIn(tutorial);

		for (int i = 0; i < _zombieList.Count; i++)
		{
			if (!_zombieList[i].IsOutOfGame())
			{
				_zombieList[i].Update(delta);
			}
		}

		if (tutorial)
		{
			CheckMessyStationTutorial();
		}

		if (_tutorialZombieStations)
		{
			CheckZombiesOnStationsTutorial();
		}
	}

	/// <summary>
	/// A zombie whose wait is over is carried in on a free stretcher. In the tutorial each entry
	/// closes the door until the tutorial or the zombie opens it again.
	/// </summary>
	private void LetZombiesIn(bool tutorial)
	{
		for (int i = 0; i < _zombieList.Count; i++)
		{
			if (_shopClosed || !_allowZombieEntrance)
			{
				return;
			}

			Zombie zombie = _zombieList[i];
			if (!zombie.IsZombieAvailable())
			{
				continue;
			}

			if (!zombie.Activate(StationManager.GetInstance().GetFreeStretcher()))
			{
				return;
			}

			if (tutorial)
			{
				_allowZombieEntrance = false;
			}
		}
	}

	private void CheckMessyStationTutorial()
	{
		if (TutorialManager.GetInstance()._currentTutorial != null)
		{
			return;
		}

		List<Station> stations = StationManager.GetInstance()._stationList;
		for (int i = 0; i < stations.Count; i++)
		{
			if (stations[i]._messy)
			{
				TutorialManager.GetInstance().TriggerTutorial(TutorialTriggerDisplay.STATION_MESSY);
				return;
			}
		}
	}

	/// <summary>
	/// The queue tutorial needs two stations with a zombie waiting to be processed.
	/// </summary>
	private void CheckZombiesOnStationsTutorial()
	{
		if (TutorialManager.GetInstance()._currentTutorial != null)
		{
			return;
		}

		int count = 0;
		List<Station> stations = StationManager.GetInstance()._stationList;
		for (int i = 0; i < stations.Count; i++)
		{
			if (!stations[i].IsStretcher() && stations[i].HasZombieForProcessing())
			{
				count++;
			}
		}

		if (count >= 2)
		{
			TutorialManager.GetInstance().TriggerTutorial(TutorialTriggerDisplay.ZOMBIES_ON_STATIONS);
		}
	}

	/// <summary>
	/// A walking zombie is attacked by the main character; an idle one is picked up.
	/// </summary>
	public bool MouseDown(float x, float y)
	{
		if (_paused || _disableHandling)
		{
			return false;
		}

		// In the funeraria a tap on a crate that has landed opens it (the graveyard play states
		// ask the crate themselves).
		if (LevelManager.GetInstance()._currentScene == SceneType.FUNERARIA && _powerUpCrate != null && _powerUpCrate.MouseDown(x, y))
		{
			return true;
		}

		Zombie zombie = GetTouchedZombie(x, y);
		if (zombie == null)
		{
			return false;
		}

		if (zombie.IsWalking())
		{
			Singleton.GetInstance()._mainCharacter.AttackZombie(zombie);
			return true;
		}

		if (zombie.AllowCarry())
		{
			HoldZombie(zombie);
			return true;
		}

		return false;
	}

	public bool TutorialMouseDown(float x, float y)
	{
		bool hit = MouseDown(x, y);

		if (_heldZombie != null && _heldZombie._tutorial)
		{
			StationType type = (StationType)_heldZombie.GetStationOfCurrentQueue();
			if (type == StationType.CHEMICALZ)
			{
				TutorialManager.GetInstance().UdpateZombieTutorial(TutorialZombieTriggers.TO_CHEMICALZ);
			}
			else if (type == StationType.BONEFIX)
			{
				TutorialManager.GetInstance().UdpateZombieTutorial(TutorialZombieTriggers.TO_BONEFIX);
			}
			else if (type == StationType.CASKET)
			{
				TutorialManager.GetInstance().UdpateZombieTutorial(TutorialZombieTriggers.TO_CASKET);
			}
		}

		return hit;
	}

	public void MouseMove(float x, float y)
	{
		if (_heldZombie == null)
		{
			return;
		}

		_heldZombie.UpdateHeldPosition(x, y, StationManager.GetInstance().GetHitStationWithOffset(x, y));
	}

	/// <summary>
	/// Drops the held zombie on the station under it: its next station in the queue or a freezer.
	/// Anywhere else it goes back to where it was. Returns whether a zombie was held.
	/// </summary>
	public bool MouseUp(float x, float y)
	{
		if (_heldZombie == null)
		{
			return false;
		}

		Zombie zombie = _heldZombie;
		_heldZombie = null;
		StationManager.GetInstance().UnFocusStations();
		zombie.HoverSnapZombieOnStation(null);

		Station st = StationManager.GetInstance().GetHitStationWithOffset(x, y);
		// PlaceZombieOnStation frees the old station before the new one accepts, so only an empty,
		// usable station is tried.
		bool target = st != null && st != zombie._station && st.IsEmpty() && !st.IsMessyOrDestroyed()
			&& (st._ID == zombie.GetStationOfCurrentQueue() || st.IsFreezer());

		if (target && zombie.PlaceZombieOnStation(st))
		{
			PlaceOnStation(zombie, st);
		}
		else
		{
			DropZombie(zombie);
			if (st != null && st != zombie._station)
			{
				zombie.IncrementWrongDrop();
			}
		}

		// A microgame that was waiting for the hands to be free starts now.
		if (_releasedZombieEvent != null)
		{
			ReleasedZombieEvent releasedEvent = _releasedZombieEvent;
			_releasedZombieEvent = null;
			releasedEvent();
		}

		return true;
	}

	public bool TutorialMouseUp(float x, float y)
	{
		return MouseUp(x, y);
	}

	public void ReleaseZombieOnNothing()
	{
		if (_heldZombie == null)
		{
			return;
		}

		Zombie zombie = _heldZombie;
		_heldZombie = null;
		StationManager.GetInstance().UnFocusStations();
		zombie.HoverSnapZombieOnStation(null);
		DropZombie(zombie);
	}

	private Zombie GetTouchedZombie(float x, float y)
	{
		for (int i = 0; i < _zombieList.Count; i++)
		{
			if (!_zombieList[i].IsOutOfGame() && _zombieList[i].HitTest(x, y))
			{
				return _zombieList[i];
			}
		}
		return null;
	}

	public Zombie GetHoveredZombie(float x, float y)
	{
		for (int i = 0; i < _zombieList.Count; i++)
		{
			if (_zombieList[i].IsIngame() && _zombieList[i].HoverTest(x, y))
			{
				return _zombieList[i];
			}
		}
		return null;
	}

	private void HoldZombie(Zombie zombie)
	{
		_heldZombie = zombie;
		zombie.HoldZombie();

		if (zombie._interior)
		{
			StationManager.GetInstance().FocusStations(zombie.GetStationOfCurrentQueue());
		}
	}

	private void PlaceOnStation(Zombie zombie, Station st)
	{
		zombie.SetState(ZombieStateType.INGAME_IDLE);
		zombie._currentCursorState = CursorType.NORMAL;
		zombie.ResetWrongDropCounter();

		if (st.IsFreezer())
		{
			zombie._patienceHalo.FreezeHalo();
		}

		if (!st.IsCasket())
		{
			zombie.PlayIdleAnimation();
			zombie.SetPatienceOnStation();
		}

		if (zombie._triggeredTutorialArrow)
		{
			zombie._triggeredTutorialArrow = false;
			TutorialManager.GetInstance().HideArrow();
		}

		if (st.HasZombieForAsstProcessing())
		{
			AssistantManager.GetInstance().ZombieDroppedOnStation(st);
		}
	}

	/// <summary>
	/// A zombie let go of goes back onto its station, or stays on the floor where it was dropped.
	/// </summary>
	private void DropZombie(Zombie zombie)
	{
		zombie.SetState(ZombieStateType.INGAME_IDLE);
		zombie._currentCursorState = CursorType.DRAG;

		if (zombie._station != null)
		{
			zombie._station.PositionZombieOnStation();

			if (zombie._station.IsFreezer())
			{
				zombie._patienceHalo.FreezeHalo();
			}

			if (zombie._station.IsCasket())
			{
				zombie.PlayCasketAnimation();
			}
			else
			{
				zombie.PlayIdleAnimation();
				zombie.SetPatienceOnStation();
			}
			return;
		}

		Vector2 pos = ScreenUtils.WorldToScreen(zombie._gameObject.transform.position);
		zombie._moveEntity._withLayerAdjust = true;
		zombie._moveEntity.SetPosition(pos.x, pos.y);
		zombie.UpdateHitbox();
		zombie.ShowShadow();
		zombie.PlayIdleAnimation();
	}

	/// <summary>
	/// Called when the HUD clock runs out: the shop closes, nobody else comes in, and the level
	/// ends once the zombies inside are done.
	/// </summary>
	public void TimeEnded()
	{
		_shopClosed = true;
		CheckAllZombieLeft();
	}

	public void CheckAllZombieLeft()
	{
		if (_finished)
		{
			return;
		}

		for (int i = 0; i < _zombieList.Count; i++)
		{
			Zombie zombie = _zombieList[i];
			bool neverCame = _shopClosed && zombie._state == ZombieStateType.WAIT_TIME;
			if (!zombie.IsOutOfGame() && !neverCame)
			{
				return;
			}
		}

		FinishLevel();
	}

	public void SidequestFailed()
	{
		_finished = true;
		_releasedZombieEvent = null;
		ReleaseZombieOnNothing();
	}

	public void CheatFinishAllZombies()
	{
		// Marked finished first so the last zombie does not raise the end event a second time.
		_finished = true;
		ReleaseZombieOnNothing();

		for (int i = 0; i < _zombieList.Count; i++)
		{
			if (!_zombieList[i].IsOutOfGame())
			{
				_zombieList[i].SetFinished();
			}
		}
	}

	public void ZombieWokeUp()
	{
		_zombieWokeUp++;
	}

	/// <summary>
	/// In the whack game the HUD shows the escapes and the level ends at whack_escapelimit.
	/// </summary>
	public void ZombieEscaped()
	{
		if (LevelManager.GetInstance()._currentScene == SceneType.FUNERARIA)
		{
			_escapedFunerariaCounter++;
			return;
		}

		GraveyardZombieEscaped();
	}

	public void ZombieEscapedRailDef()
	{
		GraveyardZombieEscaped();
	}

	public void ZombieEscapedStoneDef()
	{
		_escapedCounter++;
		((StoneHud)UIManager.GetInstance().GetWindow(UI_Type.HUD)).UpdateLife(_escapedCounter);
	}

	private void GraveyardZombieEscaped()
	{
		_escapedCounter++;
		((WhackHud)UIManager.GetInstance().GetWindow(UI_Type.HUD)).SetEscapedZombies(_escapedCounter);

		if (_escapedCounter >= GMDataManager.GetInstance().GetGraveyardConstant("whack_escapelimit"))
		{
			FinishLevel();
		}
	}

	private void FinishLevel()
	{
		if (_finished)
		{
			return;
		}

		_finished = true;
		ReleaseZombieOnNothing();

		// The whack scene leaves its end sound to this manager.
		if (LevelManager.GetInstance()._currentScene == SceneType.WHACK_ZOMBIE)
		{
			PlayWhackEndSound();
		}

		if (_finishedEvent != null)
		{
			_finishedEvent();
		}
	}
	#endregion

	#region POWER-UPS
	public void ShowMysteryCrate(Zombie zombie)
	{
		_powerUpCrate.ShowZombieMysteryCrate(zombie);
	}

	/// <summary>
	/// The weight power-up knocks down every walking zombie as a full-strength whack would.
	/// </summary>
	public void WhackAllZombies()
	{
		for (int i = 0; i < _zombieList.Count; i++)
		{
			Zombie zombie = _zombieList[i];
			if (zombie.IsWalking())
			{
				zombie.BonnieWhackedZombie(zombie.GetHealth());
			}
		}
	}

	public void AddPatienceToZombies(int patienceLevels)
	{
		for (int i = 0; i < _zombieList.Count; i++)
		{
			Zombie zombie = _zombieList[i];
			if (zombie.IsIngame() && !zombie.IsWalking())
			{
				zombie._patienceHalo.IncrementPatience(patienceLevels);
			}
		}
	}

	/// <summary>
	/// Freezes the patience of the zombies inside for the given seconds.
	/// </summary>
	public void FreezeZombiePatience(float seconds)
	{
		for (int i = 0; i < _zombieList.Count; i++)
		{
			Zombie zombie = _zombieList[i];
			if (zombie.IsIngame() && !zombie.IsWalking())
			{
				zombie._affectedByPowerup = true;
				zombie._patienceHalo.FreezeHalo();
			}
		}

		_chamomileEffectActive = true;
		_powerupTimer._time = seconds;
		_powerupTimer._event = UnfreezeZombiePatience;
		_powerupTimer.StartTimer();
	}

	private void UnfreezeZombiePatience()
	{
		_powerupTimer._event = null;
		_chamomileEffectActive = false;

		for (int i = 0; i < _zombieList.Count; i++)
		{
			Zombie zombie = _zombieList[i];
			if (!zombie._affectedByPowerup)
			{
				continue;
			}

			zombie._affectedByPowerup = false;

			// A zombie lying in the freezer stays frozen.
			bool inFreezer = zombie._station != null && zombie._station.IsFreezer() && zombie._state != ZombieStateType.HELD;
			if (!zombie.IsOutOfGame() && !inFreezer)
			{
				zombie._patienceHalo.UnFreezeHalo();
			}
		}
	}
	#endregion

	#region GRAVEYARD
	public void UpdateWhackGame()
	{
		if (_paused)
		{
			return;
		}

		float delta = Time.deltaTime;
		for (int i = 0; i < _zombieList.Count; i++)
		{
			if (!_zombieList[i].IsOutOfGame())
			{
				_zombieList[i].Update(delta);
			}
		}
	}

	public bool MouseDownWhack(float x, float y)
	{
		return MouseDown(x, y);
	}

	public void MouseMoveWhack(float x, float y)
	{
		MouseMove(x, y);
	}

	/// <summary>
	/// A whacked zombie dropped on an empty grave is buried in it again.
	/// </summary>
	public bool MouseUpWhack(float x, float y)
	{
		if (_heldZombie == null)
		{
			return false;
		}

		Zombie zombie = _heldZombie;
		_heldZombie = null;
		zombie.HoverSnapZombieOnStation(null);

		Station st = StationManager.GetInstance().GetHitStationWithOffset(x, y);
		if (st != null && st._type == StationType.GRAVE && zombie.PlaceZombieOnGrave(st))
		{
			zombie.SetOnGraveWhack();
			zombie._currentCursorState = CursorType.NORMAL;
		}
		else
		{
			DropZombie(zombie);
		}

		return true;
	}

	/// <summary>
	/// The night is over: the held zombie is let go and the walking ones stop.
	/// </summary>
	public void WhackEnded()
	{
		ReleaseZombieOnNothing();

		for (int i = 0; i < _zombieList.Count; i++)
		{
			if (_zombieList[i].IsWalking())
			{
				_zombieList[i]._moveEntity.Stop();
			}
		}

		if (!_finished)
		{
			_finished = true;
			PlayWhackEndSound();
		}
	}

	/// <summary>
	/// Morning: every zombie out of its grave burns.
	/// </summary>
	public void TriggerParticles()
	{
		ReleaseZombieOnNothing();

		for (int i = 0; i < _zombieList.Count; i++)
		{
			Zombie zombie = _zombieList[i];
			if (zombie._state == ZombieStateType.INGAME_WALKING || (zombie._state == ZombieStateType.INGAME_IDLE && zombie._station == null))
			{
				BurnZombie(zombie);
			}
		}
	}

	public void HideZombies()
	{
		for (int i = 0; i < _zombieList.Count; i++)
		{
			if (!_zombieList[i].IsOutOfGame())
			{
				_zombieList[i].SetVisible(false);
			}
		}
	}

	public void UpdateStoneDefense()
	{
		if (_paused)
		{
			return;
		}

		float delta = Time.deltaTime;
		for (int i = 0; i < _zombieList.Count; i++)
		{
			if (!_zombieList[i].IsOutOfGame())
			{
				_zombieList[i].UpdateStoneDef(delta);
			}
		}
	}

	/// <summary>
	/// At the end of stone defense the zombies still under their parachutes fall, as a shot-down
	/// one does. Returns whether any fell.
	/// </summary>
	public bool CrashAllZombies()
	{
		bool crashed = false;

		for (int i = 0; i < _zombieList.Count; i++)
		{
			Zombie zombie = _zombieList[i];
			if (zombie._state != ZombieStateType.INGAME_WALKING || zombie._hitByBullet)
			{
				continue;
			}

			zombie._moveEntity.Stop();
			if (zombie._parachute._state != ParachuteState.OPEN)
			{
				continue;
			}

			zombie._parachute.SetState(ParachuteState.DESTROYED);
			zombie.PlayAnimation("dazed", null, true);
			zombie._moveEntity.SetZLayer(-0.3f);
			zombie._moveEntity._path.Clear();
			zombie._moveEntity._speed = 500f;
			zombie._moveEntity._withLayerAdjust = false;
			zombie._hitByBullet = true;
			zombie.GoToPoint(zombie._moveEntity._position.x, -50f);
			crashed = true;
		}

		return crashed;
	}

	public void UpdateRailDefense()
	{
		if (_paused)
		{
			return;
		}

		float delta = Time.deltaTime;
		for (int i = 0; i < _zombieList.Count; i++)
		{
			if (!_zombieList[i].IsOutOfGame())
			{
				_zombieList[i].UpdateRailDef(delta);
			}
		}
	}

	/// <summary>
	/// At the end of rail defense every zombie still coming burns. Returns whether any burned.
	/// </summary>
	public bool BurnAllZombies()
	{
		bool burned = false;

		for (int i = 0; i < _zombieList.Count; i++)
		{
			Zombie zombie = _zombieList[i];
			if (zombie.IsOutOfGame() || zombie._hitByBullet)
			{
				continue;
			}

			BurnZombie(zombie);
			zombie.SetState(ZombieStateType.FINISHED);
			burned = true;
		}

		return burned;
	}

	private void BurnZombie(Zombie zombie)
	{
		zombie._moveEntity.Stop();
		zombie._particles._gameObject.transform.position = zombie._gameObject.transform.position;
		zombie._particles.Play();
		zombie.SetVisible(false);
	}

	private void PlayWhackEndSound()
	{
		if (LevelManager.GetInstance()._totalScore > 0)
		{
			AppManager.GetInstance().PlaySFX("game_end", false);
		}
		else
		{
			AppManager.GetInstance().PlaySFX("level_fail", false);
		}
	}
	#endregion

	#region PAUSE / RESET
	public void SetPaused(bool paused)
	{
		_paused = paused;

		for (int i = 0; i < _zombieList.Count; i++)
		{
			Zombie zombie = _zombieList[i];
			if (zombie._parachute != null)
			{
				zombie._parachute.SetPause(paused);
			}
			if (zombie._particles != null)
			{
				zombie._particles.SetPause(paused);
			}
		}
	}

	/// <summary>
	/// Between levels: the zombies and the manager's objects go and every flag and count starts
	/// over.
	/// </summary>
	public void Reset()
	{
		DestroyZombies();
		ClearLevel();

		if (_gameObject != null)
		{
			Object.Destroy(_gameObject);
		}
		_gameObject = null;
		_scheduleObject = null;
	}

	private void DestroyZombies()
	{
		for (int i = 0; i < _zombieList.Count; i++)
		{
			_zombieList[i].Destroy();
		}
		_zombieList.Clear();
	}

	private void ClearLevel()
	{
		_heldZombie = null;
		_powerUpCrate = null;
		_powerupTimer = null;
		_anvil = null;
		_finishedEvent = null;
		_releasedZombieEvent = null;

		_allowZombieEntrance = true;
		_tutorialZombieStations = false;
		_chamomileEffectActive = false;
		_disableHandling = false;
		_pauseCustomCursor = false;
		_createCrateTutorials = false;
		_paused = false;
		_finished = false;
		_shopClosed = false;

		_zombieWokeUp = 0;
		_escapedFunerariaCounter = 0;
		_escapedCounter = 0;
		_touristSpriters.Clear();
	}

	private void CreateObjects()
	{
		if (_gameObject == null)
		{
			_gameObject = new GameObject();
			_gameObject.name = "ZombieManager";
		}

		if (_scheduleObject == null)
		{
			_scheduleObject = new GameObject();
			_scheduleObject.name = "zombie_schedules";
			_scheduleObject.transform.parent = _gameObject.transform;
		}
	}
	#endregion
}
