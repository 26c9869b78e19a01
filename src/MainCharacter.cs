/*
 * Runs the player character for a level: LoadCharacter picks the character from the level type,
 * builds its movement, animation, task queue, timers and health bar, and Update then drives one of
 * three state objects (IDLE, WALKING, ACTION) every frame. Taps add station indices to the
 * TaskQueue. GoToTask paths to the head of the queue, and the walk state's arrival callback starts
 * processing, cleaning, the lever, repair or grave burying. Attacks on zombies and zombified
 * assistants use a short ScheduledEvent, so the hit lands partway through the swing. Speed and
 * attack bonuses, paid upgrades, bites and infection all change the same speed, attack and health
 * values. LoadCharacter must run before the other methods, and SetupTimer must run before any
 * infection starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// What the character is currently walking for. Both arrival callbacks return early on WALK_ATTACK,
/// and StopBonnieMovement uses the value to decide whether to halt.
/// </summary>
public enum MainChar_MoveType
{
	NONE,
	ENTERING,
	WALK_TO_STATION,
	WALK_ATTACK,
	WALK_ATTACK_ASST
}

/// <summary>
/// Set to PROCESSING whenever a work, lever or burying action starts; LoadCharacter resets it to
/// NONE.
/// </summary>
public enum MainChar_ActionType
{
	NONE,
	PROCESSING
}

/// <summary>
/// Player character built on Character. Per-frame behaviour comes from the BonnieState objects in
/// _updateStates, while arrival, animation-complete and timer callbacks come back into this class.
/// </summary>
public class MainCharacter : Character {
	// Data from database
	public MainCharacterData _data;
	public MainCharacterSavedData _savedData;

	public int _targetQueue;

	/// <summary>
	/// Key into _updateStates. It is normally changed through SetState, which starts the new state
	/// object; ArrivedOnGrave assigns it directly in one case.
	/// </summary>
	public MainCharState _state;
	
	public TaskQueue _taskQueue;	// Player task queue to mange zombie processing

	public MainChar_MoveType _moveType;
	public MainChar_ActionType _actionType;
	/// <summary>
	/// Station being walked to or worked on. Arrival clears it unless the station is destroyed, so
	/// the repair loop and StopRepairing can still reach it.
	/// </summary>
	public Station _targetStation;

	/// <summary>
	/// True when LoadCharacter picked character ID 1, which happens only in interior levels; many
	/// animation and upgrade paths depend on it.
	/// </summary>
	public bool _IsBonnie;

	public Zombie _targetZombie;
	public Assistant _targetAssistant;
	/// <summary>
	/// Score added per whack on a grave; LoadCharacter reads it only for non-interior levels.
	/// </summary>
	public int _whackScore;

	/// <summary>
	/// Times the moment a hit lands during an attack animation (TargetZombieWhacked or
	/// TargetAssistantWhacked).
	/// </summary>
	public ScheduledEvent _scheduledEvent;
	/// <summary>
	/// Holds the reset callback of the current timed bonus; starting a new timed bonus fires the
	/// pending reset first.
	/// </summary>
	public ScheduledEvent _scheduledBonusEvent;
	
	public Target _targetCircle;

	// Queue for switching zombie tasks
	public List<int> _queueList = new List<int>();

	/// <summary>
	/// One state object per MainCharState, filled by SetupBonnieStates; SetState and Update index
	/// it directly.
	/// </summary>
	public Dictionary<MainCharState, BonnieState> _updateStates = new Dictionary<MainCharState, BonnieState>();

	/// <summary>
	/// Last waypoint of the current path, or -1 before any path; GetFocusedWaypoint returns it
	/// while walking.
	/// </summary>
	public int _targetWaypoint = -1;

	public UpgradeArrow _upgradeIndicator;
	public int _currentLevel;
	public bool _readyForUpgrade = false;
	/// <summary>
	/// Cost and town requirement for the next level, fetched by PrepareForUpgrade for
	/// _currentLevel.
	/// </summary>
	public BonnieClothesUpgrade _upgradeData;

	public bool _queueTutorial = false;
	public bool _infectionTutorial = false;

	/// <summary>
	/// Prefix for attack clip names; a direction suffix is appended later. With attack strength 2
	/// it becomes "attack02_", giving e.g. "attack02_side".
	/// </summary>
	string _attackString = "attack_01";
	/// <summary>
	/// Damage passed to BonnieWhackedZombie; starts from saved data and is raised by attack
	/// bonuses.
	/// </summary>
	int _attackStrength = 1;
	/// <summary>
	/// Last aim frame played (1 to 8); it starts at 0, so the first aim call always plays.
	/// </summary>
	int _lastAim;

	/// <summary>
	/// Index of the grave being buried, or -1; AddWhackTask refuses that grave, and
	/// EndProcessingTask clears it.
	/// </summary>
	int _currentTargetGrave = -1;

	public bool _allowClickToPoint = true;

	// Visual Effects
	WhackEffect _whackEffect;

	// Health
	CharacterHealthBar _healthBar;

	// Infection
	GMTimer _healthTimer;
	/// <summary>
	/// Selects whether UpdateTimer ticks the infection timer or the health bar.
	/// </summary>
	bool _infected;

	/// <summary>
	/// True only after the permanent attack overload of SetAttackIncrease has run.
	/// </summary>
	public bool AttackUp {
		get {
			return _attackUp;
		}
	}
	/// <summary>
	/// True only after the permanent speed overload of SetSpeedIncrease has run.
	/// </summary>
	public bool SpeedUp {
		get {
			return _speedUp;
		}
	}

	// Power Icon
	BonniePowerIcon _powerIcon;

	bool _attackUp;
	bool _speedUp;

	/// <summary>
	/// Created lazily by SetTextVisible(true), and only when cheats are allowed.
	/// </summary>
	GMText _debugText;

	/// <summary>
	/// Builds the character in an order that matters: saved data before the spriter name (which
	/// reads it), the move entity before positioning, and the state map before SetState, which
	/// indexes it.
	/// </summary>
	public void LoadCharacter()
	{
		int charID = 1;

		// Interior levels keep ID 1; every other level uses ID 2 and loads the whack score for
		// graves.
		if(!LevelManager.GetInstance()._levelData._interior)
		{
			charID = 2;	// Evvadex

			_whackScore = GMDataManager.GetInstance().GetGraveyardConstant("whack_hitscore");
		}

		_IsBonnie = (charID == 1);

		_data = GMDataManager.GetInstance().GetMainCharacterData(charID);

		Assertion.AssertNotNull (_data, "Main character data: " + charID);

		// Saved data
		_savedData = new MainCharacterSavedData();
		// The speed, health and attack strength read below all come from this object after it is
		// synced to the current level.
		_savedData.SyncWithCurrentLevel(_IsBonnie);

		_attackStrength = _savedData._attackStrength;
		// Example: a saved strength of 3 gives the prefix "attack03_".
		_attackString = "attack0" + _savedData._attackStrength + "_";

		// Set name and language
		_gameObject.name = Language.Get (_data._nameID);

		// GetSpriterName depends on _IsBonnie and _savedData, so both must be set first.
		_spriterAnimation = new SpriterAnimatedSprite (GetSpriterName ());
		_spriterAnimation.SetParent (_gameObject);
		
		CreateMoveEntity ();
		CreateShadow ();

		_taskQueue = new TaskQueue ();

		// The character starts at the level's exit point with the ENTERING move type set below.
		Vector2 startPos = LevelWaypointData.GetInstance().GetExitPos();
		_moveEntity.SetPosition (startPos.x, startPos.y);
		_moveEntity._speed = _savedData._speed;

		// Default idle clip; the animation setters below overwrite it for each character.
		_directionAnimations[Direction.STOP] = "idle_01";

		SetupBonnieStates ();
				
		_moveType = MainChar_MoveType.ENTERING;
		_actionType = MainChar_ActionType.NONE;

		if(!_IsBonnie)
		{
			SetAnimationsForEvvadex();

			// Evvadex's prefix ignores the attack strength and is always "attack_".
			_attackString = "attack_";
		}
		else
		{
			SetAnimationsForBonnieNormal();

			// Only Bonnie gets a power icon; ShowPowerIcon only logs a warning when there is none.
			CreatePowerIcon();
		}

		SetState (MainCharState.WALKING);

		// Parented to the character so the event objects move and are destroyed with it.
		GameObject evtObj = new GameObject ();
		evtObj.name = "scheduled_event";
		evtObj.transform.parent = _gameObject.transform;

		_scheduledEvent = evtObj.AddComponent<ScheduledEvent> ();

		GameObject evtObjBonus = new GameObject ();
		evtObjBonus.name = "scheduled_event_bonus";
		evtObjBonus.transform.parent = _gameObject.transform;

		// Use the same event type for both
		_scheduledBonusEvent = evtObj.AddComponent<ScheduledEvent> ();

		SetupTarget ();

		// The whack effect is parented to the character's parent, so it is not a child of the
		// character.
		CreateWhackEffect ();

		// SetupHealthBar also reads _savedData, so the sync above must already have happened.
		SetupHealthBar (_savedData._health);

		_queueTutorial = false;
		_infectionTutorial = false;

		// Hit box size used by HitTest for taps on the character.
		SetupHitBox(70, 110);
	}

	/// <summary>
	/// Bonnie's spriter depends on the saved upgrade flag; the other character uses the name from
	/// its data row.
	/// </summary>
	private string GetSpriterName() {
		if (_IsBonnie) {
			if(_savedData._useUpgradedSpriter) {
				return "bonnie_upgrade";
			} else {
				return "bonnie_normal";
			}
		} else {
			return _data._spriter;
		}
	}

	/// <summary>
	/// Maps each movement direction to this character's clip names, which differ in spelling from
	/// Bonnie's (e.g. "walk_front" against "walkfront").
	/// </summary>
	void SetAnimationsForEvvadex() {
		_directionAnimations[Direction.STOP] = "idle01";
		_directionAnimations[Direction.DOWN] = "walk_front";
		_directionAnimations[Direction.UP] = "walk_back";
		_directionAnimations[Direction.LEFT] = "walk_side";
		_directionAnimations[Direction.RIGHT] = "walk_side";
	}

	void SetAnimationsForBonnieNormal() {
		_directionAnimations[Direction.STOP] = "idle_01";
		_directionAnimations[Direction.DOWN] = "walkfront";
		_directionAnimations[Direction.UP] = "walkback";
		_directionAnimations[Direction.LEFT] = "walkside";
		_directionAnimations[Direction.RIGHT] = "walkside";
	}

	/// <summary>
	/// Same layout as the normal set, with the infected "i" suffix on every clip.
	/// </summary>
	void SetAnimationsForBonnieInfected() {
		_directionAnimations[Direction.STOP] = "idle_01i";
		_directionAnimations[Direction.DOWN] = "walkfronti";
		_directionAnimations[Direction.UP] = "walkbacki";
		_directionAnimations[Direction.LEFT] = "walksidei";
		_directionAnimations[Direction.RIGHT] = "walksidei";
	}

	/// <summary>
	/// Walk clips for the timed speed bonus; the idle clip stays the normal one.
	/// </summary>
	void SetAnimationsForBonnieSpeed() {
		_directionAnimations[Direction.STOP] = "idle_01";
		_directionAnimations[Direction.DOWN] = "walkfront_speed";
		_directionAnimations[Direction.UP] = "walkback_speed";
		_directionAnimations[Direction.LEFT] = "walkside_speed";
		_directionAnimations[Direction.RIGHT] = "walkside_speed";
	}

	void SetupBonnieStates() {
		// Cleared first because Dictionary.Add throws on a duplicate key if this runs again.
		_updateStates.Clear ();

		BonnieIdleState idleState = new BonnieIdleState ();
		idleState._mainChar = this;

		BonneWalkState walkState = new BonneWalkState ();
		walkState._mainChar = this;
		// The arrival callback is chosen once, from the scene at setup: graves in the whack scene,
		// stations otherwise.
		if(LevelManager.GetInstance()._currentScene == SceneType.WHACK_ZOMBIE)
		{
			walkState._arrivedEvent = new BonneWalkState.ArrivedEvent (ArrivedOnGrave);
		}
		else
		{
			walkState._arrivedEvent = new BonneWalkState.ArrivedEvent (ArrivedOnStation);
		}

		// When the walk state reaches its target it calls ApproachTarget, which turns the
		// character idle.
		walkState._approachTargetEvent = new BonneWalkState.ApproachedTargetEvent (ApproachTarget);
		
		BonnieActionState actState = new BonnieActionState ();
		actState._mainChar = this;

		_updateStates.Add (MainCharState.IDLE, idleState);
		_updateStates.Add (MainCharState.WALKING, walkState);
		_updateStates.Add (MainCharState.ACTION, actState);
	}

	/// <summary>
	/// Adds the target ring prefab as a child of the character; Set/Stop on it marks the attacked
	/// entity.
	/// </summary>
	public void SetupTarget()
	{
		GameObject prefab = (GameObject) Object.Instantiate (PrefabManager.GetInstance().GetPrefab ("GMPrefabs/GameElements/Target"));
		prefab.transform.parent = _gameObject.transform;
		prefab.transform.localScale = GlobalVariables.PLACEHOLDER_SCALE;
		
		_targetCircle = prefab.GetComponent<Target> ();
	}

	public void CreatePowerIcon() {
		// Guarded, so a second call leaves the existing icon in place.
		if (_powerIcon != null) {
			Debug.LogWarning ("Power icon already created");
			return;
		}

		GameObject powerObj = (GameObject) Object.Instantiate (PrefabManager.GetInstance ().GetPrefab ("GMPrefabs/GameElements/BonniePowerIcon"));
		powerObj.name = "bonnie_powerup_icon";
		
		
		powerObj.transform.parent = _gameObject.transform;
		
		_powerIcon = powerObj.AddComponent<BonniePowerIcon> ();
	}

	public void ShowPowerIcon(string texture, float time, Vector3 startPos) {
		if (_powerIcon != null) {
			_powerIcon.StartIcon (texture, time, startPos);
		} else {
			Debug.LogWarning ("No power icon created");
		}
	}

	/// <summary>
	/// Expects the icon made by CreatePowerIcon, which LoadCharacter creates only for Bonnie.
	/// </summary>
	public void HidePowerIcon() {
		_powerIcon.Hide ();
	}


	/// <summary>
	/// Places a small text label under the character, hidden by default, that shows the current
	/// state name.
	/// </summary>
	public void SetupDebugText(GameObject parent) {
		GameObject prefab = (GameObject) Object.Instantiate (PrefabManager.GetInstance().GetPrefab ("GMPrefabs/GMText"));
		prefab.transform.parent = parent.transform;
		prefab.transform.localPosition = new Vector3 (0, -0.03f, -10);
		prefab.transform.localScale = new Vector3 (0.6f, 0.6f, 0.6f);
		
		prefab.name = "debug_text";
		
		_debugText = prefab.GetComponent<GMText> ();
		_debugText.SetText ("debug_text");
		_debugText.color = Color.white;
		SetTextVisible (false);
	}

	public void SetText(string s)
	{
		if (_debugText == null) {
			return;
		}
		_debugText.SetText (s);
	}

	/// <summary>
	/// Does nothing unless cheats are allowed. Showing creates the label on first use; hiding a
	/// label that was never created is a no-op.
	/// </summary>
	public void SetTextVisible(bool visible)
	{
		if(!GlobalVariables.ALLOW_CHEATS) {
			return;
		}

		if (_debugText == null) {
			if(visible) {
				// SetupDebugText hides the label itself, and the call at the end then applies the
				// requested visibility.
				SetupDebugText (_gameObject);
			} else {
				return;
			}
		}
		_debugText.SetVisible (visible);
	}

	/// <summary>
	/// Prepares the next paid upgrade: level 3 or higher stops here. Otherwise it loads the data
	/// for the current level, checks the town requirement and shows an arrow.
	/// </summary>
	public void PrepareForUpgrade()
	{
		// Get level
		_currentLevel = PlayerDataManager.GetInstance ().GetActiveProfile ().GetBonnieLevel ();

		if (_currentLevel >= 3) {
			return;
		}

		// Get upgrade data
		_upgradeData = UpgradeManager.GetInstance ().GetBonnieUpgradeData (_currentLevel);

		if (!AllowUpgrade ()) {
			return;
		}

		// Create indicator
		GameObject prefab = (GameObject) Object.Instantiate (PrefabManager.GetInstance ().GetPrefab ("GMPrefabs/GameElements/UpgradeArrow"));
		prefab.name = "Bonnie_UpgradeArrow";

		_upgradeIndicator = prefab.GetComponent<UpgradeArrow> ();
		_upgradeIndicator.SetBasePosition (_gameObject);

		_upgradeIndicator.SetVisible (true);

		// Gates both Upgrade and IsUpgradeAffordable; it is set only after the indicator exists.
		_readyForUpgrade = true;
	}

	public void DestroyUpgradeAssets()
	{

		if(_upgradeIndicator != null)
		{
			_upgradeIndicator.SetVisible(false);
			Object.Destroy(_upgradeIndicator.gameObject);
			_upgradeIndicator = null;
		}



	}

	/// <summary>
	/// Level 3 or more returns true, missing data returns false, and otherwise the upgrade's town
	/// must be reached. Example: town 2 with highest town 3 gives true.
	/// </summary>
	public bool AllowUpgrade () {
		if (_currentLevel >= 3) {
			return true;
		}
		if (_upgradeData == null) {
			return false;
		}

		return (_upgradeData._townID <= PlayerDataManager.GetInstance().GetActiveProfile()._highestTown);
	}

	public bool HitTest(float x, float y) {
		if (_hitBox == null) {
			return false;
		}
		return _hitBox.HitTest (x, y);
	}

	/// <summary>
	/// Buys one level: checks money, charges it, updates the HUD and profile, resyncs saved stats
	/// and applies the new speed, health and attack to the live objects.
	/// </summary>
	public void Upgrade()
	{
		if (!_readyForUpgrade) {
			return;
		}

		// Check money
		int cost = _upgradeData._cost;
		int money = PlayerDataManager.GetInstance ().GetActiveProfile ()._money;
		// Not enough money leaves everything unchanged, including the ready flag.
		if (money < cost) {
			return;
		}
		// Deduct the money
		PlayerDataManager.GetInstance ().GetActiveProfile ()._money -= cost;
		UpgradeHud upgradeHud = (UpgradeHud)UIManager.GetInstance ().GetWindow (UI_Type.UPGRADE_HUD);
		upgradeHud.SetMoney (PlayerDataManager.GetInstance ().GetActiveProfile ()._money);

		// Get data
		_currentLevel ++;
		PlayerDataManager.GetInstance().GetActiveProfile().SetBonnieLevel(_currentLevel);
		AchievementManager.GetInstance().CustomTrigger(AchievementTriggerType.ALL_EQUIPMENTS_MAXED, _currentLevel);
		// Resync so the stats read below match the new level.
		_savedData.SyncWithCurrentLevel (_IsBonnie);
		_moveEntity._speed = _savedData._speed;
		// Both the move entity and the base Character speed are updated, since either may be read
		// later.
		_movementSpeed = _savedData._speed;

		_healthBar.SetHealth (_savedData._health, false);

		_attackStrength = _savedData._attackStrength;
		_attackString = "attack0" + _savedData._attackStrength + "_";

		// Reaching level 2 swaps the spriter to the upgraded rig and plays an idle clip at once.
		if(_currentLevel == 2)
		{
			_spriterAnimation.CleanSpriter();
			_spriterAnimation.Setup ("bonnie_upgrade", "bonnie_upgrade");
			_spriterAnimation.ForcePlay ("idle_05", false);
		}

		// Update
		_readyForUpgrade = false;
		// The arrow is hidden, not destroyed; DestroyUpgradeAssets removes it.
		_upgradeIndicator.SetVisible (false);
		Debug.Log ("Upgraded bonnie to level: " + _currentLevel);
	}

	/// <summary>
	/// Same checks as Upgrade, without spending anything.
	/// </summary>
	public bool IsUpgradeAffordable()
	{		
		if (!_readyForUpgrade) {
			return false;
		}
		// Check money
		int cost = _upgradeData._cost;
		int money = PlayerDataManager.GetInstance ().GetActiveProfile ()._money;
		return money >= cost;
	}

	/// <summary>
	/// Entering IDLE always stops movement, even when already idle. The state object's StartState
	/// runs only on a real change, so setting the same state again does not restart it.
	/// </summary>
	public void SetState(MainCharState newState) {
		MainCharState prevState = _state;
		_state = newState;
		if (_state == MainCharState.IDLE) {
			_moveEntity.Stop();
		}
		if (_state != prevState) {
			// Throws KeyNotFoundException for a state not in the map; only IDLE, WALKING and
			// ACTION are added.
			BonnieState bonnieState = _updateStates[_state];
			bonnieState.StartState();
		}

		if (GlobalVariables.ALLOW_CHEATS && _debugText != null) {
			SetText (_state.ToString ());
		}
	}

	public void PlayRandomIdleAnimation() {
		if (_IsBonnie) {
			// Random.Range with ints excludes the upper bound. Bonnie picks idle_02 to idle_05,
			// while Evvadex's range (2, 3) only ever yields "idle02".
			int i = Random.Range (2, 6);
			// Example: i = 3 gives "idle_03", or "idle_03i" while infected.
			string idle = "idle_0" + i.ToString ();
			if (IsInfected ()) {
				idle += "i";
			}
			_spriterAnimation.Play (idle, true);
		} else {
			int i = Random.Range (2, 3);
			string idle = "idle0" + i.ToString ();

			_spriterAnimation.Play (idle, true);
		}
	}

	/// <summary>
	/// A paused character skips the base update, the state update and the health/infection timers.
	/// </summary>
	public void Update() {
		if (_paused) {
			return;
		}
		base.Update ();
		float deltaTime = Time.deltaTime;
		// Per-frame logic lives in the current state's Udpate method.
		_updateStates [_state].Udpate (deltaTime);

		UpdateTimer ();
	}

	#region bonuses
	/// <summary>
	/// Sets the speed increase and resets it after 'time' seconds.
	/// </summary>
	/// <param name="speedIncrease">Speed increase.</param>
	/// <param name="time">Time for the effect to stay. Must be greater that 0</param>
	public void SetSpeedIncrease(float speedIncrease, float time) {
		// Firing the pending reset first means bonuses replace each other instead of stacking.
		if (_scheduledBonusEvent._event != null) {
			_scheduledBonusEvent._event();
		}
		if (IsInfected ()) {
			// While infected, the bonus multiplies the current infected speed and the infected
			// animations stay; e.g. 50 with 0.2 gives 60.
			_moveEntity._speed *= (1f + speedIncrease);
		} else {
			// Otherwise it is applied to the saved base speed; e.g. base 100 with 0.5 gives 150.
			_moveEntity._speed = _savedData._speed * (1f + speedIncrease);
			if (_IsBonnie) {
				SetAnimationsForBonnieSpeed();
			}
		}
		// After 'time' seconds ResetWalkSpeed restores the saved speed.
		_scheduledBonusEvent._event = ResetWalkSpeed;
		_scheduledBonusEvent._time = time;
		_scheduledBonusEvent.StartTimer ();
	}

	/// <summary>
	/// Sets the speed increase for permanently. There should be another way to reduce the speed. 
	/// Diffence of this method from the others is that it doesn't set the animations.
	/// </summary>
	/// <param name="speedIncrease">Speed increase.</param>
	public void SetSpeedIncrease(float speedIncrease) {
		// No permanent bonnie infect speed
		_moveEntity._speed = _savedData._speed * (1f + speedIncrease);
		_speedUp = true;
	}
	
	/// <summary>
	/// Restores the saved base speed and clears the pending reset. The normal Bonnie walk clips
	/// come back only when not infected.
	/// </summary>
	public void ResetWalkSpeed() {
		_moveEntity._speed = _savedData._speed;
		_scheduledBonusEvent._event = null;
		if (!IsInfected () && _IsBonnie) {
			SetAnimationsForBonnieNormal();
		}
	}

	/// <summary>
	/// Sets the attack increase and resets it after 'time' seconds.
	/// </summary>
	/// <param name="attackIncrease">Attack increase.</param>
	/// <param name="time">Time for the effect to stay. Must be greater that 0</param>
	public void SetAttackIncrease(int attackIncrease, float time) {
		// Firing the pending reset first returns strength to the saved value before adding; e.g.
		// base 1 plus 2 gives 3 until the timer ends.
		if (_scheduledBonusEvent._event != null) {
			_scheduledBonusEvent._event();
		}
		_attackStrength += attackIncrease;
		_scheduledBonusEvent._event = ResetAttackStrength;
		_scheduledBonusEvent._time = time;
		_scheduledBonusEvent.StartTimer ();
	}

	/// <summary>
	/// Sets the attack increase permanently. There should be another way to reduce the attack.
	/// </summary>
	/// <param name="attackIncrease">Attack increase.</param>
	public void SetAttackIncrease(int attackIncrease) {
		// Added to the current strength with no timer.
		_attackStrength += attackIncrease;
		_attackUp = true;
	}
	
	public void ResetAttackStrength() {
		_attackStrength = _savedData._attackStrength;
		_scheduledBonusEvent._event = null;
	}
	#endregion
	/// <summary>
	/// Adds the task to doing queue.
	/// </summary>
	/// <returns><c>true</c>, if task was added, <c>false</c> otherwise.</returns>
	/// <param name="st">St.</param>
	public bool AddTask(Station st)
	{
		// A null station is rejected.
		if (st == null) {
			return false;
		}
		// A lever tap is queued through AddLeverTask.
		if (st._type == StationType.LEVER) {
			return AddLeverTask ();
		}

		if (st.HasZombieForProcessing ()) {
			// Non-microgame zombie work already covered by an assistant is left to that assistant.
			if (!st._zombie.IsNextActivityMicrogame () && AssistantManager.GetInstance ().HasAsssitantOnStation (st)) {
				return false;
			}
			
			// Casket stations also queue the lever task rather than themselves.
			if (st._type == StationType.CASKET || st._type == StationType.LEVER) {
				return AddLeverTask();
			}

			// The queue stores station indices; its own result (e.g. for duplicates) is passed
			// back.
			return _taskQueue.AddTask (st._index);
		} else if (st.IsMessyOrDestroyed() && st._zombie == null) {
			// A messy, not destroyed, station already covered by an upgraded assistant, or one
			// already being cleaned, is not queued.
			if (AssistantManager.GetInstance ().HasUpgradedAsssitantOnStation (st) && !st._destroyed) {
				return false;
			}
			if (st.IsCleaning()) {
				return false;
			}
			
			return _taskQueue.AddTask (st._index);
		}
		return false;
	}

	public bool AddLeverTask() {
		// The lever is queued only while a zombie is in the caskets; the station comes from
		// StationManager.GetStation(13, 0).
		if(StationManager.GetInstance ().CheckZombieInCaskets()) {
			Station lever = StationManager.GetInstance ().GetStation(13, 0);
			return _taskQueue.AddTask (lever._index);
		}
		return false;
	}

	/// <summary>
	/// Determines whether this instance has the given task.
	/// </summary>
	/// <returns><c>true</c> if this instance has task the specified st; otherwise, <c>false</c>.</returns>
	/// <param name="st">St.</param>
	public bool HasTaskedStation(Station st) {
		return _taskQueue.HasTaskedStation(st);
	}

	/// <summary>
	/// Removes all tasks from the character. (Like stop)
	/// </summary>
	public void RemoveAllTasks()
	{
		// Going IDLE also stops movement through SetState.
		_taskQueue.RemoveAllTasks ();
		SetState (MainCharState.IDLE);
	}

	/// <summary>
	/// Removes all tasks and check assistants.
	/// </summary>
	public void RemoveTasksAndCheckAssistants()
	{
		// Before clearing, each queued station is handed to the assistants: messy empty stations
		// are reported as needing cleaning, and stations with a zombie ready for assistant
		// processing as dropped zombies.
		List<int> stations = _taskQueue._taskStationsIdx;

		for(int i = 0; i < stations.Count; ++i)
		{
			Station st = StationManager.GetInstance ()._stationList[stations[i]];
			if(st._messy && st._zombie == null)
			{
				AssistantManager.GetInstance().StationNeedsCleaning(st);
			}
			else if(st.HasZombieForAsstProcessing())
			{
				AssistantManager.GetInstance().ZombieDroppedOnStation(st);
			}
		}
		_taskQueue.RemoveAllTasks();
		// An ACTION in progress is left running so its animation callback can finish the task.
		if (_state != MainCharState.ACTION) {
			SetState (MainCharState.IDLE);
		}
	}

	/// <summary>
	/// Removes the task from Bonnie's queue.
	/// </summary>
	/// <param name="st">St.</param>
	public void RemoveTask(Station st) {
		// Removes the first occurrence of the station index, then refreshes the queue sprites.
		if (_taskQueue._taskStationsIdx.Contains (st._index)) {
			int i = _taskQueue._taskStationsIdx.IndexOf (st._index);
			_taskQueue._taskStationsIdx.RemoveAt (i);
			_taskQueue.UpdateSprites();
		}
	}

	/// <summary>
	/// Goes to first task in the queue if the queue has tasks.
	/// </summary>
	/// <returns><c>true</c>, if to task was gone, <c>false</c> otherwise.</returns>
	public bool GoToTask()
	{
		// Heads for the front of the queue without removing it; the task is removed when work
		// actually starts (PlayWorkAnimation, PlayLeverAnimation, ArrivedOnGrave).
		if(!_taskQueue.HasTasks ()) {
			return false;
		}
		int stIdx = _taskQueue._taskStationsIdx [0];
		Station st = StationManager.GetInstance ().GetStationByIndex (stIdx);

		if (st == null) {
			return false;
		}

		return GoToStation (st);
	}

	public void WalkToPoint(float x, float y)
	{
		// During an action a tap only goes through if StopRepairing broke off repairing a
		// destroyed station.
		if (_state == MainCharState.ACTION && !StopRepairing ()) {
			return;
		}
		bool avoidSpot = false;
		// These are if-ed as true because Bonnie can't walk through the doorings
		avoidSpot = avoidSpot || y >= LevelWaypointData.GetInstance ().GetDoorInY ();
		
		// The nearest waypoint is used both to reject exit/door points and to snap the target
		// below.
		int nearestPointId = Map.GetInstance ().NearestWayPoint (new Vector2(x, y), true);

		if (nearestPointId >= 0) {
			avoidSpot = avoidSpot || nearestPointId == LevelWaypointData.GetInstance ()._exitID;
			avoidSpot = avoidSpot || nearestPointId == LevelWaypointData.GetInstance ()._doorOutID;
		}

		if (avoidSpot) {
			return;
		}

		if (!LevelWaypointData.GetInstance ().IsWithinDragLimits (x, y)) {
			return;
		}

		// Keeps the current last waypoint as the target in case the new path comes back empty.
		_targetWaypoint = _moveEntity.GetLastWaypoint ();
		// Free taps are taken only when idle, or walking with an empty queue, so queued work is
		// not interrupted.
		if (_state == MainCharState.IDLE || 
		    (_state == MainCharState.WALKING && _taskQueue._taskStationsIdx.Count == 0)) {

			// On walkable movement the tap snaps to the nearest waypoint's position; no waypoint
			// (negative id) means no move.
			if (_moveEntity._useWalkable) {
				if (nearestPointId < 0) {
					return;
				}
				Vector2 waypointPos = LevelWaypointData.GetInstance().GetWaypoint(nearestPointId)._position;
				x = waypointPos.x;
				y = waypointPos.y;
			}

			// The int casts truncate, e.g. 12.7 becomes 12.
			_moveEntity.UpdatePath((int)x, (int)y);

			// A free walk cancels any zombie target and the move purpose.
			ResetTargetZombie();
			_moveType = MainChar_MoveType.NONE;

			UpdateTargetPoint();

			// Assistants are told to move away from the character's destination.
			AssistantManager.GetInstance ().MoveAwayFromPoint (_targetWaypoint);
		}
	}

	/// <summary>
	/// Returns true only when working (ACTION) on a destroyed station; it clears the animation
	/// callback so CheckStationRepair does not fire later.
	/// </summary>
	public bool StopRepairing() {
		if (_targetStation != null) {
			if (_targetStation._destroyed) {
				if (_state == MainCharState.ACTION) {
					_spriterAnimation.animationCompleteDelegate = null;
					SetState (MainCharState.IDLE);
					_targetStation = null;
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Updates the target point by getting the last waypoint in the path.
	/// </summary>
	public void UpdateTargetPoint() {
		// An empty path leaves _targetWaypoint as it was.
		if (_moveEntity._path.Count > 0) {
			_targetWaypoint = _moveEntity._path [_moveEntity._path.Count - 1];
		}
	}

	/// <summary>
	/// Goes to station.
	/// </summary>
	/// <returns><c>true</c>, if character is pathed to given station, <c>false</c> otherwise.</returns>
	/// <param name="st">St.</param>
	public bool GoToStation(Station st)
	{
		// Picks the waypoint to walk to: a free spot from the assistant manager if an assistant is
		// on the station, otherwise the station waypoint nearest in a straight line.
		List<int> waypoints = st.GetWaypoints ();
		int minPointIdx = -1;
		float dist = 99999.9f;
		Vector2 pos = _moveEntity._position;		

		// if an assistant is there, then move the player to his position
		bool someoneIsBusy = AssistantManager.GetInstance ().HasAsssitantOnStation (st);

		if (someoneIsBusy) {
			minPointIdx = AssistantManager.GetInstance ().GetAvailableStationWaypointIdx (st);
		}
		
		// If no assistant is there to help
		if (minPointIdx == -1) {
			for (int i = 0; i < waypoints.Count; ++i) {
				float d = Vector2.Distance (pos, Map.GetInstance ().GetPositionFromID (waypoints [i]));
				// Example: waypoints 40 and 25 units away; the 25-unit one wins.
				if (d < dist) {
					dist = d;
					minPointIdx = waypoints [i];
				}
			}
		}
		
		// On success the character walks toward the station; arrival calls back into
		// ArrivedOnStation.
		if (minPointIdx != -1) {
			_moveEntity.SetPath (minPointIdx);
			_targetStation = st;
			
			SetState (MainCharState.WALKING);
			_moveType = MainChar_MoveType.WALK_TO_STATION;
			
			UpdateTargetPoint ();
			return true;
		}

		// With no reachable waypoint the target is cleared and the move purpose reset.
		_targetWaypoint = _moveEntity.GetLastWaypoint ();

		_targetStation = null;
		_moveType = MainChar_MoveType.NONE;
		return false;
	}
	/// <summary>
	/// Gets the focused waypoint.
	/// </summary>
	/// <returns>The focused waypoint.</returns>
	public int GetFocusedWaypoint() {
		if (_state == MainCharState.WALKING) {
			return _targetWaypoint;
		}
		return _moveEntity.GetLastWaypoint ();
	}

	/// <summary>
	/// Called when Bonnie arrives on station, sets the action and play its animation
	/// </summary>
	public void ArrivedOnStation() {
		// Arrivals during an attack walk are left to the attack logic.
		if(_moveType == MainChar_MoveType.WALK_ATTACK)
		{
			return;
		}

		UndoFlip ();
		bool needWait = true;
		_moveType = MainChar_MoveType.NONE;
		if (_targetStation != null) {
			// Tries, in order, zombie processing, mess cleaning, the lever and repair; the first
			// that starts sets the action.
			if (_targetStation.HasZombieForProcessing () && _targetStation.StartTaskProcessing ()) {

				PlayWorkAnimation();
				needWait = false;
			} else if(_targetStation.StartMessProcessing()) {

				PlayWorkAnimation ();
				needWait = false;
			} else if(_targetStation._type == StationType.LEVER) {
				if(StationManager.GetInstance().CheckZombieInCaskets()) {
					PlayLeverAnimation();
					StationManager.GetInstance().CloseCaskets();
					needWait = false;
				} else if(StationManager.GetInstance().IsLauncherAnimating()) {
					needWait = true;
				}
			} else if (_targetStation.StartStationRepair ()) {
				SideQuestManager.GetInstance().ProcessTutorial();
				PlayWorkAnimation ();
				needWait = false;
			}
		}

		if (needWait) {
			SetState (MainCharState.IDLE);
		}

		// A destroyed station stays targeted so CheckStationRepair and StopRepairing can keep
		// using it.
		if (_targetStation != null && !_targetStation._destroyed) {
			_targetStation = null;
		}
	}

	/// <summary>
	/// Plays working animation
	/// </summary>
	public void PlayWorkAnimation()
	{
		// ArrivedOnStation has already undone any flip, so facing right is set only when the
		// station is to the right.
		if (_targetStation._gameObject.transform.position.x > _gameObject.transform.position.x) {
			TurnRight ();
		}

		// Cleaning ends through EndProcessingTask, repair loops through CheckStationRepair, and a
		// microgame (unless the instant-task cheat is on) gets no callback, leaving ACTION
		// running.
		if (_targetStation._messy) {
			ForcePlayAnimation ("work_side", new SpriterAnimatedSprite.AnimationCompleteDelegate (EndProcessingTask), true);
		} else if (_targetStation._destroyed) {
			ForcePlayAnimation("work_side", new SpriterAnimatedSprite.AnimationCompleteDelegate(CheckStationRepair), true);
		} else {

			if(_targetStation._zombie.IsNextActivityMicrogame() && 
			   (!GlobalVariables.ALLOW_CHEATS || !GlobalVariables.INSTANT_TASK)) {
				ForcePlayAnimation("work_side", null, true);
			} else {
				ForcePlayAnimation ("work_side", new SpriterAnimatedSprite.AnimationCompleteDelegate (EndProcessingTask), true);
			}
		}

		SetState (MainCharState.ACTION);

		_actionType = MainChar_ActionType.PROCESSING;
		
		// remove the task
		_taskQueue.RemoveFirstTask ();
	}

	/// <summary>
	/// Called when Bonnie finished the processing. Sets the state to IDLE to walk again. 
	/// </summary>
	public void EndProcessingTask()
	{
		SetState(MainCharState.IDLE);
		_currentTargetGrave = -1;
	}

	/// <summary>
	/// Runs each time a work clip completes during repair. It stops when the station reports
	/// repaired or when other tasks are waiting; otherwise it replays the clip with itself as the
	/// callback, looping.
	/// </summary>
	public void CheckStationRepair() {
		if (_targetStation == null) {
			SetState(MainCharState.IDLE);
		} else {
			bool wasRepaired = false;
			if (_targetStation.UpdateRepair ()) {
				wasRepaired = true;
			} else if (_taskQueue.HasTasks ()) {
				wasRepaired = true;
			}
			if (wasRepaired) {
				SetState(MainCharState.IDLE);
				_targetStation = null;
			} else {
				PlayAnimation ("work_side", new SpriterAnimatedSprite.AnimationCompleteDelegate (CheckStationRepair), true);
			}
		}
	}

	public void PlayLeverAnimation()
	{
		// Pushes the lever when the station is to the character's right, pulls it otherwise, and
		// faces the same way.
		Vector3 p = _targetStation._gameObject.transform.position;

		Station lever = StationManager.GetInstance ().GetStation(13, 0);
		if(lever != null) {
			if(p.x > _gameObject.transform.position.x)
			{
				lever.SetPush();
			}
			else
			{
				lever.SetPull();
			}
		}

		if(p.x > _gameObject.transform.position.x)
		{
			TurnRight();
		}

		
		PlayAnimation ("pull_lever", new SpriterAnimatedSprite.AnimationCompleteDelegate (EndLeverAnimation), true);
		
		SetState (MainCharState.ACTION);
		
		_actionType = MainChar_ActionType.PROCESSING;
		
		// remove the task
		_taskQueue.RemoveFirstTask ();
		AppManager.GetInstance().PlaySFX("grave_lever", false);
	}

	public void EndLeverAnimation()
	{
		// Resets the lever, then clears the completion callback before going idle.
		Station lever = StationManager.GetInstance ().GetStation(13, 0);
		if(lever != null) {
			lever.ResetLever();
		}

		_spriterAnimation.animationCompleteDelegate = null;
		EndProcessingTask ();
	}

	public void ApproachTarget() {
		SetState (MainCharState.IDLE);
	}

	/// <summary>
	/// A zombie that woke up drops its station task; an action in progress is left running.
	/// </summary>
	public void ZombieWokeUp(Zombie zombie) {
		if (zombie == null) {
			return;
		}
		if (zombie._station == null) {
			return;
		}

		RemoveTask (zombie._station);

		if (_state != MainCharState.ACTION) {
			SetState (MainCharState.IDLE);
		}
	}

	/// <summary>
	/// Only the currently targeted zombie escaping cancels the attack walk.
	/// </summary>
	public void ZombieEscaped(Zombie z) {
		if (_targetZombie == null) {
			return;
		}
		if (_targetZombie == z) {
			SetState(MainCharState.IDLE);
			ResetTargetZombie();
			_moveType = MainChar_MoveType.NONE;
		}
	}

	/// <summary>
	/// Walks to a station always stop; attack walks stop only while still moving. Every target is
	/// cleared in either case.
	/// </summary>
	public void StopBonnieMovement() {
		bool shouldIdle = _moveType == MainChar_MoveType.WALK_TO_STATION;
		if (!shouldIdle) {
			shouldIdle = ((_moveType == MainChar_MoveType.WALK_ATTACK_ASST
			              || _moveType == MainChar_MoveType.WALK_ATTACK) && _moveEntity.IsMoving ());
		}
		if (shouldIdle) {
			_moveType = MainChar_MoveType.NONE;
			if (_state == MainCharState.WALKING) {
				_moveEntity.Stop();
				SetState (MainCharState.IDLE);
			}
		}
		RemoveAllTargets ();
	}
	
	/// <summary>
	/// Resumes movement, turns off click-to-point and then heads to the first queued task.
	/// </summary>
	public void EndQueueTutorial()
	{
		Debug.Log ("EndQueueTutorial");
		_moveEntity._paused = false;
		_queueTutorial = false;
		_allowClickToPoint = false;
		SetState(MainCharState.IDLE);
		GoToTask ();
	}

	/// <summary>
	/// Queues a grave with a zombie other than the one being buried when the grave is CLOSED or the
	/// zombie's patience is 1 or 2.
	/// </summary>
	public bool AddWhackTask(Station st)
	{
		if(st == null)
		{
			return false;
		}
		if(st.HasZombie () && st._index != _currentTargetGrave)
		{
			if(st._graveState == GraveState.CLOSED 
			   || st._zombie._patienceHalo._patience == 1
			   || st._zombie._patienceHalo._patience == 2)
			{
				return _taskQueue.AddTask(st._index);
			}
			else
			{
				return false;
			}
		}
		else
		{
			return false;
		}
		

	}

	/// <summary>
	/// Called when Bonnie arrived on grave, sets the action and play its animation
	/// </summary>
	public void ArrivedOnGrave() {
		// Attack-walk arrivals are ignored here, as in ArrivedOnStation.
		if (_moveType == MainChar_MoveType.WALK_ATTACK) {
			Debug.Log ("ArrivedOnGrave but ainChar_MoveType.WALK_ATTACK!!");
			return;
		}

		bool needWait = true;
		if (_targetStation != null) {
			if (_targetStation.HasZombieOnGrave ()) {
				// A burying start on a grave not yet WITHSOIL becomes an ACTION: decay is reset,
				// the task dequeued, the work clip played and the grave remembered.
				if (_targetStation.StartBurying ()) {
					if(_targetStation._graveState != GraveState.WITHSOIL)
					{
						_targetStation._zombie._patienceHalo.ResetDecayTimer();
						SetState(MainCharState.ACTION);
						_actionType = MainChar_ActionType.PROCESSING;
						
						// remove the task
						_taskQueue.RemoveFirstTask();
						
						PlayAnimation("work_side", null, true);
						needWait = false;
						
						UndoFlip ();
						if(_targetStation._gameObject.transform.position.x > _gameObject.transform.position.x)
						{
							TurnRight();
						}
						_currentTargetGrave = _targetStation._index;
					}

				} else {

					// If burying could not start and patience is below 3, the zombie is whacked
					// instead, and the score goes to the level and the grave's cash text.
					if(_targetStation._zombie != null && _targetStation._zombie._patienceHalo._patience < 3)
					{
						_taskQueue.RemoveFirstTask();
						_moveType = MainChar_MoveType.WALK_ATTACK;
						_state = MainCharState.WALKING;		// not calling setstate because going to be idle
						BonneWalkState bonnieState = (BonneWalkState) _updateStates[MainCharState.WALKING];
						// Marks the walk state as already attacking, so the walk state knows the
						// swing is under way.
						bonnieState._attacking = true;
						SetTargetZombie (_targetStation._zombie);
						needWait = false;

						PlayAttackAnimation();

						// Whack effect
						Vector3 whackPos = _targetStation._zombie._moveEntity.gameObject.transform.position;
						// The effect is shifted one unit lower on z and 0.1 up from the zombie.
						whackPos.z --;
						whackPos.y += 0.1f;
						PlayWhackEffect(whackPos);

						LevelManager.GetInstance().AddScore(_whackScore, true);
						_targetStation._cashText.SetCashValue(_whackScore, 0);
					}
				}
			} 
		}
		if (needWait) {
			SetState (MainCharState.IDLE);
			// _targetStation may be null on this path; it is passed on to RemoveTask only when set.
			if (_targetStation != null) {
				RemoveTask(_targetStation);
			}
			Debug.Log ("ArrivedOnGrave - BECOME IDLE");
		}
		// Cleared on every path, so each grave arrival needs a fresh GoToStation.
		_targetStation = null;
}

	#region health
	/// <summary>
	/// A health of 0 falls back to the saved value; the bar is then forced to the saved health and
	/// hidden until the first bite.
	/// </summary>
	public void SetupHealthBar(int health = 0) {
		if (health == 0) {
			health = _savedData._health;
		}
		_healthBar = new CharacterHealthBar (health);
		_healthBar.GetGameObject ().transform.parent = _gameObject.transform;
		_healthBar.SetWithRecharge (true);
		
		Vector3 pos = new Vector3 (0, 0.25f, -0.3f);
		_healthBar.GetGameObject ().transform.localPosition = pos;
		
		_healthBar.ForceSetHealth (_savedData._health);
		_healthBar.SetVisible (false);
	}

	public int GetHealth() {
		return _healthBar.GetHealth ();
	}

	public void ResetHealthbar() {
		_healthBar.ResetHealthHidden ();
	}

	public void EmptyHealthBar() {
		_healthBar.SetHealth (0, false);
	}

	/// <summary>
	/// Returns true once health reaches 0 or less; e.g. from 1 it returns true.
	/// </summary>
	public bool DecrementHealthBar() {
		_healthBar.DecrementHealth (1);
		return _healthBar.GetHealth () <= 0;
	}

	public void HideHealthBar() {
		_healthBar.SetVisible (false);
	}

	/// <summary>
	/// The z set from BUBBLE_LAYER replaces the -0.3; the duration comes from the game constant
	/// read from GMDataManager.
	/// </summary>
	public void SetupTimer() {
		GameObject prefab = (GameObject) Object.Instantiate (PrefabManager.GetInstance().GetPrefab ("GMPrefabs/GameElements/GMTimerPurple"));
		prefab.transform.parent = _gameObject.transform;
		Vector3 pos = new Vector3 (0, 0.29f, -0.3f);
		pos.z = -GlobalVariables.BUBBLE_LAYER;
		prefab.transform.localPosition = pos;
		
		prefab.name = "timer_bonnie";
		
		_healthTimer = prefab.GetComponent<GMTimer> ();
		_healthTimer.AllowAlpha (false);
		_healthTimer.HideWhenFinished (true);
		_healthTimer.SetTime (GMDataManager.GetInstance ().GetGameConstant ("bonnie_healtime"));
		_healthTimer.SetVisible (false);
	}

	/// <summary>
	/// A bite while already infected only adds a one-second pause delay to the timer. A first
	/// infection starts the timer with EndInfection as its finish event, hides the bar, sets
	/// infected speed and clips, and triggers the tutorial once.
	/// </summary>
	public void StartInfection() {
		if (_infected) {
			_healthTimer.SetPauseDelay (1f);
		} else {
			_infected = true;
			_healthTimer.SetPauseDelay (0f);
			_healthTimer.StartTime ();
			_healthTimer._timeFinishedEvent = EndInfection;
			HideHealthBar ();
			
			_moveEntity._speed = GMDataManager.GetInstance ().GetGameConstant ("bonnie_infectedspeed");
			
			SetAnimationsForBonnieInfected ();
			// Replays the clip for the current direction at once, so the infected look shows
			// without waiting for a direction change.
			_spriterAnimation.ForcePlay (_directionAnimations [ _moveEntity._direction ], true);
			
			Debug.Log ("StartInfection tutorial: " + _infectionTutorial);
			if(_infectionTutorial)
			{
				TutorialManager.GetInstance ().TriggerTutorial (TutorialTriggerDisplay.INFECTED, -1);
				_infectionTutorial = false;
			}
		}
	}

	/// <summary>
	/// Called by the infection timer; restores health, saved speed and normal clips.
	/// </summary>
	public void EndInfection() {
		_infected = false;
		ResetHealthbar ();
		_moveEntity._speed = _savedData._speed;
		
		SetAnimationsForBonnieNormal ();
		_spriterAnimation.ForcePlay (_directionAnimations [ _moveEntity._direction ], true);
	}

	public void BitByZombie() {
		// The first bite at full health arms StartInfection for when the bar empties and shows the
		// bar.
		if (GetHealth () == _savedData._health) {
			_healthBar._healthEmptyEvent = StartInfection;
			_healthBar.SetVisible(true);
		}
		// While infected, bites delay the timer instead of costing health.
		if (_infected) {
			_healthTimer.SetPauseDelay (1f);
		} else {
			DecrementHealthBar ();
		}
		// Bite reactions play only when idle. Example: health 3 drops to 2 and plays "bit";
		// reaching 0 plays "hiti".
		if (_state == MainCharState.IDLE) {
			if (GetHealth () == 0) {
				ForcePlayAnimation ("hiti", null, false);
			} else if (!_infected) {
				ForcePlayAnimation ("bit", null, false);
			} else {
				ForcePlayAnimation ("biti", null, false);
			}
		}
	}

	public bool IsInfected() {
		return _infected;
	}

	/// <summary>
	/// Only one of the two ticks each frame; the bar set with recharge refills while not infected.
	/// </summary>
	public void UpdateTimer() {
		if (_infected) {
			_healthTimer.UpdateTimer (Time.deltaTime);
		} else {
			_healthBar.Update(Time.deltaTime);
		}
	}
	#endregion

	/// <summary>
	/// Maps an aim angle to frames 1 to 8. Examples: 1.0 / 0.3926895 is about 2.55, truncated to 2,
	/// giving 8 - 2 = 6; -0.5 gives -1.27, truncated to -1, giving 1 + 1 = 2; 0 gives 1.
	/// </summary>
	public void StoneDefenseAimAnimation(float angle) {
		string aimAnimStart = "aim0";
		float pieceAngle = 0.3926895f;
		int aim04 = 1;
		if (angle > 0) {
			aim04 = 8 - (int)(angle / pieceAngle);
		} else {
			aim04 = 1 - (int)(angle / pieceAngle);
		}
		
		aim04 = Mathf.Clamp (aim04, 1, 8);
		
		// The same frame is not replayed, so an unchanged aim does not restart the clip.
		if (aim04 == _lastAim) {
			return;
		}
		_lastAim = aim04;
		
		PlayAnimation (aimAnimStart + aim04, null, true);

	}

	#region attack zombies
	public void AttackZombie(Zombie zombie)
	{
		// Only walking zombies below the door line can be attacked.
		if (!zombie.IsWalking()) {
			return;
		}

		float doorSpritersY = LevelWaypointData.GetInstance ().GetDoorInY ();

		Vector2 pos = zombie._moveEntity._position;
		if (pos.y >= doorSpritersY) {
			return;
		}

		// During an action the zombie is only marked; the walk and attack come later.
		if (_state == MainCharState.ACTION) {
			_targetZombie = zombie;
			
			_targetCircle.SetTarget(zombie._gameObject);
			return;
		}

		// Switching to another zombie cancels the pending hit on the old one.
		if (_targetZombie != null && _targetZombie != zombie) {
			_scheduledEvent._event = null;
			_scheduledEvent.Stop();
		}
		
		SetTargetZombie (zombie);
		_moveType = MainChar_MoveType.WALK_ATTACK;
		SetState (MainCharState.WALKING);
		BonneWalkState state = (BonneWalkState)_updateStates [MainCharState.WALKING];
		// Attacking stays false until the character is in range.
		state._attacking = false;

		ReTargetZombie ();

		Vector3 charPos = _gameObject.transform.position;
		Vector3 zombiePos = _targetZombie._gameObject.transform.position;
		// Z is zeroed so the range check is a flat 2D distance.
		zombiePos.z = 0;
		charPos.z = 0;

		float dist = Vector3.Distance(charPos, zombiePos);
		if (dist < GlobalVariables.BONNIE_WHACK_RANGE_WORLD) {
			PlayAttackAnimation ();
			state._attacking = true;
		}
	}

	/// <summary>
	/// Marks the zombie and repaths toward it immediately.
	/// </summary>
	public void SetTargetZombie(Zombie z) {
		_targetZombie = z;
		_targetCircle.SetTarget(_targetZombie._gameObject);
		ReTargetZombie ();
	}

	public void SetTargetAssistant(Assistant asst) {
		_targetAssistant = asst;
		_targetCircle.SetTarget(_targetAssistant._gameObject);
	}
	
	public void ResetTargetZombie() {
		_targetZombie = null;
		_targetCircle.Stop ();
	}
	
	public void ResetTargetAssistant() {
		_targetAssistant = null;
		_targetCircle.Stop ();
	}
	
	/// <summary>
	/// With no target, walkable movement is turned back on. Otherwise the character chases the
	/// zombie's position directly, updating a running path or starting a new one, and is aimed at
	/// the zombie when the path ends.
	/// </summary>
	public bool ReTargetZombie() {
		if (_targetZombie == null) {
			_moveEntity._useWalkable = true;
			return false;
		}
		_moveEntity._useWalkable = false;
		Vector2 pos = _targetZombie._moveEntity._position;
		
		if (_moveEntity.IsMoving ()) {
			_moveEntity.UpdatePath ((int) pos.x, (int) pos.y);
		} else {
			_moveEntity.SetPath (pos.x, pos.y);
		}
		_moveEntity.SetTargetAfterPath (_targetZombie._gameObject);
		
		UpdateTargetPoint ();
		return true;
	}

	public void AttackAssistant(Assistant zombieAsst) {
		// Only zombified assistants that are not already whacked and leaving, and only below the
		// door line, can be attacked.
		if (!zombieAsst.IsZombie () || zombieAsst._state == AssistantStateType.WHACKED_LEAVING) {
			return;
		}

		float doorSpritersY = LevelWaypointData.GetInstance ().GetDoorInY ();
		
		Vector2 pos = zombieAsst._moveEntity._position;
		if (pos.y >= doorSpritersY) {
			return;
		}
		
		_targetAssistant = zombieAsst;
		SetTargetAssistant (_targetAssistant);

		
		// During an action the assistant is only marked.
		if (_state == MainCharState.ACTION) {
			return;
		}

		
		_moveType = MainChar_MoveType.WALK_ATTACK_ASST;
		SetState (MainCharState.WALKING);

		
		ReTargetAssistant ();
	}

	/// <summary>
	/// Repaths to the assistant's current position; unlike ReTargetZombie it leaves the walkable
	/// flag unchanged.
	/// </summary>
	public bool ReTargetAssistant() {
		if (_targetAssistant == null) {
			return false;
		}
		Vector2 pos = _targetAssistant._moveEntity._position;

		_moveEntity.UpdatePath ((int) pos.x, (int) pos.y);
		return true;
	}
	#endregion
	#region animations
	/// <summary>
	/// Stops moving, then swings at the assistant if one is targeted, otherwise at the zombie.
	/// </summary>
	public void PlayAttackAnimation()
	{	
		_moveEntity.Stop ();
		if (_targetAssistant == null) {
			WhackedZombie ();
		} else {
			WhackedAssistant ();
		}
	}

	public void WhackedZombie() {
		string attackAnim = _attackString + "front";
		Direction dir = _moveEntity._direction;
		// Without a target the clip follows the facing direction: UP uses "back", sides use
		// "side", and anything else keeps "front".
		if (_targetZombie == null) {
			
			switch (dir) {
			case Direction.UP:
				attackAnim = _attackString + "back";
				break;
			case Direction.LEFT:
			case Direction.RIGHT:
				attackAnim = _attackString + "side";
				break;
			}
		} else {
			attackAnim = DirectAttackAnimation(_targetZombie._moveEntity);
		}


		if(_targetZombie._gameObject.transform.position.x > _gameObject.transform.position.x)
		{
			TurnRight();
		}

		// The hit lands 0.2 s into the swing through TargetZombieWhacked, not at the end of the
		// clip.
		_scheduledEvent._event = TargetZombieWhacked;
		_scheduledEvent._time = 0.2f;
		_scheduledEvent.StartTimer ();

		SpriterAnimatedSprite.AnimationCompleteDelegate endAttack = EndAttack;

		// Infected swings use the "i" variant, e.g. "attack02_sidei".
		if (_infected) {
			attackAnim += "i";
		}
		ForcePlayAnimation (attackAnim, endAttack, true);
	}

	public void WhackedAssistant() {


		string attackAnim = DirectAttackAnimation(_targetAssistant._moveEntity);


		// The assistant is frozen until the hit lands 0.15 s later.
		_targetAssistant._moveEntity._paused = true;

		_scheduledEvent._event = TargetAssistantWhacked;
		_scheduledEvent._time = 0.15f;
		_scheduledEvent.StartTimer ();
		
		SpriterAnimatedSprite.AnimationCompleteDelegate endAttack = EndAttack;
		
		if (_infected) {
			attackAnim += "i";
		}
		PlayAnimation (attackAnim, endAttack, true);
	}

	/// <summary>
	/// Picks the clip from the larger offset axis. Example: offset (3, 5) gives "back", (2, -7)
	/// gives "front" and (-6, 2) gives "side"; equal offsets also give "side".
	/// </summary>
	public string DirectAttackAnimation(MoveableEntity targetEntity) {
		string attackAnim = _attackString + "front";
		Vector2 pos = targetEntity._position;
		float relY = pos.y - _moveEntity._position.y;
		float relX = pos.x - _moveEntity._position.x;
		if (Mathf.Abs (relY) > Mathf.Abs(relX)) {
			if (relY > 0) { // up
				attackAnim = _attackString + "back";
			} else { // down
				attackAnim = _attackString + "front";
			}
		} else {
			attackAnim = _attackString + "side";
		}
		
		return attackAnim;
	}
	/// <summary>
	/// Clears the callback so the clip does not call back again, then goes idle with
	/// WALK_TO_STATION as the move type.
	/// </summary>
	public void EndAttack() {
		_spriterAnimation.animationCompleteDelegate = null;

		_moveType = MainChar_MoveType.WALK_TO_STATION;
		SetState (MainCharState.IDLE);
	}


	/// <summary>
	/// Applies the attack strength, releases the zombie, plays the sounds and clears the target;
	/// the event is cleared in every case.
	/// </summary>
	public void TargetZombieWhacked() {
		if (_targetZombie != null) {
			// Whack effect
			Vector3 whackPos = _targetZombie._moveEntity.gameObject.transform.position;
			whackPos.z --;
			whackPos.y += 0.2f;
			PlayWhackEffect(whackPos);

			_targetZombie._moveEntity._paused = false;
			
			_targetZombie.BonnieWhackedZombie(_attackStrength);
			AppManager.GetInstance().PlaySFX("poundundead", false);
			AppManager.GetInstance().PlaySFX (_targetZombie._data._sfxHit, false);
			ResetTargetZombie ();
		} 
		_scheduledEvent._event = null;
	}

	/// <summary>
	/// Releases the assistant, applies the whack, clears the target and stops the target ring.
	/// </summary>
	public void TargetAssistantWhacked() {
		if (_targetAssistant != null) {
			// Whack effect
			Vector3 whackPos = _targetAssistant._moveEntity.gameObject.transform.position;
			whackPos.z --;
			whackPos.y += 0.2f;
			PlayWhackEffect(whackPos);

			_targetAssistant._moveEntity._paused = false;
			
			_targetAssistant.BonnieWhacked ();
			_targetAssistant = null;
			ResetTargetAssistant();
			AppManager.GetInstance().PlaySFX("hit", false);
		} 
		_scheduledEvent._event = null;
	}

	public void RemoveAllTargets() {
		ResetTargetAssistant ();
		ResetTargetZombie ();
		_targetCircle.Stop ();
	}

	/// <summary>
	/// Built as a sibling of the character, so Destroy removes it separately.
	/// </summary>
	private void CreateWhackEffect() {
		GameObject fxObj = new GameObject ();
		fxObj.transform.parent = _gameObject.transform.parent;

		fxObj.name = "whack Effect";

		GMSprite gms = fxObj.AddComponent<GMSprite> ();
		gms.SetSpriteDetails ("SpriteCollections/UI/particles", "whack");
		
		_whackEffect = fxObj.AddComponent<WhackEffect> ();
	}
	
	private void DestroyWhackEffect() {
		if (_whackEffect != null) {
			Object.Destroy (_whackEffect.gameObject);
		}
	}

	public void PlayWhackEffect(Vector3 pos) {
		if (_whackEffect != null) {
			_whackEffect.ShowAt (pos);
		}
	}

	/// <summary>
	/// Destroy this instance.
	/// </summary>
	public void Destroy() {
		// Destroys the whack effect, which is not a child, before the character object; Unity
		// destroys the children (event objects, target ring, timer) with the parent.
		DestroyWhackEffect ();
		_queueList.Clear ();
		_updateStates.Clear ();
		_scheduledEvent = null;
		_scheduledBonusEvent = null;
		if (_taskQueue != null) {
			_taskQueue.Destroy();
		}
		_taskQueue = null;
		if (_healthBar != null) {
			Object.Destroy (_healthBar.GetGameObject());
		}
		_healthBar = null;
		if (_powerIcon != null) {
			_powerIcon.Destroy ();
			Object.Destroy(_powerIcon);
		}
		_powerIcon = null;
		Object.Destroy (_gameObject);
	}
}
#endregion
