/*
 * Models one workstation in the level, built around a Unity GameObject that is instantiated from a
 * prefab chosen by station id and upgrade level. It tracks the zombie placed on it, a GMTimer that
 * runs tasks, cleaning and burying, messy and destroyed flags, and type-specific parts such as the
 * lever animation, stretcher movement, launcher, casket cover and grave sprites. The constructor
 * loads static data, spawns the prefab and indexes its child GMSprites by name. Callers then run
 * setup steps such as SetStationNumber, SetupTimer (which also builds particles and cash text),
 * SetupUpgradeStats and CreateMoveEntity as the type needs. Update is called from outside each
 * frame and picks one branch by type. Each timer start assigns _timeFinishedEvent, so the most
 * recently started job decides whether ProcessCompleted, CleaningFinished or BurryingCompleted
 * runs when it ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Station
{	
	/// <summary>
	/// Root instance of the station prefab; every child lookup ("position", "timer_pos", "sprite1",
	/// "sprite2") searches under it, and SetVisible toggles it directly.
	/// </summary>
	public GameObject _gameObject;
	public GMText _text;
	/// <summary>
	/// Keyed by the child GameObject's name; many methods index "sprite1" without a check, so each
	/// station prefab must contain a sprite with that name.
	/// </summary>
	public Dictionary<string, GMSprite> _sprites;
	/// <summary>
	/// Doubles as the StationType value through a cast and as the number inside every prefab and
	/// sprite-collection path.
	/// </summary>
	public int _ID;
	public StationType _type;
	public StationData _dataGM;
	public StationSavedData _dataSaved;
	/// <summary>
	/// Stays -1 until SetWaypoint is called.
	/// </summary>
	public int _waypoint;
	/// <summary>
	/// Stays -1 until SetStationNumber is called; for caskets it also picks which upgrade data row
	/// applies.
	/// </summary>
	public int _stationNumber;
	/// <summary>
	/// Used only as the key into StationManager._upgradeIndicators when an upgrade is bought.
	/// </summary>
	public int _index;
	/// <summary>
	/// Read only by UpdateUpgradedSpritesTool; 0 there means the station is drawn dark with the
	/// level 1 texture.
	/// </summary>
	public int _minimumLevel;
	public Vector2 _originalPosition;
	/// <summary>
	/// GetWaypoints returns only the values; the string keys are never read in this class.
	/// </summary>
	public Dictionary<string, int> _waypoints;
	/// <summary>
	/// Created lazily and filled by GetStationPoints; a later lookup of the same name replaces the
	/// stored Transform.
	/// </summary>
	public Dictionary<string, Transform> _wpTransforms;
	/// <summary>
	/// Local offset of the prefab's "position" child; GetZombiePos adds it to the station's world
	/// position.
	/// </summary>
	public Vector3 _zombiePosition;

	//zombies
	public Zombie _zombie;
	/// <summary>
	/// Set only by CreateMoveEntity; the stretcher logic uses it without a null check, and
	/// SetPosition switches behaviour on whether it exists.
	/// </summary>
	public MoveableEntity _moveEntity;
	/// <summary>
	/// Drives the stretcher state machine in UpdateStretcher and SetState; other station types stay
	/// at the IDLE value the constructor sets.
	/// </summary>
	public StationState _state;
	/// <summary>
	/// Linked both ways: SetStrecherPoint sets the point's _stretcher to this station, and
	/// RemoveFromStretcherPoint clears both links.
	/// </summary>
	public StretcherPoint _stretcherPoint;
	/// <summary>
	/// Created by SetupCashText; BurryingCompleted uses it without a null check, so grave stations
	/// need CreateParticles to have run first.
	/// </summary>
	public CashText _cashText;
	
	//cleaning
	public bool _messy;
	
	//launcher
	public Launcher _launcher;
	/// <summary>
	/// Created at most once by CreateCasketCover and torn down in Destroy.
	/// </summary>
	public CasketCover _casketCover;
	
	//particles
	private GMParticles _particles;
	/// <summary>
	/// Exists only when CreateParticles ran for a station that is neither a casket nor a grave and
	/// whose upgrade level is above 0.
	/// </summary>
	public GMParticles _cleaningParticles;
	/// <summary>
	/// Exists only for AssistantAllowed types; SetMessyStation checks it for null before use.
	/// </summary>
	public GMParticles _messParticles;
	/// <summary>
	/// Filled by CreateGraveyardParticles under the keys "handrise" and "bodyrise".
	/// </summary>
	public Dictionary<string, GMParticles> _graveParticles;
	/// <summary>
	/// Created fresh each time SetDestroyed marks the station destroyed.
	/// </summary>
	public GMParticles _destroyedParticles;
	//repairing
	private RepairBar _repairBar;
	/// <summary>
	/// Set by SetDestroyed and cleared by UpdateRepair; while true, IsAvailableForUse returns
	/// false.
	/// </summary>
	public bool _destroyed;
	/// <summary>
	/// Exists only after SetupTimer finds a "timer_pos" child on a non-stretcher station; the start
	/// methods return false while it is null.
	/// </summary>
	private GMTimer _timer;
	/// <summary>
	/// Local offset of "timer_pos" in the current level's prefab; the timer's world position is
	/// this offset plus the station's world position.
	/// </summary>
	private Vector3 _timerPos;
	
	//graveyard
	public GraveState _graveState;
	
	//upgrade stats
	private float _upgrade_TaskRate;
	/// <summary>
	/// Set by SetupUpgradeStats from the current level's upgrade effects; 0 means that effect is
	/// off.
	/// </summary>
	private float _upgrade_PatienceRate;
	private int _upgrade_AddPatience;
	
	//lever
	private SpriterAnimatedSprite _animatedSprite;
	
	//assistants
	private int _assistantID;


	/// <summary>
	/// The id selects the static data, the StationType and the prefab, so it must have an entry in
	/// GMDataManager and a matching prefab.
	/// </summary>
	public Station(int id = 0)
	{
		_ID	= id;
		// Relies on station ids lining up one-to-one with StationType enum values.
		_type = (StationType)_ID;
		_dataGM = GMDataManager.GetInstance().GetStationData(_ID);
		Assertion.AssertNotNull(_dataGM, "station id " + _ID);
		
		_minimumLevel = 1;
		_assistantID = 0;
		
		// The saved data starts fresh here; its upgrade level is filled from the profile only
		// later, in SetStationNumber.
		_dataSaved = new StationSavedData();
		_dataSaved._dataID = _ID ;
		
		// The prefab path is built as "GMPrefabs/Stations/station{id}_{level}" from the fresh
		// saved data's level.
		_gameObject	= (GameObject)UnityEngine.Object.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/Stations/station" + _ID + "_" + _dataSaved._upgradeLevel));
		_gameObject.name = "station"+id;
		
		_sprites = new Dictionary<string, GMSprite>();
		// Each child GMSprite gets its hit box set up before it is stored; Dictionary.Add throws
		// if two child sprites share a name.
		GMSprite[] sprs = _gameObject.GetComponentsInChildren<GMSprite>();
		for(int i = 0; i < sprs.Length; i++)
		{
			sprs[i].SetHitBox();
			_sprites.Add(sprs[i].name, sprs[i]);
		}
		
		// The prefab must have a "position" child, because its localPosition is read without a
		// null check.
		Transform zombiePos = _gameObject.transform.FindChild("position");
		_zombiePosition = zombiePos.localPosition;
		
		_state = StationState.IDLE;
		_zombie = null;
		
		_waypoint = -1;
		_stationNumber = -1;
		_waypoints = new Dictionary<string, int>();
		
		_stretcherPoint = null;
		
		// Levers swap their static sprite for an animated one right away.
		if(IsLever())
		{
			SetupLever();
		}
	}
	
	public void CreateLauncher()
	{
		_launcher = new Launcher(this);
	}
	
	public void SetupLever()
	{
		// The animation object is parented under the station so it moves and is destroyed together
		// with it.
		_animatedSprite = new SpriterAnimatedSprite("lever");
		_animatedSprite._gameObject.transform.parent = _gameObject.transform;
		
		// The animated sprite replaces sprite1 on screen, but sprite1 stays in _sprites, so hit
		// tests and SetColor still use it.
		_sprites["sprite1"].SetVisible(false);
		
		// Unlike the constructor, this lookup tolerates a missing "position" child and then leaves
		// the animation at its default local position.
		Transform pos = _gameObject.transform.FindChild("position");
		if(pos != null)
		{
			_animatedSprite._gameObject.transform.localPosition = pos.localPosition;
		}
		_animatedSprite.Play("rest", false);
	}
	
	public void SetStationNumber(int number)
	{
		// The station number is stored in the saved data before the profile lookup, because that
		// lookup receives the saved data that now carries it.
		_stationNumber = number;
		_dataSaved._stationNumber = _stationNumber;
		_dataSaved._upgradeLevel = PlayerDataManager.GetInstance().GetActiveProfile().GetStationUpgrade(_dataSaved);
	}


	public void CreateMoveEntity()
	{
		// The component is added at runtime with fixed settings; controlled update means it only
		// advances when UpdateStretcher calls ControlledUpdate.
		_moveEntity = _gameObject.AddComponent<MoveableEntity>();
		_moveEntity._speed = 300;
		_moveEntity._withLayerAdjust = true;
		_moveEntity._useWalkable = false;
		_moveEntity.SetControlledUpdate(true);
		// The state is assigned directly, not through SetState, so the station is not hidden here.
		_state = StationState.HIDDEN;
	}
	
	public void SetSpriteTextures()
	{
		// Both sprites use the collection named after the station id, taking entries 0 and 1;
		// "sprite2" must exist in _sprites.
		_sprites["sprite1"].SetSpriteDetails("SpriteCollections/Stations/station"+_ID,0);
		_sprites["sprite2"].SetSpriteDetails("SpriteCollections/Stations/station"+_ID,1);
	}

	
	public void SetupTimer()
	{
		// Stretchers never get a timer, so every timer-based method returns early for them.
		if(!IsActivityStation())
		{
			return;
		}
		
		Transform pos = _gameObject.transform.FindChild("timer_pos");
		// A prefab without a "timer_pos" child leaves _timer null, which disables tasks, cleaning
		// and burying on that station.
		if(pos == null)
		{
			return;
		}
		
		_timerPos = pos.localPosition;
		
		GameObject objTimer = (GameObject)UnityEngine.Object.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/GameElements/GMTimer"));
		objTimer.transform.parent = _gameObject.transform;
		Vector3 loc = _timerPos;
		// Converts the local offset to world space by adding the station's world position, then
		// forces z onto the bubble layer so the timer draws on top.
		loc += _gameObject.transform.position; 
		loc.z = -GlobalVariables.BUBBLE_LAYER;
		objTimer.transform.position = loc;
		objTimer.name = "timer_" + GetName();
		
		_timer = objTimer.GetComponent<GMTimer>();
		_timer.AllowAlpha(true);
		_timer.HideWhenFinished(true);
		// The timer stays hidden until a job starts; HideWhenFinished hides it again when the job
		// ends.
		_timer.SetVisible(false);

		_timer.SetupSpeedBoost();
		
		// Stretchers never reach this line, because they returned early above.
		if(_type != StationType.STRETCHER && _type != StationType.LEVER && _type != StationType.FREEZER)
		{
			CreateParticles();
		}
	}
	
	public void CreateParticles()
	{
		// Every particle object is placed relative to sprite1's local position.
		Vector3 pos = _sprites["sprite1"].transform.localPosition;
		
		// On weak devices the task particles are skipped, and PlayParticle and StopParticle then
		// do nothing.
		if(!GlobalVariables.IS_WEAK_DEVICE)
		{
			_particles = new GMParticles("station"+_ID);
			_particles._gameObject.transform.parent = _gameObject.transform;
			// This z shift happens only inside the branch, so on weak devices the cleaning and
			// mess particles sit at sprite1's own z.
			pos.z -= 0.3f;
			_particles._gameObject.transform.localPosition = pos;
		}
		
		bool cashTxt = false;
		// Caskets, and stations with upgrade level 0, get no cleaning particles and no cash text
		// from this branch.
		if(_type != StationType.CASKET && _dataSaved._upgradeLevel > 0)
		{
			if(_type != StationType.GRAVE)
			{
				_cleaningParticles = new GMParticles("cleaning");
				_cleaningParticles._gameObject.transform.parent = _gameObject.transform;
				_cleaningParticles._gameObject.transform.localPosition = pos;
			}
			
			cashTxt = true;
		}
		
		// Grave stations always get cash text, even at level 0, because BurryingCompleted reports
		// the bury score through it.
		if(cashTxt || _type == StationType.GRAVE)
		{
			SetupCashText();
		}
		
		// Mess particles are built for every AssistantAllowed type, whatever the upgrade level.
		if(AssistantAllowed())
		{
			_messParticles = new GMParticles("messy");
			_messParticles._gameObject.transform.parent = _gameObject.transform;
			_messParticles._gameObject.transform.localPosition = pos;
		}
	}
	
	public void SetupCashText()
	{
		GameObject objCash = (GameObject)UnityEngine.Object.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/GameElements/CashText"));
		objCash.name = "cash text";
		objCash.transform.parent = _gameObject.transform;
		_cashText = objCash.GetComponent<CashText>();
		// The CashText places itself relative to this station.
		_cashText.SetPosition(this);
	}
	
	public void SyncTimerColorWithUpgradeLevel()
	{
		if(_timer == null )
		{
			return;
		}
		
		// The timer is made visible only while the colour is set and is hidden again at the end,
		// so after this call it is always hidden.
		_timer.SetVisible(true);
		// Green marks a station whose upgrade shortens tasks; every other station gets the
		// yellow-green colour.
		if(_upgrade_TaskRate > 0)
		{
			_timer.SetColor(new Color(0.0f, 0.8f, 0.0f, 1.0f));
		}
		else
		{
			_timer.SetColor(new Color(0.8f, 1.0f, 0.0f, 1.0f));
		}
		_timer.SetVisible(false);
	}
	
	public void CreateTextObject()
	{
		// Created once; later calls reuse the existing label.
		if(_text == null)
		{
			GameObject objText = (GameObject)UnityEngine.Object.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/GMText"));
			objText.name = "station name";
			objText.transform.parent = _gameObject.transform;
			// Only the z of the station's local position is kept (minus 1, so the label draws in
			// front); x and y are replaced by fixed local offsets.
			Vector3 loc = _gameObject.transform.localPosition;
			loc.z -= 1;
			loc.x = 0;
			loc.y = -0.05f;
			objText.transform.localPosition = loc;
			_text = objText.GetComponent<GMText>();
		}
	}

	
	public void UpgradeStation()
	{
		// Upgrade data is looked up for the next level, or by station number for caskets (see
		// GetStationUpgradeData).
		StationUpgradeData suData = GetStationUpgradeData();
		if(suData == null)
		{
			Debug.Log("suData is null");
			return;
		}
		
		if(!IsUpgradeAffordable())
		{
			Debug.Log("Station is not affordable");
			return;
		}

		// The charge is the data cost times the profile's price modifier, truncated to int; for
		// example a cost of 150 with modifier 0.9 gives 135.0, so 135 is deducted.
		float cost = suData._cost*PlayerDataManager.GetInstance().GetActiveProfile().GetUpgradePriceModifier();
		PlayerDataManager.GetInstance().GetActiveProfile()._money -= (int)cost;
		UpgradeHud hud = (UpgradeHud)UIManager.GetInstance().GetWindow(UI_Type.UPGRADE_HUD);
		// The HUD is fetched by casting the UPGRADE_HUD window, so this call expects that window
		// to be an UpgradeHud.
		hud.SetMoney(PlayerDataManager.GetInstance().GetActiveProfile()._money);
		
		// The level is raised and written back to the profile before any sprite refresh, because
		// those refreshes read _dataSaved._upgradeLevel.
		_dataSaved._upgradeLevel++;
		PlayerDataManager.GetInstance().GetActiveProfile().SetStationUpgrades(_dataSaved);

		UpdateUpgradedSpritesShopping();
		// The arrow reflects whether a further upgrade can now be bought at the new level.
		if(AllowUpgrades())
		{
			StationManager.GetInstance().ShowArrowOnStation(this);
		}
		else
		{
			StationManager.GetInstance().HideArrow(this);
		}
		// Hides the indicator for this station's index if StationManager has one.
		if(StationManager.GetInstance()._upgradeIndicators.ContainsKey(_index))
		{
			StationManager.GetInstance()._upgradeIndicators[_index].SetVisible(false);
		}
		
		// IsFinalUpgrade is checked after the increment, so it reports whether the level just
		// bought was the last one.
		if(IsFinalUpgrade())
		{
			Debug.Log("Station " + _type + " final upgrade");
			AchievementManager.GetInstance().CustomTrigger(AchievementTriggerType.ALL_STATIONS_MAXED, _ID);
		}
	}
	
	public void UpdateUpgradedSprites()
	{
		// Uses the real saved level: level 0 hides the whole station instead of drawing it
		// darkened.
		int stationLevel = _dataSaved._upgradeLevel;
		
		if(stationLevel == 0)
		{
			SetVisible(false);
			return;
		}
		
		SetUpgradeTexture(stationLevel);
		
		GameObject objUpgrade = PrefabManager.GetInstance().GetPrefab("GMPrefabs/Stations/station"+_ID+"_"+stationLevel);
		if(_timer != null)
		{
			// Moves the existing timer to the new level prefab's "timer_pos", whose offset can
			// differ from level to level.
			Transform pos = objUpgrade.transform.FindChild("timer_pos");
			_timerPos = pos.localPosition;
			Vector3 loc = _timerPos;
			loc += _gameObject.transform.position; 
			loc.z = -GlobalVariables.BUBBLE_LAYER;
			_timer.gameObject.transform.position = loc;
		}
	}
	
	public void UpdateUpgradedSpritesTool()
	{
		// Shows the designer-set minimum level instead of the saved level; 0 is drawn as level 1
		// in a near-black tint.
		int stationLevel = _minimumLevel;
		if(stationLevel == 0)
		{
			stationLevel = 1;
		}
		
		SetUpgradeTexture(stationLevel);
		
		Color newColor = Color.white;
		if(_minimumLevel == 0)
		{
			newColor = new Color(0.08f, 0.08f, 0.08f, 1);
		}
		
		SetColor(newColor);
		
		if(_text == null)
		{
			CreateTextObject();
		}
		
		// For example, station number 2 with minimum level 3 gives the label "no. 2  lvl. 3".
		_text.SetText("no. "+_stationNumber+"  "+"lvl. " +_minimumLevel);
	}
	
	public void UpdateUpgradedSpritesShopping()
	{
		// Unbought stations (level 0) show the level 1 art in a near-black tint so the player can
		// see what can be bought.
		int stationLevel = _dataSaved._upgradeLevel;
		if(stationLevel == 0)
		{
			stationLevel = 1;
		}
		
		SetUpgradeTexture(stationLevel);
		
		Color newColor = Color.white;
		if(_dataSaved._upgradeLevel == 0)
		{
			newColor = new Color(0.08f, 0.08f, 0.08f, 1);
		}
		
		SetColor(newColor);
		
		// An unbought freezer is shown only while it can be bought; every other type stays
		// visible.
		if(IsFreezer() && _dataSaved._upgradeLevel == 0)
		{
			SetVisible(AllowUpgrades());
		}
	}
	
	public void SetUpgradeTexture(int upgradelevel)
	{
		// Clamps the level to the range 1 to 4, so 0 shows level 1 art and 6 shows level 4 art.
		if(upgradelevel < 1) upgradelevel = 1;
		if(upgradelevel > 4) upgradelevel = 4;
		
		GameObject objUpgrade = PrefabManager.GetInstance().GetPrefab("GMPrefabs/Stations/station"+_ID+"_"+upgradelevel);
		Transform sp1 = objUpgrade.transform.FindChild("sprite1");
		GMSprite gms1 = sp1.gameObject.GetComponent<GMSprite>();
		// Only the sprite id comes from the level prefab; the collection stays the one sprite1
		// already uses, and sprite2 is also switched within sprite1's collection.
		_sprites["sprite1"].SwitchCollectionAndSprite( _sprites["sprite1"].Collection,gms1.spriteId);
		Transform sp2 = objUpgrade.transform.FindChild("sprite2");
		// A level prefab without sprite2 leaves the current sprite2 unchanged.
		if(sp2 != null)
		{
			GMSprite gms2 = sp2.gameObject.GetComponent<GMSprite>();
			_sprites["sprite2"].SwitchCollectionAndSprite( _sprites["sprite1"].Collection,gms2.spriteId);
		}
	}
	
	public void UpdateToNextLevelSprites()
	{
		// Previews the art of the next level; there is nothing to preview at level 4, or for a
		// freezer that is already bought.
		if(_dataSaved._upgradeLevel == 4)
		{
			return;
		}
		else if(_type == StationType.FREEZER && _dataSaved._upgradeLevel == 1)
		{
			return;
		}
		
		// The next level's prefab must exist; for example level 1 on station 5 loads "station5_2".
		GameObject objUpgrade = PrefabManager.GetInstance().GetPrefab("GMPrefabs/Stations/station"+_ID+"_"+(_dataSaved._upgradeLevel+1));
		Transform sp1 = objUpgrade.transform.FindChild("sprite1");

		GMSprite gms1 = sp1.gameObject.GetComponent<GMSprite>();
		_sprites["sprite1"].SwitchCollectionAndSprite( _sprites["sprite1"].Collection,gms1.spriteId);
		Transform sp2 = objUpgrade.transform.FindChild("sprite2");
		if(sp2 != null)
		{
			GMSprite gms2 = sp2.gameObject.GetComponent<GMSprite>();
			_sprites["sprite2"].SwitchCollectionAndSprite( _sprites["sprite1"].Collection,gms2.spriteId);
		}
		
		if(_timer != null)
		{
			Transform pos = objUpgrade.transform.FindChild("timer_pos");
			_timerPos = pos.localPosition;
			Vector3 loc = _timerPos;
			loc += _gameObject.transform.position; 
			loc.z = -GlobalVariables.BUBBLE_LAYER;
			_timer.gameObject.transform.position = loc;
		}
		
		// Restores full colour in case the station was darkened as unbought.
		SetColor(Color.white);
	}
	
	public void SetupUpgradeStats()
	{
		// All three effects are reset first, so a level with no upgrade data ends with no bonuses.
		_upgrade_TaskRate = 0;
		_upgrade_PatienceRate = 0;
		_upgrade_AddPatience = 0;
		
		StationUpgradeData su = UpgradeManager.GetInstance().GetStationUpgradeData(_ID, _dataSaved._upgradeLevel);
		if(su == null)
		{
			return;
		}

		// Effects are flags read by index: 0 slows patience decay, 2 shortens task time, 1 gives
		// new zombies extra patience; each flag turns on its game constant.
		if(su._upgradeEffects[0] > 0)//less patience
		{
			_upgrade_PatienceRate = GMDataManager.GetInstance().GetGameConstant("upgrade_patiencerate");
		}
		if(su._upgradeEffects[2] > 0)//less task
		{
			_upgrade_TaskRate = GMDataManager.GetInstance().GetGameConstant("upgrade_speedupTask");
		}
		if(su._upgradeEffects[1] > 0)//more patience on new zombies
		{
			_upgrade_AddPatience = GMDataManager.GetInstance().GetGameConstant("upgrade_addstar");
		}
	}
	
	public bool AllowUpgrades()
	{
		// Checks run in order: level 4 is the cap, caskets use their own rule, any unbought
		// non-freezer can be bought, and a bought freezer has no further levels.
		if(_dataSaved._upgradeLevel == 4)
		{
			return false;
		}
		else if(IsCasket())
		{
			return AllowCasketUpgrade();
		}
		else if(_dataSaved._upgradeLevel == 0 && !IsFreezer())
		{
			return true;
		}
		else if(IsFreezer() && _dataSaved._upgradeLevel >= 1)
		{
			return false;
		}
		
		// Otherwise the next level unlocks by progress: a row in an earlier town than the
		// profile's highest is open, and a row in the same town needs its level index at or below
		// the highest reached. For example town 2, index 4 against highest town 2, index 3 gives
		// false.
		StationUpgradeData su = UpgradeManager.GetInstance().GetStationUpgradeData(_ID, _dataSaved._upgradeLevel+1);
		if(su._townID == PlayerDataManager.GetInstance().GetActiveProfile()._highestTown)
		{
			return su._levelIndex <= PlayerDataManager.GetInstance().GetActiveProfile()._highestLevelIndex;
		}
		else if(su._townID < PlayerDataManager.GetInstance().GetActiveProfile()._highestTown)
		{
			return true;
		}
		return false;
	}
	
	public bool AllowCasketUpgrade()
	{
		// A casket has only the bought or unbought step, so once bought it never allows another
		// upgrade.
		if(_dataSaved._upgradeLevel >= 1)
		{
			return false;
		}
		
		StationUpgradeData su = UpgradeManager.GetInstance().GetStationUpgradeData(_ID, _stationNumber+1);//+1 because casket level is either 1(not on) or 2(on)
		bool canUpgrade = false;
		if(su._townID == PlayerDataManager.GetInstance().GetActiveProfile()._highestTown)
		{
			canUpgrade = su._levelIndex <= PlayerDataManager.GetInstance().GetActiveProfile()._highestLevelIndex;
		}
		else if(su._townID < PlayerDataManager.GetInstance().GetActiveProfile()._highestTown)
		{
			canUpgrade = true;
		}
		
		// Even when progress unlocks it, a casket can be bought only if StationManager confirms
		// the previous casket exists.
		if(canUpgrade)
		{
			return StationManager.GetInstance().PrevCasketExists(this);
		}
		
		return false;
	}
	
	public StationUpgradeData GetStationUpgradeData()
	{
		// Normal stations look up the next level; a level 1 station looks up row 2.
		int upgradeLevel = _dataSaved._upgradeLevel+1;
		if(IsCasket())
		{
			upgradeLevel = _stationNumber+1;//+1 because casket level is either 1(not on) or 2(on)
		}
		else if(_type == StationType.CHEMICALZ && !IsUsable() && _stationNumber == 2)//chemicalz must be not usable, with station number 2
		{
			// These special cases use the second upgrade table, and only while the station is
			// still unbought and has the given station number.
			return UpgradeManager.GetInstance().GetStationUpgradeData2(_ID, upgradeLevel);
		}
		else if(IsStretcher() && !IsUsable() && _stationNumber == 3)
		{
			return UpgradeManager.GetInstance().GetStationUpgradeData2(_ID, upgradeLevel);
		}
			
		return UpgradeManager.GetInstance().GetStationUpgradeData(_ID, upgradeLevel);
	}
	
	public bool IsUpgradeAffordable()
	{
		// The level 4 check comes first, so no upgrade data is looked up at the cap.
		if(_dataSaved._upgradeLevel == 4)
		{
			return false;
		}
		StationUpgradeData suData = GetStationUpgradeData();
		// Affordability compares the untruncated cost, so it can differ by less than one unit from
		// the int amount UpgradeStation deducts.
		float cost = suData._cost*PlayerDataManager.GetInstance().GetActiveProfile().GetUpgradePriceModifier();
		return cost <= PlayerDataManager.GetInstance().GetActiveProfile()._money;
	}
	
	public bool IsFinalUpgrade()
	{
		// Caskets always count as final, and so does a freezer once bought; otherwise the level is
		// final when no upgrade data exists for the next one.
		if(_dataSaved._upgradeLevel == 4)
		{
			return true;
		}
		else if(IsCasket())
		{
			return true;
		}
		else if(IsFreezer() && _dataSaved._upgradeLevel >= 1)
		{
			return true;
		}
		
		StationUpgradeData su = UpgradeManager.GetInstance().GetStationUpgradeData(_ID, _dataSaved._upgradeLevel+1);
		if(su == null)
		{
			return true;
		}
		return false;
	}
	
	public Vector2 GetStationPoints(string wptName)
	{
		// Returns the screen position of the last descendant whose name matches, or (0,0) when
		// none matches.
		Vector2 screenLoc = new Vector2();
		if(_wpTransforms == null)
		{
			_wpTransforms = new Dictionary<string, Transform>();
		}
		
		// GetComponentsInChildren includes the root and, by default, skips inactive children.
		Transform[] trans = _gameObject.GetComponentsInChildren<Transform>();
		for(int i = 0; i < trans.Length; i++)
		{
			if(trans[i].name == wptName)
			{
				screenLoc =	ScreenUtils.WorldToScreen(trans[i].position);
				if(!_wpTransforms.ContainsKey(trans[i].name))
				{
					_wpTransforms.Add(trans[i].name, trans[i]);
				}
				else
				{
					_wpTransforms[trans[i].name] = trans[i];
				}
			}
		}
		return screenLoc;
	}


	public void Update ()
	{
		// Exactly one branch runs per frame: stretchers move, levers animate, and every other
		// station advances its timer.
		if(_type == StationType.STRETCHER)
		{
			UpdateStretcher();
		}
		else if(IsLever())
		{
			_animatedSprite.Update();
		}
		else if(_timer != null)
		{
			_timer.UpdateTimer(Time.deltaTime);
		}
	}
	
	public void UpdateStretcher()
	{
		// The movement component is advanced manually here, because CreateMoveEntity switched it
		// to controlled update.
		_moveEntity.ControlledUpdate(Time.deltaTime);
		
		if(_state == StationState.ENTERING)
		{
			UpdateEntry();
		}
		else if(_state == StationState.IDLE && _zombie == null)
		{
			if(StationManager.GetInstance()._hook.IsAvailable())
			{
				SetState(StationState.EXITING);
			}
		}
	}

	private void UpdateEntry()
	{	
		// Arrival is detected by movement stopping; the door check is switched off once the
		// stretcher stands still.
		if(!_moveEntity.IsMoving())
		{
			SetState(StationState.IDLE);
			_moveEntity._checkDoor = false;
		}
		
		// A carried zombie is pinned to the stretcher each frame while it moves, unless the player
		// is holding it.
		if(_zombie != null)
		{
			if(!_moveEntity.IsMoving())
			{
				// On arrival the zombie is placed on the stretcher; if it was still entering, it
				// is handed to the anvil, and _awaitingAnvil records whether the anvil refused.
				PositionZombieOnStation();
				if(_zombie._state == ZombieStateType.ENTERING)
				{
					bool foundAnvil = ZombieManager.GetInstance()._anvil.SetTargetZombie(_zombie);
					_zombie._awaitingAnvil = !foundAnvil;
					
					AppManager.GetInstance().StopSFX("corpsentrance");
				}
			}
			else if(_zombie._state != ZombieStateType.HELD)
			{
				Vector3 pos = GetZombiePos();
				_zombie._moveEntity.SetExactPosition(pos);
			}
		}
	}
	
	public void SetState(StationState newState)
	{
		_state = newState;
		// HIDDEN only deactivates the GameObject; the stretcher point links are left alone.
		if(_state == StationState.HIDDEN)
		{
			SetVisible(false);
		}
		else if(_state == StationState.ENTERING)
		{	
			// The stretcher enters from the level's exit position, offset 50 screen units to the
			// right, and walks toward its stretcher point's waypoint.
			Vector2 v = LevelWaypointData.GetInstance().GetExitPos();
			_moveEntity.SetPosition(v.x+50, v.y);
			SetVisible(true);
			_moveEntity.SetPath(_stretcherPoint._waypoint._id);
			_moveEntity._withLayerAdjust = true;
			_moveEntity._checkDoor = true;
			AppManager.GetInstance().PlaySFX("corpsentrance", true);
		}
		else if(_state == StationState.EXITING)
		{		
			// When the hook accepts, its callbacks are pointed at this station; when it refuses,
			// the state goes back to IDLE so UpdateStretcher asks again next frame.
			if(StationManager.GetInstance()._hook.SetTarget(_moveEntity))
			{
				StationManager.GetInstance()._hook._targetTakenEvent = new Hook.TakenEvent(StretcherLiftStart);
				StationManager.GetInstance()._hook._targetHiddenEvent = new Hook.HiddenEvent(StretcherHidden);
			}
			else
			{
				_state = StationState.IDLE;
			}
		}
	}
	
	public void StretcherLiftStart()
	{
		// Once lifted, layer adjustment and the door check stop and the stretcher is drawn one
		// unit closer to the camera.
		_moveEntity._withLayerAdjust = false;
		_moveEntity._checkDoor = false;
		Vector3 vLoc = _gameObject.transform.position;
		vLoc.z -= 1;
		_gameObject.transform.position = vLoc;
	
		// The stretcher point is freed before StationManager retargets the stretchers, so another
		// stretcher can be sent to it.
		RemoveFromStretcherPoint();
		StationManager.GetInstance().StretchersRetargetting();
	}
	
	public void StretcherHidden()
	{
		SetState(StationState.HIDDEN);
	}
	
	public void RemoveFromStretcherPoint()
	{
		// Needs a current stretcher point; the point's back-reference is cleared before this side
		// is dropped.
		_stretcherPoint._stretcher = null;
		_stretcherPoint = null;
	}
	
	public void SetStrecherPoint(StretcherPoint stretcherPt, bool atStart = true)
	{
		stretcherPt._stretcher = this;
		_stretcherPoint = stretcherPt;
		// With atStart true the full entry runs (placement at the exit, showing, sound); with
		// false only the state and path change, so the stretcher walks from where it is.
		if(atStart)
		{
			SetState(StationState.ENTERING);
		}
		else
		{
			_state = StationState.ENTERING;
			_moveEntity.SetPath(_stretcherPoint._waypoint._id);
		}
	}
	
	//screenwise
	public void SetPosition(float screenX, float screenY)
	{
		// Stations with a movement component let it handle placement; otherwise the screen point
		// is turned into a local position that keeps the current z, and the sprite1 hit box is
		// re-centred and enlarged by 0.3 before layering is adjusted.
		if(_moveEntity != null)
		{
			_moveEntity.SetPosition(screenX, screenY);
		}
		else
		{
			Vector3 vLoc = ScreenUtils.ScreenToWorld(screenX, screenY);
			vLoc.z = _gameObject.transform.localPosition.z;
			_gameObject.transform.localPosition = vLoc;
			
			Vector2 v = ScreenUtils.WorldToScreen(_sprites["sprite1"].gameObject.transform.position);
			_sprites["sprite1"].SetHitBoxCenter(v.x, v.y);
			
			_sprites["sprite1"].SetHitIncrease(0.3f);
			
			ScreenUtils.AdjustLayering(_gameObject);
		}
	}
	
	public void SetWaypoint(int id)
	{
		_waypoint = id;
		// The waypoint id is resolved to screen coordinates through Map and then placed with the
		// two-argument SetPosition.
		Vector2 v = Map.GetInstance().GetPositionFromID(_waypoint);
		SetPosition(v.x, v.y);
	}
	
	public void SetPosition(float screenX, float screenY, float z)
	{
		Vector3 vLoc = ScreenUtils.ScreenToWorld(screenX, screenY);
		// Here the caller sets depth directly as negated z, and the hit box is centred on the
		// given screen point without enlargement or layer adjustment.
		vLoc.z = -1.0f*z;
		_gameObject.transform.localPosition = vLoc;
		
		_sprites["sprite1"].SetHitBoxCenter(screenX, screenY);
	}
	
	public void SetScale(float scale)
	{
		// Scales only x and y; z stays 1.
		_gameObject.transform.localScale = new Vector3(scale, scale, 1);
	}

	public bool HasZombie()
	{
		return !(_zombie == null);
	}
	
	public bool SetZombieOnStation(Zombie zombie)
	{
		// Refusals come in order: a messy station, an occupied station, then a casket whose
		// launcher will not take zombies.
		if(_messy)
		{
			return false;
		}
		
		if(HasZombie())
		{
			Debug.Log("Station: "+Language.Get(_dataGM._nameID)+" still has zombie: " + Language.Get(zombie._data._nameID));
			return false;
		}
		if(IsCasket() && !IfLauncherAllowZombies())
		{
			return false;
		}
		_zombie = zombie;
		PositionZombieOnStation();
		
		// The extra-patience upgrade adds one to the zombie's patience each time it is placed on
		// the station.
		if(_upgrade_AddPatience > 0)
		{
			_zombie._patienceHalo.IncrementPatience(1);
		}
		
		return true;
	}
	
	public void RemoveZombie()
	{
		// A freezer releases its freeze, and the upgrade decay adjustment is reset to 0; zombies
		// under the chamomile power-up are frozen again.
		if(_zombie != null)
		{
			if(IsFreezer())
			{
				_zombie._patienceHalo.UnFreezeHalo();
			}
			
			_zombie._patienceHalo.SetDecayAdjustment(0);
			if(ZombieManager.GetInstance()._chamomileEffectActive && _zombie._affectedByPowerup)
			{
				_zombie._patienceHalo.FreezeHalo();
			}
			
			// A station left messy is reported to AssistantManager only when a zombie actually
			// leaves.
			if(_messy)
			{
				AssistantManager.GetInstance().StationNeedsCleaning(this);
			}
		}
		// Stretchers start leaving even when they held no zombie.
		_zombie = null;
		if(_type == StationType.STRETCHER)
		{
			SetState(StationState.EXITING);
		}
	}
	
	public Vector3 GetZombiePos()
	{
		// World position of the station plus the local "position" offset captured in the
		// constructor.
		Vector3 pos = _gameObject.transform.position + _zombiePosition;
		
		return pos;
	}
	
	public void PositionZombieOnStation()
	{
		Vector3 pos = GetZombiePos();
		if(_zombie == null)
		{
			Debug.LogError("PositionZombieOnStation " + _type + " - zombie is null");
			return;
		}
		
		// Both the world position and the cached screen position are set, so movement and hit
		// tests agree.
		_zombie._moveEntity.SetExactPosition(pos);
		_zombie._moveEntity._position = ScreenUtils.WorldToScreen(pos);
		
		_zombie.UpdateHitbox();
		
		// The slower patience decay from upgrades is not applied to zombies affected by a
		// power-up.
		if(_upgrade_PatienceRate != 0 && !_zombie._affectedByPowerup)
		{
			_zombie._patienceHalo.SetDecayAdjustment(_upgrade_PatienceRate);
		}
	}
	
	public void SnapZombieOnStation(Zombie zombie)
	{
		// Like PositionZombieOnStation but for any zombie, without assigning it or changing its
		// patience.
		Vector3 pos = GetZombiePos();
		
		zombie._moveEntity.SetExactPosition(pos);
		zombie._moveEntity._position = ScreenUtils.WorldToScreen(pos);
		
		zombie.UpdateHitbox();
	}
	
	public void ProcessCompleted()
	{
		// Runs as the timer's end callback; an empty station ignores it.
		if(_zombie == null)
		{
			return;
		}
		
		AppManager.GetInstance().StopSFX(_dataGM._sfx);
		
		_zombie.StopTask();
		
		StopParticle();
		
		// An assistant id of 0 means no assistant, so only a real id is reported back.
		if(_assistantID != 0)
		{
			AssistantManager.GetInstance().FinishedProcessing(_assistantID);
		}
		_assistantID = 0;
	}
	
	public void StopProcessing()
	{
		StopParticle();
		
		// Stops the task visuals and the timer if it is running; the zombie's task state is left
		// untouched.
		if(_timer != null && _timer.IsPlaying())
		{
			_timer.StopTimer();
		}
	}
	
	public void CleaningFinished()
	{
		// SetMessyStation(false) restores colour and notifies the side quests.
		if(_messy)
		{
			SetMessyStation(false);
		}
		
		if(_assistantID != 0)
		{
			AssistantManager.GetInstance().FinishedProcessing(_assistantID);
		}
		
		_assistantID = 0;
		
		AppManager.GetInstance().StopSFX("cleaning");
		// Uses the cleaning particles without a null check; cleaning runs only where the station
		// is messy, so they are expected to exist.
		_cleaningParticles.Stop();
	}

	public bool HitTest(float x, float y)
	{
		// An inactive station never registers a hit, even though its sprites keep their hit boxes.
		if(!_gameObject.activeSelf)
		{
			return false;
		}
		
		bool hit = _sprites["sprite1"].HitTest(x, y);
		
		return hit;
	}
	
	public bool HitTestTimer(float x, float y)
	{
		if(!_gameObject.activeSelf)
		{
			return false;
		}
		
		if(_timer == null)
		{
			return false;
		}
		
		// Tapping the running timer ends its speed boost; during the speed-boost tutorial it also
		// advances the tutorial and clears the flag.
		if(_timer.HitTest(x, y))
		{
			_timer.StopSpeedBoost();
			
			if(StationManager.GetInstance()._checkSpeedBoost)
			{
				TutorialManager.GetInstance().IncrementNode();
				TutorialManager.GetInstance().SetTarget(null);
				StationManager.GetInstance()._checkSpeedBoost = false;
			}
			return true;
		}
		return false;
	}
	
	public bool IsActive()
	{
		return _gameObject.active;
	}
	
	public bool IsActivityStation()
	{
		// Every type except the stretcher counts as an activity station.
		return !(_type == StationType.STRETCHER);
	}
	
	public bool IsEmpty()
	{
		return _zombie == null;
	}
	
	public string GetName()
	{
		return Language.Get(_dataGM._nameID);
	}
	
	public Vector3 GetTopSpritePosition()
	{
		if(!_sprites.ContainsKey("sprite1"))
		{
			return new Vector3(0,0,-10);
		}
		return _sprites["sprite1"].GetGameObject().transform.position;
	}
	
	public bool HasZombieForProcessing()
	{
		// A zombie counts as ready only if it is idle and its current queue names this station's
		// id.
		if(_zombie == null)
		{
			return false;
		}
		
		if(_zombie.GetStationOfCurrentQueue() != _ID)
		{
			return false;
		}
		
		if(!_zombie.IsIdle())
		{
			return false;
		}
		return true;
	}
	
	public bool HasZombieForAsstProcessing()
	{
		// Assistants take only tasks whose next activity is not a microgame.
		return HasZombieForProcessing() && !_zombie.IsNextActivityMicrogame();
	}
	
	public bool IsReadyForCleaning()
	{
		// Cleaning needs a timer, an empty station and the messy flag.
		if(_timer == null)
		{
			return false;
		}
		
		if(_zombie != null)
		{
			return false;
		}
		
		if(!_messy)
		{
			return false;
		}
		
		return true;
	}
	
	public List<int> GetWaypoints()
	{
		// The order follows the dictionary's enumeration of _waypoints.
		List<int> wp = new List<int>();
		
		foreach(string type in _waypoints.Keys)
		{
			wp.Add(_waypoints[type]);
		}
		return wp;
	}

	public bool IsUsable()
	{
		// A station is usable once at least one upgrade level is bought.
		return _dataSaved._upgradeLevel > 0;
	}
	
	
	public bool IsAvailableForUse()
	{
		// Free means not messy, not destroyed, empty and active.
		return !_messy && !_destroyed && _zombie == null && _gameObject.active;
	}
	
	public bool AssistantAllowed()
	{
		// Assistants are excluded from caskets, stretchers, levers, graves and freezers.
		return _type != StationType.CASKET && _type != StationType.STRETCHER 
				&& _type != StationType.LEVER && _type != StationType.GRAVE && _type != StationType.FREEZER;
	}
	
	public bool IsFreezer()
	{
		return _type == StationType.FREEZER;
	}
	
	public bool IsStretcher()
	{
		return _type == StationType.STRETCHER;
	}
	
	public bool IsCasket()
	{
		return _type == StationType.CASKET;
	}
	
	public bool IsLever()
	{
		return _type == StationType.LEVER;
	}
	
	public bool IsRegularActivityType()
	{
		// Regular activity excludes levers, caskets, freezers and stretchers; graves still count.
		return _type != StationType.LEVER && _type != StationType.CASKET && _type != StationType.FREEZER && _type != StationType.STRETCHER;
	}
	
	public bool IsTallStation()
	{
		// This is true for freezer and cleansing stations at any upgrade level.
		return _type == StationType.FREEZER || _type == StationType.CLEANSING || (_type == StationType.CLEANSING && _dataSaved._upgradeLevel > 2);
	}
	
	public bool IfLauncherAllowZombies()
	{
		// Needs _launcher from CreateLauncher; a non-casket or occupied station returns false
		// without asking the launcher.
		if(IsCasket() && _zombie == null)
		{
			return _launcher.AllowZombies();
		}
		return false;
	}
	
	public void SetColor(Color c)
	{
		// The tint also reaches sprite2 when present and each sprite part of the launcher
		// animation.
		_sprites["sprite1"].SetColor(c);
		if(_sprites.ContainsKey("sprite2"))
		{
			_sprites["sprite2"].SetColor(c);
		}
		
		if(_launcher != null)
		{
			foreach(GMSprite s in _launcher._spriterAnimation._spriteParts)
			{
				s.SetColor(c);
			}
		}
	}
	
	public bool StartTaskProcessing()
	{
		if(_timer == null)
		{
			return false;
		}
		
		if(_zombie == null)
		{
			return false;
		}
		
		// This is done so the zombie won't immediately finish the station after returning from a microgame while continuing on the same station.
		if (!_zombie.IsNextActivityMicrogame()) {
			if (!_timer.IsPlaying()) {			
				// Task time is the data time minus the upgrade reduction; for example 10 seconds
				// with a 2 second reduction gives an 8 second timer, and the cheat flags replace
				// it with the instant time.
				float time = _dataGM._time-_upgrade_TaskRate;
				if(GlobalVariables.ALLOW_CHEATS && GlobalVariables.INSTANT_TASK)
				{
					time = GlobalVariables.INSTANT_TASKTIME;
				}
				
				// A non-zero activity variable starts the timer in speed-boost mode and may open
				// the speed-boost tutorial.
				if(_zombie.GetCurrentActivity()._activityVariable == 0)
				{
					_timer.StartWithTime(time);
				}
				else
				{// time boost
					_timer.StartWithSpeedBoost(time);
					CheckSpeedBoostTutorial();
				}
				
				PlayStationSFX();
				// The end callback is reassigned on every start, because cleaning and burying use
				// the same timer with other callbacks.
				_timer._timeFinishedEvent = new GMTimer.TimeEndEvent(ProcessCompleted);
				PlayParticle();
			}
		}
		// The zombie's task starts even when the timer was already running or the next activity is
		// a microgame.
		_zombie.StartTask();
		return true;
	}
	
	public void CheckSpeedBoostTutorial()
	{
		if(StationManager.GetInstance()._checkSpeedBoost)
		{
			// When the speed-boost tutorial actually opens, it points at the timer and the timer
			// is held paused until ResumeTimer.
			TutorialManager.GetInstance().TriggerTutorial(TutorialTriggerDisplay.SPEED_BONUS, -1);
			if(TutorialManager.GetInstance()._currentTutorial != null)
			{
				TutorialManager.GetInstance().SetTargetWithOffset(_timer.gameObject, new Vector2(-0.15f,0.2f), new Vector2(-0.05f, 0.1f));
				_timer.SetTutorialPause(true);
			}
		}
	}
	
	public void ResumeTimer()
	{
		// Unpauses only a running timer; the method needs a timer to exist.
		if(_timer.IsPlaying())
		{
			_timer.SetTutorialPause(false);
		}
	}
	
	public bool StartAssistantProcessing(Assistant asst)
	{
		// Assistants are refused when the station lacks a timer or zombie, the next activity is a
		// microgame, the zombie's queue station is not the assistant's station, or a job is
		// already running.
		if(_timer == null)
		{
			return false;
		}
		
		if(_zombie == null)
		{
			return false;
		}
		
		if(_zombie.IsNextActivityMicrogame())
		{
			return false;
		}
		
		if(_zombie.GetStationOfCurrentQueue() != asst._stationID)
		{
			return false;
		}
		
		if(_timer.IsPlaying())
		{
			return false;
		}
		_assistantID = 0;
		
		// Uses the same time formula as StartTaskProcessing but never the speed-boost start.
		float time = _dataGM._time-_upgrade_TaskRate;
		if(GlobalVariables.ALLOW_CHEATS && GlobalVariables.INSTANT_TASK)
		{
			time = GlobalVariables.INSTANT_TASKTIME;
		}
		_timer.StartWithTime(time);
		_timer._timeFinishedEvent = new GMTimer.TimeEndEvent(ProcessCompleted);
		
		_zombie.StartTask();
		
		PlayStationSFX();
		PlayParticle();
		
		return true;
	}
	
	public bool StartMessProcessing()
	{
		if(!IsReadyForCleaning())
		{
			return false;
		}
		
		// Cleaning time is the global constant "cleaning_time", independent of the station's own
		// task time and upgrades.
		float time = GMDataManager.GetInstance().GetGameConstant("cleaning_time");
		if(GlobalVariables.ALLOW_CHEATS && GlobalVariables.INSTANT_TASK)
		{
			time = GlobalVariables.INSTANT_TASKTIME;
		}
		
		_timer.StartWithTime(time);
		_timer._timeFinishedEvent = new GMTimer.TimeEndEvent(CleaningFinished);
		
		// Depends on _cleaningParticles, which CreateParticles builds only for some station types.
		_cleaningParticles.Play();
		
		AppManager.GetInstance().PlaySFX("cleaning", true);
		
		if(TutorialManager.GetInstance()._hasTutorial)
		{
			TutorialManager.GetInstance().UpdateCleaningTutorial();
		}
		
		return true;
	}
	
	public bool StartStationRepair()
	{
		// Starts nothing; it only reports whether the station is destroyed.
		return _destroyed;
	}
	
	public bool StartAssistantCleaning(int assistant)
	{
		// The assistant id is stored only after cleaning really starts, so CleaningFinished
		// reports back to the right assistant.
		if(StartMessProcessing())
		{
			_assistantID = assistant;
			return true;
		}
		return false;
	}
	
	public void SetVisible(bool val)
	{
		_gameObject.SetActive(val);
	}

	public void CheckIfWillMess()
	{
		if(_zombie == null)
		{
			return;
		}
		
		// Caskets and graves never become messy.
		if(_type != StationType.CASKET && _type != StationType.GRAVE)
		{
			float chance = _zombie._data._messChance;
			// Random.value is compared with the zombie's mess chance; for example a chance of 0.25
			// makes the station messy about one time in four, never in tutorials.
			float r = UnityEngine.Random.value;
			if(r <= chance && !_zombie._tutorial && !LevelManager.GetInstance().IsTutorialLevel())
			{
				SetMessyStation(true);
				_zombie._prevWasMessy = true;
			}
		}
	}
	
	public void SetMessyStation(bool val)
	{
		// Setting the current value again does nothing, so the side quest is told about a cleaning
		// only on a real change.
		if(_messy == val)
		{
			return;
		}
		
		_messy = val;
		
		if(_messy)
		{
			if(_messParticles != null)
			{
				_messParticles.Play();
			}
			SetColor(new Color(0.2f, 0.2f,0.2f,1));
		}
		else
		{
			if(_messParticles != null)
			{
				_messParticles.Stop();
			}
			SetColor(new Color(1,1,1,1));
			SideQuestManager.GetInstance().StationCleaned(this);
		}
	}
	
	public bool IsCleaning()
	{
		// Relies on _timer existing; it treats a running timer on a messy station as cleaning in
		// progress.
		return _messy && _timer.IsPlaying();
	}
	
	public bool IsMessyOrDestroyed()
	{
		return _messy || _destroyed;
	}
	
	public void SetDestroyed(float repairCounter)
	{
		// Only the first call has effect; repairCounter sets how many UpdateRepair steps fill the
		// bar.
		if(_destroyed)
		{
			return;
		}
		
		_destroyedParticles = new GMParticles("station_destroyed");
		_destroyedParticles._gameObject.transform.parent = _gameObject.transform;
		Vector3 pos = _sprites["sprite1"].transform.localPosition;
		pos.z -= 0.3f;
		_destroyedParticles._gameObject.transform.localPosition = pos;
		_destroyedParticles.Play();
		
		GameObject objRepair = (GameObject)UnityEngine.Object.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/GameElements/repairbar"));
		_repairBar = objRepair.AddComponent<RepairBar>();
		_repairBar.transform.parent = _gameObject.transform;
		
		_repairBar.SetMaxCount(repairCounter);
		
		// The repair bar sits a little above sprite1 and one unit closer to the camera.
		Vector3 loc = _sprites["sprite1"].transform.position;
		loc.z -= 1;
		loc.y += 0.17f;
		_repairBar.transform.position = loc;
		
		SetColor(new Color(0.2f,0.2f,0.2f,1)); 
		
		_destroyed = true;	
	}
	
	public bool UpdateRepair()
	{
		// With no repair bar the station is simply marked repaired and reported done.
		if(_repairBar == null)
		{
			_destroyed = false;
			return true;
		}
		
		// Each call advances the bar one step; true is returned only on the call that fills it.
		_repairBar.IncrementRatio();
		
		if(_repairBar.Ratio >= 1.0f)
		{
			SetColor(Color.white);
			_repairBar.SetVisible(false);
			_destroyedParticles.Stop();
			
			_destroyed = false;
			
			SideQuestManager.GetInstance().StationRepaired(this);
			return true;
		}
		return false;
	}
	
	public void SetGraveState(GraveState state)
	{
		// WITHSOIL, and any state other than CLOSED or OPEN, uses the soil sprite; closing also
		// hides the zombie inside.
		if(_graveState == state)
		{
			return;
		}
		
		_graveState = state;
		
		string spriteName = "grave_withsoil";
		if(_graveState == GraveState.CLOSED)
		{
			spriteName = "grave_closed";
			if(_zombie != null)
			{
				_zombie.SetVisible(false);
			}
		}
		else if(_graveState == GraveState.OPEN)
		{
			spriteName = "grave_opened";
		}
		
		SetGraveTexture(spriteName);
	}
	
	public void SetGraveTexture(string name)
	{
		// The sprite is looked up by name inside sprite1's current collection.
		int id = _sprites["sprite1"].GetSpriteIdByName(name);
		
		_sprites["sprite1"].SwitchCollectionAndSprite( _sprites["sprite1"].Collection,id);
	}
	
	public void PositionZombieOnGrave()
	{
		Vector3 pos = GetZombiePos();
		_zombie._moveEntity.SetExactPosition(pos);
		_zombie._moveEntity._position = ScreenUtils.WorldToScreen(pos);
		
		_zombie.UpdateHitbox();
		
		// Unlike PositionZombieOnStation, this also resets the zombie's flip and plays the looping
		// "casket1" animation, and it needs _zombie to be set.
		_zombie.UndoFlip();
		_zombie.PlayAnimation("casket1",null,true);
	}
	
	public bool HasZombieOnGrave()
	{
		if(_zombie == null)
		{
			Debug.Log("HasZombieForProcessing - Zombie NULL");
			return false;
		}
		
		// Only zombies that are idle or processing in game and still have patience count.
		if(_zombie._state != ZombieStateType.INGAME_IDLE && _zombie._state != ZombieStateType.INGAME_PROCESSING)
		{
			Debug.Log("HasZombieForProcessing - Zombie not idle");
			return false;
		}
		
		if(_zombie._patienceHalo._patience <= 0)
		{
			return false;
		}
		return true;
	}
	
	public bool StartBurying()
	{
		if(_timer == null)
		{
			return false;
		}
		
		if(_zombie == null)
		{
			return false;
		}
		
		// A filled grave refuses a zombie with 2 or less patience and accepts any other, but
		// returns true there without starting a timer.
		if(_zombie._patienceHalo._patience <= 2 && _graveState == GraveState.WITHSOIL)
		{
			return false;
		}
		
		if(_graveState == GraveState.WITHSOIL)
		{
			return true;
		}
		
		if(_zombie.GetCurrentActivity()._activityVariable == 0)
		{
			// Bury time comes from the graveyard constants, and speed-boost mode follows the same
			// activity variable rule as tasks.
			_timer.StartWithTime(GMDataManager.GetInstance().GetGraveyardConstant("whack_burytime"));
		}
		else
		{// time boost
			_timer.StartWithSpeedBoost(GMDataManager.GetInstance().GetGraveyardConstant("whack_burytime"));
			CheckSpeedBoostTutorial();
		}
		
		PlayStationSFX();
		_timer._timeFinishedEvent = new GMTimer.TimeEndEvent(BurryingCompleted);
		PlayParticle();
			
		_zombie.StartBurying();
		
		// The timer is passed to the whack helper so it can follow this burial.
		MicrogameManager.GetInstance().GetWhackHelper().CheckAndGenerateHelper(this, _timer);
		
		return true;
	}
	
	public void BurryingCompleted()
	{
		// Effects stop before the null check, so they end even if the zombie has already left.
		StopParticle();
		AppManager.GetInstance().StopSFX(_dataGM._sfx);
		
		if(_zombie == null)
		{
			return;
		}
		
		SetGraveState(GraveState.WITHSOIL);
		
		_zombie.StopBurying();
		
		Singleton.GetInstance()._mainCharacter.EndProcessingTask();

		// The bury score is added to the level and shown through the cash text.
		int gain = GMDataManager.GetInstance().GetGraveyardConstant("whack_buryscore");
		LevelManager.GetInstance().AddScore(gain, true);
		
		_cashText.SetCashValue(gain,0);
		
		MicrogameManager.GetInstance().GetWhackHelper().CloseHelper();
		
		AchievementManager.GetInstance().Trigger(AchievementTriggerType.ZOM_BURRIED);
	}
	
	public void CreateGraveyardParticles()
	{
		_graveParticles = new Dictionary<string, GMParticles>();
		
		// Both effects are placed at sprite1 shifted back 0.3 in z, and stopped until
		// PlayGraveyardParticles asks for them.
		GMParticles grchand = new GMParticles("rise_rocks");
		grchand._gameObject.transform.parent = _gameObject.transform;
		Vector3 pos = _sprites["sprite1"].transform.localPosition;
		
		pos.z -= 0.3f;
		grchand._gameObject.transform.localPosition = pos;
		grchand.Stop();
		
		_graveParticles.Add("handrise", grchand);
		
		GMParticles grc = new GMParticles("grave_rocks");
		grc._gameObject.transform.parent = _gameObject.transform;
		grc._gameObject.transform.localPosition = pos;
		grc.Stop();
		
		_graveParticles.Add("bodyrise", grc);
	}
	
	public void PlayGraveyardParticles(string animation)
	{
		// Unknown names, or a station without grave particles, are ignored.
		if(_graveParticles == null)
		{
			return;
		}
		
		if(_graveParticles.ContainsKey(animation))
		{
			_graveParticles[animation].Play();
		}
	}
	
	//launcher
	public void CreateCasketCover()
	{
		// Only the first call builds the cover.
		if(_casketCover == null) 
		{
			_casketCover = new CasketCover(this);
		}
	}
	
	//lever
	public void SetPull()
	{
		// Each lever method does nothing for non-lever stations; only "active" loops.
		if(IsLever())
		{
			if(_animatedSprite != null)
			{
				_animatedSprite.Play("pull", false);
			}
		}
	}
	
	public void SetPush()
	{
		if(IsLever())
		{
			if(_animatedSprite != null)
			{
				_animatedSprite.Play("push", false);
			}
		}
	}
	
	public void ResetLever()
	{
		if(IsLever())
		{
			if(_animatedSprite != null)
			{
				_animatedSprite.Play("rest", false);
			}
		}
	}
	
	public void SetActiveLever()
	{
		if(IsLever())
		{
			if(_animatedSprite != null)
			{
				_animatedSprite.Play("active", true);
			}
		}
	}
	
	public void PlayParticle()
	{
		// PlayParticle, StopParticle and SetParticlePause all do nothing when task particles were
		// skipped.
		if(_particles == null)
		{
			return;
		}
		
		_particles.Play();
	}
	
	public void StopParticle()
	{
		if(_particles == null)
		{
			return;
		}
		
		_particles.Stop();
	}
	
	public void SetParticlePause(bool paused)
	{
		if(_particles == null)
		{
			return;
		}
		
		_particles.SetPause(paused);
	}
	
	private void PlayStationSFX()
	{
		// The second argument is false for the toothbrush type and true for every other type.
		AppManager.GetInstance().PlaySFX(_dataGM._sfx, (_type != StationType.TOOTHBRUSH));
	}

	public void Destroy()
	{
		// Particle references are dropped and the casket cover is destroyed before the root
		// GameObject; destroying the root also removes everything parented under it.
		_destroyedParticles = null;
		_particles = null;
		
		if(_graveParticles != null)
		{
			_graveParticles.Clear();
		}
		
		if(_casketCover != null)
		{
			_casketCover.Destroy();
		}
		_casketCover = null;
		
		_sprites.Clear();
		
		UnityEngine.Object.Destroy(_gameObject);
	}
}
