/*
 * Runs one chase level of the match-three mode: matches on the grid throw projectiles at a
 * pursuing maniac while the heroes' vehicle speeds along a track. LoadLevel must run first,
 * because every Prepare method reads _levelData and prefabExtension; PrepareHeroes must precede
 * PrepareManiac, and PrepareManiac must precede PrepareZombies, since each reads the one before.
 * PrepareZombies and PrepareProjectiles must run before the first match arrives through
 * ItemsMatched, and PrepareRecap must run before TrackEnd. Each frame Update moves the vehicle and
 * the maniac and checks projectiles and zombie timers, and hits flow through OnHeroHit and
 * OnManiacHit until TrackEnd reports the result through _OnEnd.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MatchThreeManager
{
	/// <summary>
	/// Invoked by TrackEnd with true on a win and false on a loss; it is called with no null check,
	/// so a handler must be attached before the level can end.
	/// </summary>
	public MatchThreeManager.GameEnd _OnEnd;
	public delegate void OnHit(int damage);
	public delegate void GameEnd(bool winFlag);
	
	
	/// <summary>
	/// When true, Update returns at once, which freezes movement, projectiles and zombie timers.
	/// </summary>
	private bool _paused;
	
	
	public MatchThreeManager()
	{
	}

	private static MatchThreeManager SINGLE_INSTANCE = null;

	/// <summary>
	/// Creates the shared instance on the first call and returns that same object on later calls.
	/// </summary>
	public static MatchThreeManager GetInstance()
	{
		if (SINGLE_INSTANCE == null)
		{
			SINGLE_INSTANCE = new MatchThreeManager();
		}
		return SINGLE_INSTANCE;
	}


	private MatchThreeBackgrounds _backgrounds;
	
	private MatchThreeGrid _grid;
	
	private MatchThreeTrack _track;
	
	private MatchThreeHeroes _heroes;
	
	private MatchThreeManiac _maniac;
	
	private MatchThreeHealthBar _heroHP;
	
	private MatchThreeHealthBar _maniacHP;
	
	private Match3Summary _match3Recap;
	
	private MatchThreeData _levelData;
	

	/// <summary>
	/// Projectiles free to throw. Every projectile moves between this list and _activeProjectiles,
	/// so their combined count stays at maxProjectilesActive.
	/// </summary>
	private List<MatchThreeProjectile> _projectilePool;
	
	private List<MatchThreeProjectile> _activeProjectiles;
	
	/// <summary>
	/// Parallel queue with _queuedProjectileLevel: entry i here pairs with entry i there. Matches
	/// wait here while no projectile is free, and ResetProjectile replays them oldest first.
	/// </summary>
	private List<MatchThreeObjType> _queuedProjectileTypes;
	
	private List<int> _queuedProjectileLevel;
	
	/// <summary>
	/// Holds every mini-zombie for the per-frame updates. The idle list holds hidden zombies, and
	/// the active list holds the zombies that are in the defending or attacking lists.
	/// </summary>
	private List<MatchThreeZombie> _locamodeZombies;

	
	/// <summary>
	/// Distance the vehicle has travelled, in the same units as _levelData.distance.
	/// </summary>
	private float _currentPosition;
	
	private float _currentSpeed;
	
	/// <summary>
	/// Gap between the maniac and the heroes. OnManiacMoveBack keeps it at or below
	/// maniacMaxDistance, and UpdateManiac keeps it at or above 0, where the maniac strikes.
	/// </summary>
	private float _maniacDistance;
	
	private float _maniacSpeed;
	
	/// <summary>
	/// While stunned, the maniac is pushed from _maniacStartingStunDistance to
	/// _maniacTargetStunDistance over _maniacStunTime seconds, and _maniacStunTimeLeft counts that
	/// time down.
	/// </summary>
	private bool _maniacStunned;
	
	private float _maniacStunTimeLeft;
	
	private float _maniacStunTime;
	
	private float _maniacStartingStunDistance;
	
	private float _maniacTargetStunDistance;
	
	
	private bool _useMiniZombies;
	
	private List<MatchThreeZombie> _idleZombies;
	
	private List<MatchThreeZombie> _activeZombies;
	
	private List<MatchThreeZombie> _defendingZombies;
	
	private List<MatchThreeZombie> _attackingZombies;
	

	private GameObject _gridCamera;
	
	private GameObject _screenBackgroundObject;
	

	private int _cashEarned;
	
	/// <summary>
	/// Suffix added to prefab and object names to pick the layout variant for the current device.
	/// </summary>
	private string prefabExtension = string.Empty;
	
	
	/// <summary>
	/// Resets the run state from the level data, so a new level starts at position 0 with the
	/// starting speed and the maniac at its starting gap.
	/// </summary>
	public void LoadLevel(int level)
	{
		_levelData = new MatchThreeData();
		_levelData.Load(level);
		
		_currentPosition = 0f;
		_currentSpeed = _levelData.startingSpeed;
		
		_maniacDistance = _levelData.maniacStartingDistance;
		_maniacSpeed = _levelData.maniacSpeed;
		
		_maniacStunTime = 0f;
		_maniacStunned = false;
		
		_paused = false;
		
		_cashEarned = 0;
		
		// Cleared first so that devices matching neither branch use the base prefab names.
		this.prefabExtension = string.Empty;
		
		if ( GlobalVariables.DEVICE_TYPE == DeviceType.ANDROID_1610_1440x816
			|| GlobalVariables.DEVICE_TYPE == DeviceType.ANDROID_169_1280x720
			|| GlobalVariables.DEVICE_TYPE == DeviceType.ANDROID_169_1920x1080 )
		{
			this.prefabExtension = "_nook";
		}
		else if ( AppManager.GetInstance().IsPhone() )
		{
			this.prefabExtension = "_iPhone";
		}
	}
	
	public string GetAmbientSound()
	{
		switch (_levelData.vehicleType)
		{
			case MatchThreeWagonType.TRAIN:
				return "ambient_train";
			case MatchThreeWagonType.PLANE:
				return "ambient_plane";
			case MatchThreeWagonType.BOAT:
				return "ambient_boat";
			case MatchThreeWagonType.WAGON:
			// Any vehicle type not matched above also gets the carriage sound.
			default:
				return "ambient_carriage";
		}
	}

	/// <summary>
	/// The recap window is built in advance so that TrackEnd can fill it in, and its replay event
	/// restarts the level through Replay.
	/// </summary>
	public void PrepareRecap()
	{
		_match3Recap = new Match3Summary();
		_match3Recap._OnReplay = new Match3Summary.Match3ReplayEvent(Replay);
		UIManager.GetInstance().AddWindow(_match3Recap);
	}
	
	public void PrepareGrid()
	{
		string name = "MatchThreeGrid" + this.prefabExtension;
		
		string prefabName = "GMPrefabs/MatchThree/Grid" + this.prefabExtension;
		GameObject gridObj = (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab( prefabName ));
		gridObj.name = name;
		
		_grid = gridObj.GetComponent<MatchThreeGrid>();
		_grid.Initialize(_levelData);
		// From here on every match the grid reports goes to ItemsMatched, which needs the zombie
		// and projectile lists.
		_grid.OnThrow = new MatchThreeGrid.ThrowObject(ItemsMatched);
	}
	
	public void PrepareTrack()
	{
		string name = "MatchThreeTrack" + this.prefabExtension;
		
		string prefabName = "GMPrefabs/MatchThree/Track" + this.prefabExtension;
		GameObject trackObj = (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab( prefabName ));
		trackObj.name = name;
		
		_track = trackObj.GetComponent<MatchThreeTrack>();
		_track.Initialize(_levelData);
		// The heroes start at progress 0 and the maniac marker at its starting fraction: a
		// starting distance of 30 with a maximum of 100 gives 0.3.
		_track.UpdateTrackPosition(0, _levelData.maniacStartingDistance / _levelData.maniacMaxDistance);
		
		if ( AppManager.GetInstance().IsPhone() )
		{
			// Phone screens under 600 pixels tall move the track up by 0.02 units.
			if ( AppManager.GetInstance().GetDeviceResolution().y < 600 )
				{
					Vector3 nextPrefabPos = trackObj.transform.position;
					nextPrefabPos.y += 0.02f;
					trackObj.transform.position = nextPrefabPos;
				}
		}
	}
	
	public void PrepareHeroes()
	{
		string prefabName = string.Empty;
		switch (_levelData.vehicleType)
		{
			case MatchThreeWagonType.WAGON:
				prefabName = "Heroes_Wagon";
				break;
			case MatchThreeWagonType.TRAIN:
				prefabName = "Heroes_Train";
				break;
			case MatchThreeWagonType.PLANE:
				prefabName = "Heroes_Plane";
				break;
			case MatchThreeWagonType.BOAT:
				prefabName = "Heroes_Boat";
				break;
		}
		
		GameObject heroObj = (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/MatchThree/" + prefabName));
		heroObj.name = "Heroes";
		
		_heroes = heroObj.GetComponent<MatchThreeHeroes>();
		_heroes.Initialize();
	}
	
	public void PrepareManiac()
	{
		string prefabName = string.Empty;
		switch (_levelData.maniacType)
		{
			case MatchThreeManiacType.WALKING:
				prefabName = "Maniac_Walking";
				break;
			case MatchThreeManiacType.FLYING:
				prefabName = "Maniac_Flying";
				break;
		}
		
		GameObject maniacObj = (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/MatchThree/" + prefabName));
		maniacObj.name = "GraveManiac";
		
		_maniac = maniacObj.GetComponent<MatchThreeManiac>();
		// Reads both the maniac's own x and the heroes' x, so _heroes must already exist.
		_maniac.Initialize(maniacObj.transform.localPosition.x, _heroes.gameObject.transform.localPosition.x, _levelData);
	}
	
	/// <summary>
	/// Pairs each maniac-side mini-zombie with the hero-side one at the same index, so the hero
	/// array must be at least as long as the maniac's. All zombies start idle, and they are built
	/// in every mode even though Update only ticks them in LOCA mode.
	/// </summary>
	public void PrepareZombies()
	{
		_locamodeZombies = new List<MatchThreeZombie>();
		_idleZombies = new List<MatchThreeZombie>();
		for (int i = 0; i < _maniac._miniZombies.Length; i++)
		{
			Assertion.AssertNotNull(_heroes._miniZombies[i], "Hero mini zombie sprites");
			MatchThreeZombie newZombie = new MatchThreeZombie(_maniac._miniZombies[i], _heroes._miniZombies[i]);
			newZombie._OnTimerEnded = new MatchThreeZombie.MatchThreeZombieEvent(OnZombieTimerEnded);
			_locamodeZombies.Add(newZombie);
			_idleZombies.Add(newZombie);
		}
		
		_useMiniZombies = PlayerDataManager.GetInstance().GetActiveProfile()._gameMode == GameMode.LOCA;
		
		_activeZombies = new List<MatchThreeZombie>();
		_defendingZombies = new List<MatchThreeZombie>();
		_attackingZombies = new List<MatchThreeZombie>();
		
		// Only the first idle zombie's spawn timer starts here; OnZombieTimerEnded and the
		// knock-back paths start the later ones.
		if (_useMiniZombies)
		{
			_idleZombies[0].Reset(_levelData.miniZombieSpawnTime);
		}
	}
	
	public void PrepareHealthBars()
	{
		string prefabName = "GMPrefabs/MatchThree/Heroes_HP" + this.prefabExtension;
		GameObject heroHPObj = (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab( prefabName ));
		heroHPObj.name = "HeroesHP" + this.prefabExtension;
		
		_heroHP = heroHPObj.GetComponent<MatchThreeHealthBar>();
		_heroHP.Load(_levelData.heroHealth, Language.Get("MATCH3_HERO_" + _levelData.vehicleType.ToString()));
		
		string prefabName2 = "GMPrefabs/MatchThree/Maniac_HP" + this.prefabExtension;
		GameObject maniacHPObj = (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab( prefabName2 ));
		maniacHPObj.name = "ManiacHP" + this.prefabExtension;
		
		_maniacHP = maniacHPObj.GetComponent<MatchThreeHealthBar>();
		_maniacHP.Load(_levelData.maniacHealth, Language.Get("MATCH3_MANIAC_" + _levelData.maniacType.ToString()));
		
		// The maniac cannot be defeated in finish-line levels, because OnManiacHit only lowers its
		// health for DEFEAT_TARGET, so its bar is hidden.
		if ( _levelData.goal == MatchThreeEndType.FINISH_LINE )
		{
			_maniacHP.gameObject.SetActive(false);
		}
	}
	
	public void PrepareBackground()
	{
		string prefabName = "GMPrefabs/MatchThree/Background" + this.prefabExtension;
		_screenBackgroundObject = (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab( prefabName ));
		_screenBackgroundObject.name = "Background" + this.prefabExtension;
		
		if ( AppManager.GetInstance().IsPhone() )
		{
			if ( AppManager.GetInstance().GetDeviceResolution().y < 600 )
			{
				// Shrinks the puzzle panel by half of the height shortfall below 600: at 480
				// pixels tall, 1 - (1 - 0.8) * 0.5 = 0.9.
				float kScaleRatio = 1.0f - ( 1.0f - AppManager.GetInstance().GetDeviceResolution().y / 600.0f ) * 0.5f;
				Transform thisSpriteTrans = _screenBackgroundObject.transform.FindChild("puzzle_panel");
				if ( thisSpriteTrans != null )
				{
					Vector3 nextScale = thisSpriteTrans.localScale;
					nextScale.x *= kScaleRatio;
					nextScale.y *= kScaleRatio;
					thisSpriteTrans.localScale = nextScale;
				}
			}
		}
		
		GameObject bgObj = (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/MatchThree/BG_" + _levelData.trackType));
		bgObj.name = "MovingBackgrounds";
		
		_backgrounds = bgObj.GetComponent<MatchThreeBackgrounds>();
		_backgrounds.Initialize(_levelData.screenDistance);
	}
	
	/// <summary>
	/// The pool size is fixed at maxProjectilesActive, which caps how many projectiles can be in
	/// flight. ItemsMatched queues any match beyond that.
	/// </summary>
	public void PrepareProjectiles()
	{
		_projectilePool = new List<MatchThreeProjectile>();
		_activeProjectiles = new List<MatchThreeProjectile>();
		_queuedProjectileTypes = new List<MatchThreeObjType>();
		_queuedProjectileLevel = new List<int>();
		
		for (int i = 0; i < _levelData.maxProjectilesActive; i++)
		{
			GameObject projectileObj = (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/MatchThree/Projectile"));
			projectileObj.name = "Projectile_" + (i + 1);
			
			MatchThreeProjectile projectile = projectileObj.GetComponent<MatchThreeProjectile>();
			projectile.Initialize();
			_projectilePool.Add(projectile);
		}
	}
	
	public void PrepareGridCamera()
	{
		string prefabname = "GMPrefabs/MatchThree/GridCamera" + this.prefabExtension;
		_gridCamera = (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab( prefabname ));
		_gridCamera.name = "GridCamera" + this.prefabExtension;
		// Hidden until OnTutorialEnded turns it on.
		_gridCamera.active = false;
		
		if ( GlobalVariables.DEVICE_TYPE == DeviceType.ANDROID_1610_1440x816
			|| GlobalVariables.DEVICE_TYPE == DeviceType.ANDROID_169_1280x720
			|| GlobalVariables.DEVICE_TYPE == DeviceType.ANDROID_169_1920x1080 )
		{
			_gridCamera.camera.orthographicSize = 0.6f;
		}
		else if ( AppManager.GetInstance().IsPhone() )
		{
			float orthographicSize = _gridCamera.camera.orthographicSize;
			// Same scaling as the background panel, so at 480 pixels tall the orthographic size
			// becomes 0.9 times its prefab value.
			orthographicSize *= 1.0f - ( 1.0f - AppManager.GetInstance().GetDeviceResolution().y / 600.0f ) * 0.5f;
			_gridCamera.camera.orthographicSize = orthographicSize;
			
			// Only a screen exactly 580 pixels tall also moves the camera up by 0.02 units.
			if ( AppManager.GetInstance().GetDeviceResolution().y == 580 )
			{
				Vector3 nextPosition = _gridCamera.transform.position;
				nextPosition.y += 0.02f;
				_gridCamera.transform.position = nextPosition;
			}
		}
	}
	
	public void OnTutorialEnded()
	{
		_gridCamera.active = true;
	}
	
	/// <summary>
	/// Each timer expiry moves a zombie one step on: HIDDEN becomes DEFENDING and leaves the idle
	/// list, DEFENDING becomes ATTACKING, and ATTACKING stays as it is and deals damage every
	/// miniZombieDamageTime.
	/// </summary>
	public void OnZombieTimerEnded(MatchThreeZombie zombie)
	{
		switch (zombie.CurrentState)
		{
			case MatchThreeZombie.State.HIDDEN:
				zombie.SetState(MatchThreeZombie.State.DEFENDING);
				zombie.Reset(_levelData.miniZombieAttackTime);
				
				_idleZombies.Remove(zombie);
				_activeZombies.Add(zombie);
				_defendingZombies.Add(zombie);
				
				// Keeps a single spawn countdown running. The next idle zombie starts only while
				// the active count is below miniZombieMaxCount: with a maximum of 3, two active
				// zombies let a third spawn, but three active zombies make it wait until one is
				// knocked back.
				if (_activeZombies.Count < _levelData.miniZombieMaxCount && _idleZombies.Count > 0)
				{
					_idleZombies[0].Reset(_levelData.miniZombieSpawnTime);
				}
				break;
			
			case MatchThreeZombie.State.DEFENDING:
				zombie.SetState(MatchThreeZombie.State.ATTACKING);
				zombie.Reset(_levelData.miniZombieDamageTime);
				
				_defendingZombies.Remove(zombie);
				_attackingZombies.Add(zombie);
				break;
			
			case MatchThreeZombie.State.ATTACKING:
				zombie.Reset(_levelData.miniZombieDamageTime);
				// Zombie hits pass false, so they slow and damage the heroes without pushing the
				// maniac back.
				OnHeroHit(_levelData.miniZombieDamage, _levelData.miniZombieSpeedLost, false);
				break;
		}
	}
	
	/// <summary>
	/// Applies damage clamped at 0 and a speed loss clamped at 0, and optionally knocks the maniac
	/// back so that it does not keep striking on every frame at distance 0.
	/// </summary>
	private void OnHeroHit(int damage, float speedLost, bool maniacKnockBack)
	{
		AppManager.GetInstance().PlaySFX("carriage_crash", false);
		
		_heroHP._health -= damage;
		if (_heroHP._health < 0)
		{
			_heroHP._health = 0;
		}
		_heroHP.UpdateHealtBar();
		
		if (maniacKnockBack)
		{
			OnManiacMoveBack(_levelData.maniacAttackKnockBack, _levelData.maniacAttackPause);
		}

		// TrackEnd runs when health reaches zero, but the method carries on, so the speed loss and
		// hit animation still apply.
		if (_heroHP._health <= 0)
		{
			TrackEnd(false);
		}
		
		_currentSpeed -= speedLost;
		if (_currentSpeed < 0)
		{
			_currentSpeed = 0;
		}
		
		_heroes.SetHit();
	}
	
	/// <summary>
	/// A defending zombie absorbs the hit. The oldest one returns to idle, no health is lost, and
	/// the push-back and pause are scaled by miniZombieKnockbackBlock: a knock-back of 10 with a
	/// block of 0.5 pushes the maniac back by only 5.
	/// </summary>
	private void OnManiacHit(int damage)
	{
		if (_defendingZombies.Count > 0)
		{
			MatchThreeZombie zombie = _defendingZombies[0];
			_activeZombies.Remove(zombie);
			_defendingZombies.Remove(zombie);
			_idleZombies.Add(zombie);
			
			zombie.SetState(MatchThreeZombie.State.HIDDEN);
			
			// If the idle list was empty or the cap had been reached, no spawn timer was running,
			// so one is restarted; otherwise the existing one continues.
			if (_idleZombies.Count == 1 || _activeZombies.Count == _levelData.miniZombieMaxCount - 1)
			{
				_idleZombies[0].Reset(_levelData.miniZombieSpawnTime);
			}
			
			OnManiacMoveBack(_levelData.maniacDamagedKnockBack * _levelData.miniZombieKnockbackBlock, _levelData.maniacDamagedPause * _levelData.miniZombieKnockbackBlock);
			AppManager.GetInstance().PlaySFX("maniac_block", false);
		}
		else
		{
			OnManiacMoveBack(_levelData.maniacDamagedKnockBack, _levelData.maniacDamagedPause);
			AppManager.GetInstance().PlaySFX("grave_maniac", false);
		

			// Health only counts in defeat-the-target levels; in other levels a hit only pushes
			// the maniac back.
			if (_levelData.goal == MatchThreeEndType.DEFEAT_TARGET)
			{
				_maniacHP._health -= damage;
				if (_maniacHP._health <= 0)
				{
					_maniacHP._health = 0;
				}
				_maniacHP.UpdateHealtBar();
	
				if (_maniacHP._health <= 0)
				{
					TrackEnd(true);
					AchievementManager.GetInstance().Trigger(AchievementTriggerType.MA3_KILL);
				}
			}
		}
	}
	
	/// <summary>
	/// Caps the push so the maniac never passes maniacMaxDistance: at 90 with a maximum of 100, a
	/// push of 20 becomes 10. A new push during a stun restarts the stun from the current distance.
	/// </summary>
	private void OnManiacMoveBack(float distance, float stunTime)
	{
		if (distance + _maniacDistance > _levelData.maniacMaxDistance)
		{
			distance = _levelData.maniacMaxDistance - _maniacDistance;
		}
		
		_maniacStunned = true;
		_maniacStunTime = stunTime;
		_maniacStunTimeLeft = stunTime;
		_maniacStartingStunDistance = _maniacDistance;
		_maniacTargetStunDistance = _maniacDistance + distance;
		
		_maniac.PlayHit();
	}
	
	/// <summary>
	/// A match first clears the oldest attacking zombie, which throws nothing and earns no cash.
	/// Otherwise the match is queued when every projectile is in flight, or thrown.
	/// </summary>
	public void ItemsMatched(MatchThreeObjType type, int num)
	{
		if (_attackingZombies.Count > 0)
		{
			MatchThreeZombie zombie = _attackingZombies[0];
			_activeZombies.Remove(zombie);
			_attackingZombies.Remove(zombie);
			_idleZombies.Add(zombie);
			
			zombie.SetState(MatchThreeZombie.State.HIDDEN);
			
			if (_idleZombies.Count == 1 || _activeZombies.Count == _levelData.miniZombieMaxCount - 1)
			{
				_idleZombies[0].Reset(_levelData.miniZombieSpawnTime);
			}
		}
		else if (_projectilePool.Count <= 0)
		{
			_queuedProjectileTypes.Add(type);
			_queuedProjectileLevel.Add(num);
		}
		else
		{
			int damage = 0;
			// Match size picks the damage tier and the cash bonus: 3 or fewer uses level1, exactly
			// 4 uses level2, and 5 or more uses level3.
			if (num <= 3)
			{
				damage = _levelData.level1Damage;
				_cashEarned += GMDataManager.GetInstance().GetGraveyardConstant("match3_gold3");
			}
			else if (num == 4)
			{
				damage = _levelData.level2Damage;
				_cashEarned += GMDataManager.GetInstance().GetGraveyardConstant("match3_gold4");
			}
			else if (num >= 5)
			{
				damage = _levelData.level3Damage;
				_cashEarned += GMDataManager.GetInstance().GetGraveyardConstant("match3_gold5");
			}
			
			// Takes the first free projectile and moves it to the active list.
			_projectilePool[0].ThrowObject(type, num, damage);
			_activeProjectiles.Add(_projectilePool[0]);
			_projectilePool.RemoveAt(0);
		}
	}
	
	/// <summary>
	/// Only a win records the earned cash as the total score; a loss records 0. Needs PrepareRecap
	/// to have run and a handler in _OnEnd.
	/// </summary>
	public void TrackEnd(bool win)
	{
		AppManager.GetInstance().StopSFX("ambient_carriage");
		_grid.HideGrid();
		if (win)
		{
			LevelManager.GetInstance()._totalScore = _cashEarned;
			AppManager.GetInstance().PlaySFX("level_win", false);
		}
		else
		{
			LevelManager.GetInstance()._totalScore = 0;
			AppManager.GetInstance().PlaySFX("level_fail", false);
		}
		
		_match3Recap.InitializeSummary(win, _levelData.goal);
		_OnEnd(win);
	}
	
	/// <summary>
	/// Clears the UI and loads the match-three level again for the same town.
	/// </summary>
	public void Replay()
	{
		UIManager.GetInstance().Reset();
		LevelManager.GetInstance().GoToMatch3(_levelData.townID);
	}
	
	/// <summary>
	/// Input is forwarded to the grid, which decides whether it handled the press or release.
	/// </summary>
	public bool MouseDown(float x, float y)
	{
		return _grid.MouseDown(x, y);
	}
	
	public bool MouseUp(float x, float y)
	{
		return _grid.MouseUp(x, y);
	}

	public void MouseMove(float x, float y)
	{
		_grid.MouseMove(x, y);
	}
	
	public void PlayEntranceAnimation(GMAnimation.GMAnimationEvent OnEntranceEnded)
	{
		_heroes.StartEntrance();
		_maniac.StartEntrance(OnEntranceEnded);
	}

	public void PlayIdleAnimations()
	{
		_maniac.StartPostIntro();
	}

	public void PlayLoseAnimation()
	{
		_heroes.PlayLoseAnimation();
		_maniac.PlayWinAnimation();
	}

	public void PlayWinAnimation()
	{
		_heroes.PlayWinAnimation();
		_maniac.PlayLoseAnimation();
	}
	
	public void PlayManiacDodgeAnimation(MatchThreeProjectileType projectileType)
	{
		_maniac.PlayDodge();
		AppManager.GetInstance().PlaySFX("maniac_dodge", false);
	}
	
	/// <summary>
	/// The vehicle moves using the speed from before this frame's acceleration; UpdateDistance then
	/// raises the speed for the next frame.
	/// </summary>
	public void Update(float delta)
	{
		if (_paused)
		{
			return;
		}

		float movement = _currentSpeed * delta;
		_currentPosition += movement;
		
		UpdateDistance(delta);
		UpdateManiac(delta);
		
		// Both markers are sent as fractions: position over level distance and maniac gap over its
		// maximum.
		_track.UpdateTrackPosition(_currentPosition / _levelData.distance, _maniacDistance / _levelData.maniacMaxDistance);
		_backgrounds.UpdatePositions(movement);
		
		UpdateProjectiles();
		
		if (_useMiniZombies)
		{
			foreach (MatchThreeZombie zombie in _locamodeZombies)
			{
				zombie.Update(delta);
			}
		}
	}
	
	/// <summary>
	/// Acceleration is capped at maxSpeed. In finish-line levels, reaching the level distance wins
	/// the level.
	/// </summary>
	private void UpdateDistance(float delta)
	{
		_currentSpeed += _levelData.acceleration * delta;
		if (_currentSpeed >= _levelData.maxSpeed)
		{
			_currentSpeed = _levelData.maxSpeed;
		}

		if ( _levelData.goal == MatchThreeEndType.FINISH_LINE )
		{
			if ( _currentPosition >= _levelData.distance )
			{
				TrackEnd(true);
				AchievementManager.GetInstance().Trigger(AchievementTriggerType.MA3_ESCAPE);
			}
		}
	}
	
	private void UpdateManiac(float delta)
	{
		if (_maniacStunned)
		{
			_maniacStunTimeLeft -= delta;
			if (_maniacStunTimeLeft <= 0)
			{
				_maniacStunned = false;
				_maniacStunTimeLeft = 0;
				_maniacStunTime = 0;
				_maniacDistance = _maniacTargetStunDistance;
			}
			else
			{
				// Linear easing toward the target gap: from 20 to 30 over 1 second with 0.25
				// seconds left gives 30 - 10 * 0.25 = 27.5.
				_maniacDistance = _maniacTargetStunDistance - ((_maniacTargetStunDistance - _maniacStartingStunDistance) * (_maniacStunTimeLeft / _maniacStunTime));
			}
		}
		else
		{
			// Closes the gap at the maniac's speed. On reaching 0, OnHeroHit pushes the maniac
			// back, which starts a stun and moves it away again.
			_maniacDistance -= _maniacSpeed * delta;
			if (_maniacDistance <= 0)
			{
				_maniacDistance = 0;
				OnHeroHit(_levelData.maniacDamage, _levelData.speedLossOnHit, true);
			}
		}
		
		_maniac.UpdateManiacPosition(_maniacDistance / _levelData.maniacMaxDistance);
		_maniac.UpdateDodgeRecovery(delta);
	}
	
	/// <summary>
	/// Finished projectiles go back to the pool. A projectile that touches the maniac is either
	/// dodged or deals its damage, and in both cases it is freed.
	/// </summary>
	private void UpdateProjectiles()
	{
		for (int i = 0; i < _activeProjectiles.Count; i ++)
		{
			MatchThreeProjectile projectile = _activeProjectiles[i];
			
			if (!projectile.IsPlaying)
			{
				projectile.Reset();
				ResetProjectile(projectile);
			}
			else if (_maniac.HitTest(projectile.GetPosition()))
			{
				if (_maniac.DodgeTest(projectile.Type))
				{
					PlayManiacDodgeAnimation(projectile.Type);
				}
				else
				{
					projectile.SetHit();
					AppManager.GetInstance().PlaySFX(projectile.SFX, false);
					OnManiacHit(projectile.Damage);
				}
				
				ResetProjectile(projectile);
			}
		}
	}
	
	/// <summary>
	/// Returns the projectile to the pool and then replays the oldest queued match. The queue entry
	/// is removed only after ItemsMatched has read index 0, and because the pool now has a free
	/// projectile, the replayed match is thrown unless an attacking zombie uses it up.
	/// </summary>
	private void ResetProjectile(MatchThreeProjectile projectile)
	{
		_projectilePool.Add(projectile);
		_activeProjectiles.Remove(projectile);
		
		if (_queuedProjectileTypes.Count > 0)
		{
			ItemsMatched(_queuedProjectileTypes[0], _queuedProjectileLevel[0]);
			_queuedProjectileTypes.RemoveAt(0);
			_queuedProjectileLevel.RemoveAt(0);
		}
	}
	
	/// <summary>
	/// The grid camera is hidden while paused, so the grid is neither shown nor interactive.
	/// </summary>
	public void SetPause(bool pause)
	{
		_gridCamera.SetActive(!pause);
		
		_paused = pause;
		
		_heroes.SetPause(pause);
		_maniac.SetPause(pause);
	}

	/// <summary>
	/// Only empties the lists; it destroys none of the instantiated GameObjects.
	/// </summary>
	public void Destroy()
	{
		_locamodeZombies.Clear();
		_idleZombies.Clear();
		_attackingZombies.Clear();
		_defendingZombies.Clear();
		
		_projectilePool.Clear();
		_activeProjectiles.Clear();
		_queuedProjectileTypes.Clear();
		_queuedProjectileLevel.Clear();
	}
}
