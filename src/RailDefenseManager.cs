/*
 * Runs a slingshot-style defence mini-game as a lazily created shared instance: a rail cart fires
 * bullets on a fixed timer while zombies walk in from waypoints on the right or rise from graves
 * in growing waves. Update drives everything in order: count down the shot timer and fire, count
 * down the spawn and wave timers and launch zombies, move the bullets, then hit-test them against
 * the zombie pool owned by ZombieManager. CreateRailCart and PrepareLevelStart have to run before
 * Update, because firing reads the cart and the bullet pool. Town 9 is treated as a water level,
 * with a rope, waves, lane walk points and water effects on zombies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RailDefenseManager
{
#region Constants
	/// <summary>
	/// Minimum gap in seconds between single zombie spawns; ActivateZombie adds up to 2 random
	/// seconds, so the gap falls between 2 and 4.
	/// </summary>
	private const float _ZOMBIE_DELAY = 2.0f;
	/// <summary>
	/// Seconds between automatic shots; Update reloads the timer with this value each time it
	/// fires.
	/// </summary>
	private const float _SHOOT_TIMER = 0.8f;
	/// <summary>
	/// Base launch angle; every entry of _angles is an offset added to it when a bullet is fired.
	/// </summary>
	private const float _SHOOT_ANGLE = 1.57f;
	/// <summary>
	/// Exit x for the zombies. It is not a constant: PreparePoints resets it, and on water levels
	/// moves it 30 plus the screen offset further left.
	/// </summary>
	private int _END_X = -10;
#endregion

	private PowerBulletType _type;
	/// <summary>
	/// Parallel with _angles: entry i is the launch delay of the i-th bullet of one shot.
	/// SetBulletType rebuilds both lists.
	/// </summary>
	private List<float> _delays;
	private List<float> _angles;

	public ZombieManager 	_zombieManager;
	/// <summary>
	/// Seconds left until Update calls ActivateZombie, which always sets the next value.
	/// </summary>
	public float 			_delayToNextZombie;
	/// <summary>
	/// Waypoint ids that single zombies may start from, filled by PreparePoints.
	/// </summary>
	public List<int>		_startPoints;

	public GameObject		_bulletParent;
	public Vector2			_evvadexPosition;
	public List<Bullet>		_bullets;
	/// <summary>
	/// Pool index of the last bullet launched; FireBullet leaves this one out when collecting
	/// hidden bullets.
	/// </summary>
	private int 			_numLastBulletFired;

	/// <summary>
	/// Points per kill; PrepareLevelStart overwrites it from the graveyard constants.
	/// </summary>
	public int 				_hitscore = 10;

	public SeaSky 			_sky;
	public RailCart 		_railCart;

	private bool			_paused;

	/// <summary>
	/// Remaining power shots; 0 while the bullet type is NORMAL.
	/// </summary>
	private int 			_bulletCount;
	private float 			_shootTimer;
	private SlingShotUI 	_slingshotUI;

	/// <summary>
	/// Number of zombies the next wave tries to launch once incremented; it grows by one each wave.
	/// </summary>
	private int 			_waveCounter;
	private float 			_waveTimer;
	private float 			_waveDelay = 30;
	private RopeRail		_railRope;

	// For water levels
	private bool _isWaterLevel;
	private Waves _waves;
	/// <summary>
	/// Lane points for water levels, looked up by y to give a walk x and a stand x for each zombie.
	/// </summary>
	private List<Vector3> _walkPoints = new List<Vector3>();
	private List<Vector3> _walkWaterPoints = new List<Vector3>();

	/// <summary>
	/// The constructor runs Initialize, so the slingshot UI window has to exist when the instance
	/// is first requested.
	/// </summary>
	public RailDefenseManager()
	{
		Initialize();
	}

	private static RailDefenseManager SINGLE_INSTANCE = null;
	
	public static RailDefenseManager GetInstance()
	{
		if (SINGLE_INSTANCE == null)
		{
			SINGLE_INSTANCE = new RailDefenseManager();
		}
		return SINGLE_INSTANCE;
	}

	/// <summary>
	/// Resets per-level state; it runs at construction and again at the start of each level. The
	/// delay and angle lists must be created before SetBulletType, which clears and refills them.
	/// </summary>
	public void Initialize()
	{
		_zombieManager = ZombieManager.GetInstance();

		// zombie starting points
		if (_startPoints == null) {
			_startPoints = new List<int>();
		}
		_startPoints.Clear();

		// ball management setup
		_numLastBulletFired = 0;
		_paused = false;

		_delays = new List<float>();
		_angles = new List<float>();

		// slingshot
		_slingshotUI = (SlingShotUI)UIManager.GetInstance().GetWindow(UI_Type.SLINGSHOT);
		SetBulletType(PowerBulletType.NORMAL);
		_shootTimer = _SHOOT_TIMER;
	}

	/// <summary>
	/// Builds the cart; on town 9 it also creates the rope and the waves, and the rope's presence
	/// later enables the per-frame rope update.
	/// </summary>
	public void CreateRailCart()
	{
		GameObject cartGo = (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/GraveyardGames/RailCart"));
		cartGo.name = "rail";

		_railCart = cartGo.AddComponent<RailCart>();

		if (LevelManager.GetInstance()._townID == 9) {
			GameObject railRopeGo = (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/GraveyardGames/RopeRail"));
			_railRope = railRopeGo.AddComponent<RopeRail>();

			GameObject wavesGo = (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/GraveyardGames/Waves"));
			_waves = wavesGo.AddComponent<Waves>();
		}
	}

	/// <summary>
	/// _isWaterLevel is set before PreparePoints and PrepareZombies because both read it.
	/// </summary>
	public void PrepareLevelStart()
	{
		Initialize();

		_isWaterLevel = (LevelManager.GetInstance()._townID == 9);

		// prepare and fill the starting point array at the start of the level
		PreparePoints();
		// prepare the zombies
		PrepareZombies();
		// prepare the bullets
		PrepareBullets();
		// prepare the gravestones and their sprites
		PrepareStations();

		if (LevelManager.GetInstance()._townID == 2) {
			InteriorBackground.GetInstance().PrepareSky();
			_sky = InteriorBackground.GetInstance()._skySprite.gameObject.AddComponent<SeaSky>();
			_sky.StartMovement();
		}

		// The first single zombie appears half a second after the level starts.
		_delayToNextZombie = 0.5f;
		_hitscore = GMDataManager.GetInstance().GetGraveyardConstant("stonedef_hitscore");

		// The first wave raises the counter to 2, so it launches up to two zombies, the next up to
		// three, and so on.
		_waveCounter = 1;
		_waveDelay = GMDataManager.GetInstance().GetGraveyardConstant("stonedef_wavetime");
		_waveTimer = _waveDelay;
	}

	public void PreparePoints()
	{
		// this is the offset so that the zombies are kept inside the game screen in Scene space
		float off = 2f;

		// we want to push them to a bit more right
		Waypoint rightWp = LevelWaypointData.GetInstance().GetWaypoint(LevelWaypointData.GetInstance()._rightLimit);
		Waypoint bottomWp = LevelWaypointData.GetInstance().GetWaypoint(LevelWaypointData.GetInstance()._bottomLimit);
		Waypoint upWp = LevelWaypointData.GetInstance().GetWaypoint(LevelWaypointData.GetInstance()._topLimit);

		// Collects the waypoints in a box that runs from just right of the level's right limit to
		// the screen edge, between the top and bottom limits.
		_startPoints = LevelWaypointData.GetInstance().GetWaypointsInBox(
				new Vector2(rightWp._position.x + off, upWp._position.y - off), 
				new Vector2(GlobalVariables.SCREENWIDTH + off, bottomWp._position.y + off)
		);

		// but we definitely need to sort the points, so that zombies jumping are reasonable (from max height to ground)
		for (int i = 0 ; i < _startPoints.Count ; ++i) {
			for (int j = 2 ; j < _startPoints.Count ; ++j) {
				Waypoint wi = LevelWaypointData.GetInstance().GetWaypoint(_startPoints[i]);
				Waypoint wj = LevelWaypointData.GetInstance().GetWaypoint(_startPoints[j]);
				
				if (wi._position.y < wj._position.y) {
					int swap = _startPoints[i];
					_startPoints[i] = _startPoints[j];
					_startPoints[j] = swap;
				}
			}
		}

		// shift the zombie waypoints to the current screen resolution
		float scrn_size_x = GlobalVariables.DEVICE_SCREEN_RESOLUTION.x;
		float base_size_x = 1024;
		// Example: a 1280-wide device gives (1280 - 1024) / 2 = 128 added to each start point's x;
		// a narrower screen gives a negative offset and no shift.
		float scrn_off_wx = (scrn_size_x- base_size_x)/2f;
		if(scrn_off_wx > 0){
			for (int i = 0 ; i < _startPoints.Count ; ++i) {
				Waypoint wi = LevelWaypointData.GetInstance().GetWaypoint(_startPoints[i]);
				wi._position.x += scrn_off_wx;
			}
		}

		// Managing the walking points for water levels
		_walkPoints.Clear();
		_walkWaterPoints.Clear();
		// The exit x is reset on each call, so the water-level shift below is not applied twice.
		_END_X = -10;

		// this to make the zombies exit 30 pixels earlier to accommodate ropes
		if (_isWaterLevel) {
			// Example: with a screen offset of 128 the exit becomes -10 - 30 - 128 = -168; a
			// negative offset counts as 0.
			_END_X = _END_X - 30 - (int)Mathf.Max(0f, scrn_off_wx);
		
			GameObject waterGrassWps = (GameObject) GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/Sidequests/Town9_walkpoints"));
			if (waterGrassWps != null) {
				// Children point1 to point4 are read in order; a missing child is skipped, so the
				// list can hold fewer than four points.
				for (int n = 1 ; n <= 4 ; ++n) {
					string key = "point" + n;
					Transform pointT = waterGrassWps.transform.FindChild(key);
					if (pointT) {
						Vector3 pos = pointT.position;
						_walkPoints.Add(pos);
					}
				}
			}

			GameObject waterWaterWps = (GameObject) GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/Sidequests/Town9_waterwalkpoints"));
			if (waterWaterWps != null) {
				for (int n = 1 ; n <= 4 ; ++n) {
					string key2 = "point" + n;
					Transform pointT2 = waterWaterWps.transform.FindChild(key2);
					if (pointT2) {
						Vector3 pos = pointT2.position;
						_walkWaterPoints.Add(pos);
					}
				}
			}
		}
	}

	/// <summary>
	/// Every grave is shown with soil; on town 9 each station that has sprite1 also switches it to
	/// the floating leaves sprite.
	/// </summary>
	public void PrepareStations()
	{
		for (int i = 0 ; i < StationManager.GetInstance()._stationList.Count ; ++i)
		{
			Station station = StationManager.GetInstance()._stationList[i];
			station.SetGraveState(GraveState.WITHSOIL);
		}

		if (LevelManager.GetInstance()._townID == 9) {
			for (int i = 0 ; i < StationManager.GetInstance()._stationList.Count ; ++i)
			{
				Station station = StationManager.GetInstance()._stationList[i];
				if (station._sprites.ContainsKey("sprite1")) {
					station._sprites["sprite1"].SwitchSprite("leaves_float");
				}
			}
		}
	}

	/// <summary>
	/// Hides every zombie and marks it FINISHED, the state GetAvailableZombies treats as free, so
	/// the whole pool becomes spawnable.
	/// </summary>
	public void PrepareZombies()
	{
		for (int i = 0; i < _zombieManager._zombieList.Count; ++i)
		{
			Zombie zombie = _zombieManager._zombieList[i];
            zombie.SetVisible(false);
            zombie.SetState(ZombieStateType.FINISHED);
            if (zombie._patienceHalo != null) {
                zombie._patienceHalo.Hide();
            }
            if (zombie._queueIcon != null) {
                zombie._queueIcon.SetVisible(false);
            }
			zombie.SetupHealthBar(zombie._data._numHealthPoints);
			zombie._moveEntity._checkDoor = false;
			zombie.SetupParticles();

			if (_isWaterLevel) {
				// add water effect to the zombie
				zombie.CreateWaterEffect();	
			}
		}
	}

	/// <summary>
	/// Creates a fresh pool of nine hidden bullets; the parent object is reused if it already
	/// exists.
	/// </summary>
	public void PrepareBullets()
	{
		// setting bullet storage
		// (power up balls are to be created dynamically)
		_bullets = new List<Bullet>();

		if (_bulletParent == null)
		{
			_bulletParent = new GameObject();
		}
		_bulletParent.name = "Bullets";

		for (int i = 0 ; i < 9 ; ++i)
		{
			GameObject bullet = (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/GameElements/Bullet"));
			bullet.name = "bullet_" + i;
			bullet.transform.parent = _bulletParent.transform;

			Bullet b = bullet.GetComponent<Bullet>();
			_bullets.Add(b);
			b.SetHidden();
		}
	}

	/// <summary>
	/// NORMAL fires one straight bullet. DUAL adds a second straight one after 0.2 s, TRIPLE adds
	/// two after 0.2 and 0.4 s, and SCATTER adds two fired at once at -0.2 and +0.2 from the base
	/// angle. Power types give 5 shots.
	/// </summary>
	public void SetBulletType(PowerBulletType type)
	{
		_type = type;
		_delays.Clear();
		_angles.Clear();

		// normal one always ball
		_delays.Add(0);
		_angles.Add(0);
		_bulletCount = 5;

		switch (_type)
		{
		case PowerBulletType.DUAL:
			_angles.Add(0);
			_delays.Add(0.2f);
			break;
		case PowerBulletType.TRIPLE:
			_angles.Add(0);
			_delays.Add(0.2f);
			_angles.Add(0);
			_delays.Add(0.4f);
			break;
		case PowerBulletType.SCATTER:
			_angles.Add(-0.2f);
			_delays.Add(0);
			_angles.Add( 0.2f);
			_delays.Add(0);
			break;
		default:
			// normal ball
			_bulletCount = 0;
			break;
		}

		_slingshotUI.UpdateShots(_bulletCount);

		// The slingshot counter is shown only for power types.
		if (_type != PowerBulletType.NORMAL)
		{
			_slingshotUI.UpdateUIAsset(_type);
			_slingshotUI.Show();
		}
		else
		{
			_slingshotUI.Hide();
		}
	}

	public void FireBullet()
	{
		// get available ball from screen
		List<int> availableBulletIndices = new List<int>();
		bool somethingIsThrown = false;

		for (int i = 0 ; i < _bullets.Count ; ++i)
		{
			if (_bullets[i]._state == BulletState.HIDDEN)
			{
				if (i != _numLastBulletFired)
				{
					availableBulletIndices.Add(i);
				}
			}
			else
			{
		        if (!somethingIsThrown && _bullets[i]._state == BulletState.THROWN)
				{
					somethingIsThrown = true;
				}
			}
		}

		// calculate the starting position of the ball
		_evvadexPosition = _railCart.GetBulletStartPos();

		// play animation
		_railCart.PlayEvvadexFireAnimation();

		int max = _angles.Count;
		for (int i = 0 ; i < max ; ++i) 
		{
			// If fewer hidden bullets are free than the shot needs, the extra bullets of that shot
			// are not fired.
			if (i < availableBulletIndices.Count) {
				Bullet bullet = _bullets[availableBulletIndices[i]];
				float delay = 0.0f;
				if (i < _delays.Count)
				{
					delay = _delays[i];
				}
				bullet.SetTarget(_evvadexPosition, _angles[i] + _SHOOT_ANGLE, delay);
				_numLastBulletFired = availableBulletIndices[i];
			}
		}

		// Example: after SetBulletType(TRIPLE) the count is 5; the fifth shot brings it to 0,
		// which switches back to NORMAL and hides the counter.
		if (_bulletCount > 0)
		{
			_bulletCount--;

			if (_bulletCount <= 0)
			{
				SetBulletType(PowerBulletType.NORMAL);
			}

			_slingshotUI.UpdateShots(_bulletCount);
		}
	}

	/// <summary>
	/// Returns the x of the first walk point whose y lies within 0.1 of the zombie's y, or -1 for a
	/// null zombie or no match.
	/// </summary>
	public float GetWalkXNearZombie(Zombie z) {
		if (z == null) return -1;

		Vector3 wp = z._gameObject.transform.position;
		for (int n = 0 ; n < _walkPoints.Count ; ++n) {
			if (Mathf.Abs(wp.y - _walkPoints[n].y) < 0.1f) return _walkPoints[n].x;
		}
		return -1;
	}

	public float GetStandXNearZombie(Zombie z) {
		if (z == null) return -1;

		Vector3 wp = z._gameObject.transform.position;
		for (int n = 0 ; n < _walkWaterPoints.Count ; ++n) {
			if (Mathf.Abs(wp.y - _walkWaterPoints[n].y) < 0.1f) return _walkWaterPoints[n].x;
		}
		return -1;
	}

	/// <summary>
	/// Indices into the zombie list of every zombie in the FINISHED state, which here means free to
	/// launch.
	/// </summary>
	private List<int> GetAvailableZombies() {
		List<int> availableZombies = new List<int>();
		// search for available zombie
		for (int i = 0 ; i < _zombieManager._zombieList.Count ; ++i)
		{
			Zombie zombie = _zombieManager._zombieList[i];
			if (zombie._state == ZombieStateType.FINISHED)
			{
				availableZombies.Add(i);
			}
		}
		return availableZombies;
	}

	public void ActivateZombie()
	{
		List<int> availableZombies = GetAvailableZombies();
			
		if (availableZombies.Count <= 0)
		{
			// if no zombie is available, then recheck zombies very soon,
			// if we wait for 2 seconds, we could wait for too long
			_delayToNextZombie = 0.33f;
		}
		else
		{
			// pick a random point to start the zombie from
			int idx = (int)Mathf.Floor(UnityEngine.Random.value * _startPoints.Count);
			if (idx == _startPoints.Count)
				idx = _startPoints.Count-1;
			Waypoint point = LevelWaypointData.GetInstance().GetWaypoint(_startPoints[idx]);

			// pick and activate the zombie
			int ii = (int)Mathf.Floor(UnityEngine.Random.value * availableZombies.Count);
			ii = Mathf.Clamp(ii, 0, availableZombies.Count-1);
			Zombie zombie = _zombieManager._zombieList[availableZombies[ii]];
			zombie.StartZombieWalk_RailDef(point._position, _END_X);

			// The next spawn comes 2 to 4 seconds later.
			_delayToNextZombie = _ZOMBIE_DELAY + (UnityEngine.Random.value * 2.0f);

			if (_isWaterLevel) {
				if (zombie._waterEffect != null) {
					zombie._waterEffect.SetVisible(true);
					zombie._waterEffect.ForcePlay("waterwalk", true);
				}
				zombie._railWalkX = GetWalkXNearZombie(zombie);
				zombie._railStandWalkX = GetStandXNearZombie(zombie);

				// default, make the zombie walk in the water
				zombie.SetShadowOnFeet();
				zombie._waterEffect._gameObject.transform.localPosition = new Vector3(0, 0, -1);
			}
		}
	}

	/// <summary>
	/// The wave timer is reset even when no zombie is free, so a skipped wave still waits a full
	/// delay.
	/// </summary>
	public void ActivateZombieWave()
	{
		_waveCounter++;
		_waveTimer = _waveDelay;

		List<int> availableZombies = GetAvailableZombies();
		if (availableZombies.Count <= 0) {
			// if no zombie is available, then recheck zombies after a second
			_delayToNextZombie = 1f;
			return;
		}

		// Example: counter 3 with only two free zombies launches two.
		int onScreen = _waveCounter;
		if (onScreen > availableZombies.Count) {
			onScreen = availableZombies.Count;
		}

		// get all indices of stations so that each zombie starts from a different point
		// remove the point after picking so no 2 zombies start from the same source (often)
		List<int> freeStationIndices = new List<int>();
		for (int i = 0; i < StationManager.GetInstance()._stationList.Count; ++i) {
			freeStationIndices.Add(i);
		}

		for (int i = 0 ; i < onScreen ; ++i)
		{
			// Pick the next available zombie index
			int idx = availableZombies[i];

			// pick the random point
			if (freeStationIndices.Count == 0) continue;
			// Example: Random.value 0.57 gives 57, and 57 % 4 stations picks index 1 of the
			// remaining list.
			int rndIdxOfStationIdx = (int)(UnityEngine.Random.value*100) % freeStationIndices.Count;
			int finalStationIdx = freeStationIndices[rndIdxOfStationIdx];
			freeStationIndices.RemoveAt(rndIdxOfStationIdx);

			Station randomStation = StationManager.GetInstance()._stationList[finalStationIdx];
			Vector2 souce = randomStation._sprites["sprite1"].GetAbsolutePosition();

			Zombie z = _zombieManager._zombieList[idx];
			z.StartZombieGrave_RailDef(souce, _END_X);

			if (_isWaterLevel) {
				// add water effect to the zombie
				if (z._waterEffect != null) {
					z._waterEffect.SetVisible(true);
					z._waterEffect.ForcePlay("waterwalk", true);
				}
				z._railWalkX = GetWalkXNearZombie(z);
				z._railStandWalkX = GetStandXNearZombie(z);

				// default, make the zombie walk in the water
				if (souce.x <= z._railStandWalkX) {
					z.SetShadowOnWaist();
					z._waterEffect._gameObject.transform.localPosition = new Vector3(0, 0.03f, -1);
				}
				else {
					z._waterEffect._gameObject.transform.localPosition = new Vector3(0, 0, -1);
					z.SetShadowOnFeet();
				}
			}
		}
	}

	public void HideBullets()
	{
		for (int i = 0 ; i < _bullets.Count ; ++i)
		{
			Bullet bullet = _bullets[i];
			bullet.SetHidden();
		}
	}

	/// <summary>
	/// Each thrown bullet explodes on its first hit, and only one zombie is tested per bullet per
	/// frame.
	/// </summary>
	public void CheckHitZombies()
	{
		for (int i = 0 ; i < _bullets.Count ; ++i)
		{
			Bullet bullet = _bullets[i];
			if (bullet.IsThrown()){
				Vector2 pos = bullet.GetPosition();
				if (HitZombie(pos.x, pos.y))
				{
					bullet.SetExplosion();
				}
			}
		}
	}

	/// <summary>
	/// Skips zombies that are free, escaped or already hit. Any hit returns true, but only a hit
	/// that takes health to 0 or below scores, counts for the achievement and may drop a crate.
	/// </summary>
	public bool HitZombie(float x, float y)
	{
		for (int i = 0 ; i < _zombieManager._zombieList.Count ; ++i)
		{
			Zombie zombie = _zombieManager._zombieList[i];
			if (zombie._state != ZombieStateType.FINISHED 
			    && zombie._state != ZombieStateType.ESCAPED 
			    && !zombie._hitByBullet)
			{
				if (zombie.HitTest(x, y))
				{
					zombie.DecrementHealthBar();

					if (zombie.GetHealth() <= 0)
					{
						zombie.HitZombieInRailDef();
						// Mystery crates are dropped only for kills made with normal bullets.
						if (_type == PowerBulletType.NORMAL) {
							ZombieManager.GetInstance().ShowMysteryCrate(zombie);
						}
						LevelManager.GetInstance().AddScore(_hitscore, true);
						zombie._cashText.SetCashValue(_hitscore, 0);
						AchievementManager.GetInstance().Trigger(AchievementTriggerType.SLING_KILL);
					}
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Pointer input goes straight to the cart.
	/// </summary>
	public void MouseMove(float x, float y)
	{
		_railCart.MouseMove(x, y);
	}

	public void MouseDown(float x, float y)
	{
		_railCart.MouseDown(x, y);
	}

	public void MouseUp(float x, float y)
	{
		_railCart.MouseUp(x, y);
	}

	/// <summary>
	/// While paused nothing advances, not even the rope.
	/// </summary>
	public void Update(float delta)
	{
		if (_paused) return;

		_shootTimer -= delta;
		if (_shootTimer < 0f)
		{
			_shootTimer = _SHOOT_TIMER;
			FireBullet();
		}

		// When no zombie was free, ActivateZombie sets the delay to 0.33 so spawning is retried
		// soon.
		_delayToNextZombie -= delta;
		if (_delayToNextZombie <= 0f)
		{
			ActivateZombie();
		}

		_waveTimer -= delta;
		if (_waveTimer <= 0f)
		{
			ActivateZombieWave();
		}

		// Bullets move before the hit test, so hits use this frame's positions.
		UpdateBullets();
		CheckHitZombies();

		if (_railRope != null) {
			_railRope.UpdateRopeVisibility(_railCart.gameObject);
		}
	}

	public void UpdateBullets()
	{
		for (int i = 0 ; i < _bullets.Count ; ++i)
		{
			Bullet bullet = _bullets[i];
			bullet.UpdateBullet();
		}
	}

	public void SetPause(bool pause)
	{
		_paused = pause;
	}

	/// <summary>
	/// Reads _bullets.Count, so it needs PrepareBullets to have run. The bullet parent and the
	/// shared instance are kept, and PrepareBullets reuses that parent.
	/// </summary>
	public void Destroy()
	{
		_zombieManager = null;

		if (_startPoints != null) 
		{
			_startPoints.Clear();
		}
		_startPoints = null;

		_sky = null;

		for (int i = 0 ; i < _bullets.Count ; ++i)
		{
			_bullets[i].Destroy();
		}
		_bullets.Clear();

		if (_railRope != null) {
			GameObject.Destroy(_railRope.gameObject);
		}
		_railRope = null;

		if (_railCart != null)
		{
			GameObject.Destroy(_railCart.gameObject);
		}
		_railCart = null;

		if (_waves != null) {
			GameObject.Destroy(_waves.gameObject);
		}
		_waves = null;
	}
}
