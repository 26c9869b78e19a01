/*
 * Runs one customer zombie through a level. It is built from a queue entry, waits, enters on a
 * stretcher and is dragged between stations to work through its activity queue, then finishes and
 * pays, escapes, or wakes up when its patience runs out. Behaviour lives in ZombieState objects
 * keyed by ZombieStateType: SetState starts the new state and Update forwards each frame to the
 * current one. A zombie that wakes either walks to the exit or chases a VIP, the main character,
 * another zombie or a station, and the completion callbacks of its attack animations decide what
 * it does next. Other method groups serve the graveyard whack scene, stone defense and rail
 * defense, and scheduled events, animation-complete delegates and the patience halo call back into
 * this class.
 */
using UnityEngine;
using System.Collections.Generic;

public class Zombie : Character
{
    /// <summary>
    /// Chooses the whack outcome in BonnieWhackedZombie and EndWhackAnimation. When true the zombie
    /// becomes draggable again indoors; when false it takes the graveyard path, where it stays on
    /// or returns to a grave.
    /// </summary>
    public bool _interior = true;

    // data
    public string _spriter = string.Empty;
    public ZombieData _data;
    /// <summary>
    /// Supplies the zombie ID, the entry time, the spawn index that the tutorial checks compare
    /// against, and the ordered activity queue that _queueIndex walks through.
    /// </summary>
    public ZombieQueue _queueData;
    public float _entryTime;

    /// <summary>
    /// Holds one state object per type, filled once in SetVariables. SetState and Update index it
    /// directly, so only types added there may be used. The whack scene adds no CHASING entry, and
    /// a missing key makes the Dictionary indexer throw KeyNotFoundException.
    /// </summary>
    public Dictionary<ZombieStateType, ZombieState> _zombieStates;
    public ZombieStateType _state;

    // state vars
    public Station _station;
    public Station _hoveredStation;

    public GMSprite _queueIcon;
    public PatienceHalo _patienceHalo;

    /// <summary>
    /// Processing cash earned so far. StopTask and StopMicrogame add to it, and SetFinished pays it
    /// out together with the patience bonus.
    /// </summary>
    public int _totalBill;

    /// <summary>
    /// Local offsets for the queue icon: one above a standing zombie, one for when it lies in a
    /// casket. PlayIdleAnimation and PlayCasketAnimation switch between them.
    /// </summary>
    private readonly Vector3 _QUEUE_POS = new Vector3(0.0f, 0.05f, -0.3f);
    private readonly Vector3 _QUEUE_CASKET_POS = new Vector3(0.09f, -0.01f, -0.6f);

    /// <summary>
    /// Halo offsets. The front variant has a lower z so the halo draws in front of a station's
    /// sprite.
    /// </summary>
    private readonly Vector3 _PATIENCE_POS = new Vector3(0.0f, 0.22f, 0.0f);
    private readonly Vector3 _PATIENCE_POS_FRONT = new Vector3(0.0f, 0.22f, -1.0f);

    public bool _tutorial;

    public Parachute _parachute;

    public bool _inStoneDef = false;

    public bool _affectedByPowerup;
    public SpriterAnimatedSprite _graveyardSpriter;
    public CashText _cashText;
    public bool _triggeredTutorialArrow;

    /// <summary>
    /// Position in _queueData._activityQueue. IncrementQueue advances it by one per completed task,
    /// and once it reaches Count the zombie is finished and GetStationOfCurrentQueue returns -1.
    /// </summary>
    private int _queueIndex;

    // states
    private IngameWalkState _walkState;
    private ChaseTargetState _chaseState;
    /// <summary>
    /// Counts finished attacks. EndAttackStation compares it with _data._numHealthPoints to cap how
    /// many stations one zombie wrecks, and a whack that kills the zombie resets it.
    /// </summary>
    private int _targetActivityCounter;

    /// <summary>
    /// Chase targets. PlayAttackAnimation prefers _targetGameObject and falls back to
    /// _targetStation's position, and ResetChaseVariables clears all three.
    /// </summary>
    private Zombie _targetZombie;
    private Station _targetStation;
    private GameObject _targetGameObject;
    private bool _targetIsVIP;
    /// <summary>
    /// Wrong drops since the last reset. IncrementWrongDrop shows a hint arrow once it exceeds
    /// GlobalVariables.WRONG_ZOMBIE_PLACEMENT.
    /// </summary>
    private int _wrongDropCounter;

    /// <summary>
    /// Set by StartMicrogame so that StopMicrogame pays out and advances the queue only once per
    /// microgame, even if it is called more than once.
    /// </summary>
    private bool _microgameProcessing;

    private CharacterHealthBar _healthBar;
    /// <summary>
    /// Timers used for delayed callbacks: HideHealthBar after a whack, ResetZombieRailDef after a
    /// bullet hit, and TriggerAttackEffect half a second into an attack.
    /// </summary>
    public ScheduledEvent _scheduledEvent;
    public ScheduledEvent _scheduledAttackEvent;
    public GMParticles _particles;
    public bool _awaitingAnvil;

    private GMText _debugText;
    private WhackEffect _whackEffect;

	//2014-05-31 [zombie spawn robustness]
	public bool  _prevWasMessy;
    public CursorType _currentCursorState = CursorType.NORMAL;

    #region [ SETUP ]
    /// <summary>
    /// The order of setup steps matters. The sprite name depends on _spriter, the move entity must
    /// exist before its speed is set, and SetVariables needs _queueData. The zombie ends hidden
    /// until Activate or Show makes it visible.
    /// </summary>
    public Zombie(ZombieQueue qdata)
	{
        _queueData = qdata;
        int zid = qdata._zombieID;
        // GetZombieData looks up the static zombie definition for the queue entry's ID, and the
        // assertion below checks that a definition was found.
        _data = GMDataManager.GetInstance().GetZombieData(zid);
        _interior = true;
        _targetIsVIP = false;

        Assertion.AssertNotNull(_data, "Zombie data " + zid);

        //2014-11-03 [zombie insert into queue] label it by name
        _gameObject.name = Language.Get(_data._nameID);

        // Must run before the animated sprite is created, because the sprite asset name is
        // "zombie" plus the chosen _spriter suffix.
        SetupSpriter();

        string s = "zombie" + _spriter;
        _spriterAnimation = new SpriterAnimatedSprite(s);
        _spriterAnimation.SetParent(_gameObject);

        CreateMoveEntity();
        CreateShadow();

        _moveEntity._speed = _data._speed;
        SetupHitBox(_data._sizeX, _data._sizeY);

        SetVariables();

        SetupQueueIcon();
        SetupPatience();

        CreateWhackEffect();

        // The health bar is only built in these two scenes. Elsewhere _healthBar stays null unless
        // SetupHealthBar is called later, and WakeUp, WakeUpWhack and the health accessors all
        // dereference it.
        if (LevelManager.GetInstance()._currentScene == SceneType.FUNERARIA || LevelManager.GetInstance()._currentScene == SceneType.WHACK_ZOMBIE)
        {
            SetupHealthBar(_data._numHealthPoints);
        }
        // Each zombie gets its own ScheduledEvent objects, parented under the manager's schedule
        // object and named after the queue index so they are told apart per zombie.
        GameObject g = new GameObject();
        g.name = "scheduled_event_zombie_" + _queueData._index;
        g.transform.parent = ZombieManager.GetInstance()._scheduleObject.transform;
        _scheduledEvent = g.AddComponent<ScheduledEvent>();

        GameObject ga = new GameObject();
        ga.name = "attack_event_zombie_" + _queueData._index;
        ga.transform.parent = ZombieManager.GetInstance()._scheduleObject.transform;
        _scheduledAttackEvent = g.AddComponent<ScheduledEvent>();

        Hide();
    }

    /// <summary>
    /// Zombie ID 1 picks one of four sprite variants from Random.value * 10, a value from 0 to 10.
    /// Below 3 gives "1" (about 30%), below 5 gives "1a" (20%), below 7.5 gives "1b" (25%), and
    /// anything else gives "1c" (25%). For example, 6.2 yields "1b". The manager may then replace
    /// the choice. Every other ID uses its number as the suffix.
    /// </summary>
    private void SetupSpriter()
    {
        if (_data._ID == 1)
        {
            // tourist?
            float v = Random.value * 10;

            if (v < 3.0f)
            {
                _spriter = "1";
            }
            else if (v < 5.0f)
            {
                _spriter = "1a";
            }
            else if (v < 7.5f)
            {
                _spriter = "1b";
            }
            else
            {
                _spriter = "1c";
            }

            _spriter = ZombieManager.GetInstance().LimitTouristTypes(_spriter);
        }
        else
        {
            _spriter = _data._ID.ToString();
        }
    }

    /// <summary>
    /// Adds a second animated sprite as a child, offset forward in z and hidden until the graveyard
    /// logic shows it.
    /// </summary>
    public void SetupGraveyardSpriter(string spriter)
    {
        _graveyardSpriter = new SpriterAnimatedSprite(spriter);
        _graveyardSpriter._gameObject.transform.parent = _gameObject.transform;
        _graveyardSpriter._gameObject.transform.localPosition = new Vector3(0.04f, 0.04f, -1.6f);
        _graveyardSpriter.SetVisible(false);
    }


    public int GetId()
    {
        return _data._ID;
    }


    /// <summary>
    /// Resets per-run counters and builds the state table. WAIT_TIME is the initial state, and its
    /// timer counts down from the queue entry's _timeIn before the zombie becomes available.
    /// </summary>
    private void SetVariables()
    {
        _entryTime = _queueData._timeIn;
        _state = ZombieStateType.WAIT_TIME;

        _queueIndex = 0;
        _totalBill = 0;
        _awaitingAnvil = false;
		_prevWasMessy = false;

        _zombieStates = new Dictionary<ZombieStateType, ZombieState>();

        WaitTimeState wt = new WaitTimeState();
        wt._zombie = this;
        wt._timer = _queueData._timeIn;
        _zombieStates.Add(ZombieStateType.WAIT_TIME, wt);

        EnteringState es = new EnteringState();
        es._zombie = this;
        _zombieStates.Add(ZombieStateType.ENTERING, es);

        IngameIdleState iis = new IngameIdleState();
        iis._zombie = this;
        _zombieStates.Add(ZombieStateType.INGAME_IDLE, iis);

        IngameProcessState ips = new IngameProcessState();
        ips._zombie = this;
        // The processing state copies the level's interior flag at construction, so it does not
        // follow later changes to LevelManager data.
        ips._interior = LevelManager.GetInstance()._levelData._interior;
        _zombieStates.Add(ZombieStateType.INGAME_PROCESSING, ips);

        // The whack scene swaps in WhackWalkState for walking and registers no chase state, which
        // leaves _walkState and _chaseState null. Methods that use them, such as EndAttack,
        // UpdateStoneDef and UpdateRailDef, need the non-whack table.
        if (LevelManager.GetInstance()._currentScene == SceneType.WHACK_ZOMBIE)
        {
            WhackWalkState wws = new WhackWalkState();
            wws._zombie = this;
            _zombieStates.Add(ZombieStateType.INGAME_WALKING, wws);
        }
        else
        {
            _walkState = new IngameWalkState();
            _walkState._zombie = this;
            _zombieStates.Add(ZombieStateType.INGAME_WALKING, _walkState);

            _chaseState = new ChaseTargetState();
            _chaseState._zombie = this;
            _zombieStates.Add(ZombieStateType.CHASING, _chaseState);            
        }

        HeldState hs = new HeldState();
        hs._zombie = this;
        _zombieStates.Add(ZombieStateType.HELD, hs);

        // These two terminal states get no _zombie reference, unlike the others.
        FinishedState fs = new FinishedState();
        _zombieStates.Add(ZombieStateType.FINISHED, fs);

        EscapedState ets = new EscapedState();
        _zombieStates.Add(ZombieStateType.ESCAPED, ets);


        // the animation bank
        _directionAnimations[Direction.STOP] = "state1";
        // Movement looks up clips by direction here. LEFT and RIGHT share one side clip, and
        // SetAnimationsForAttack and SetAnimationsForNormalWalking overwrite the four walking
        // entries, leaving STOP unchanged.
        _directionAnimations[Direction.DOWN] = "walk_front";
        _directionAnimations[Direction.UP] = "walk_back";
        _directionAnimations[Direction.LEFT] = "walk_side";
        _directionAnimations[Direction.RIGHT] = "walk_side";

        _targetActivityCounter = 0;
        _affectedByPowerup = false;

        _inStoneDef = false;
    }

    /// <summary>
    /// Switches the four walk entries to the "a" clip variants used while chasing. StopChaseAndExit
    /// and WakeUp restore the plain set.
    /// </summary>
    public void SetAnimationsForAttack()
    {
        _directionAnimations[Direction.UP] = "walk_backa";
        _directionAnimations[Direction.DOWN] = "walk_fronta";
        _directionAnimations[Direction.LEFT] = "walk_sidea";
        _directionAnimations[Direction.RIGHT] = "walk_sidea"; 
    }

    public void SetAnimationsForNormalWalking()
    {
        _directionAnimations[Direction.UP] = "walk_back";
        _directionAnimations[Direction.DOWN] = "walk_front";
        _directionAnimations[Direction.LEFT] = "walk_side";
        _directionAnimations[Direction.RIGHT] = "walk_side"; 
    }

    /// <summary>
    /// Creates the queue icon as a child GMSprite at the standing offset. It starts hidden with a
    /// default sprite, and SetTheQueueIcon later picks the sprite by station ID.
    /// </summary>
    private void SetupQueueIcon()
    {
        // queue icon

        GameObject g = new GameObject();
        g.name = "queue_icon";
        g.transform.parent = _gameObject.transform;
        g.transform.localPosition = _QUEUE_POS;
        _queueIcon = g.AddComponent<GMSprite>();

        // set default icon
        _queueIcon.SetSpriteDetails("SpriteCollections/UI/hud","2");
        _queueIcon.SetVisible(false);
    }

    private void SetupPatience()
    {
        _patienceHalo = new PatienceHalo();
        _patienceHalo._gameObject.transform.parent = _gameObject.transform;
        _patienceHalo._gameObject.transform.localPosition = _PATIENCE_POS;

        int start = _data._startPatience;
        _patienceHalo.SetDecayRate(_data._patienceRate);
        _patienceHalo.SetPatience(start);
        // An empty halo wakes the zombie up. This is the usual route into WakeUp outside the anvil
        // tutorial.
        _patienceHalo._emptyPatienceEvent = WakeUp;
        _patienceHalo.Hide();
    }

    /// <summary>
    /// These two move only the halo. PlayIdleAnimation and PlayCasketAnimation also reset it
    /// alongside the queue icon.
    /// </summary>
    public void SetPatienceOnZombie()
    {
        _patienceHalo._gameObject.transform.localPosition = _PATIENCE_POS;
    }

    public void SetPatienceOnStation()
    {
        _patienceHalo._gameObject.transform.localPosition = _PATIENCE_POS_FRONT;
    }

    /// <summary>
    /// The particle object is parented to the zombie's parent, so it is a sibling of the zombie
    /// rather than a child.
    /// </summary>
    public void SetupParticles()
    {
        _particles = new GMParticles("zombieburn");
        _particles._gameObject.transform.parent = _gameObject.transform.parent;
        
    }

    #endregion

    /// <summary>
    /// The queue icon stays hidden on show; Activate, AnvilHit and SetTheQueueIcon reveal it when
    /// it is needed.
    /// </summary>
    public void Show()
    {
        SetVisible(true);
        if (_queueIcon != null) _queueIcon.SetVisible(false);
    }

    public void Hide()
    {
        SetVisible(false);
    }

    /// <summary>
    /// Fails without changes if there is no stretcher, no free stretcher point, or if the stretcher
    /// refuses the zombie. On success the zombie enters lying still, with its queue icon and halo
    /// hidden until AnvilHit wakes its UI.
    /// </summary>
    public bool Activate(Station stretcher)
    {
        // ref
        if (stretcher == null) 
        {
            return false;
        }

        StretcherPoint sp = Map.GetInstance().GetFreeStretcherPoint();
        if (sp == null) 
        {
            return false;
        }

        // assign station
        if (stretcher.SetZombieOnStation(this))
        {
            // The stretcher point is given to the station only after the station accepts the
            // zombie, so a refused stretcher leaves the free point unclaimed.
            _station = stretcher;
            stretcher.SetStrecherPoint(sp);

            SetState(ZombieStateType.ENTERING);
            _currentCursorState = CursorType.NORMAL;
            Show();
            // The queue icon is prepared here but hidden just below, and SetTheQueueIcon's Show
            // call on the halo is undone right after by Hide.
            _spriterAnimation.Play("state4", true);

            SetTheQueueIcon();
            _queueIcon.SetVisible(false);
            _patienceHalo.Hide();
            _moveEntity._withLayerAdjust = false;
            
            return true;
        }
        else 
        {
            return false;
        }
    }


    /// <summary>
    /// Turns an entered zombie into a draggable idle one with a visible halo and queue icon. In the
    /// tutorial, the third spawn (index 2) immediately wakes up to demonstrate a wake-up if
    /// tutorial 3 is not yet finished.
    /// </summary>
    public void AnvilHit()
    {
        SetState(ZombieStateType.INGAME_IDLE);
        _currentCursorState = CursorType.DRAG;
        _patienceHalo.Show();
        _queueIcon.SetVisible(true);

        // TUTORIAL TRIGGER
        if (_tutorial && _queueData._index == 2)
        {
            bool notFinished = !TutorialManager.GetInstance().IsTutorialFinished(3);
            if (notFinished)
            {
                TutorialManager.GetInstance().TriggerTutorial(TutorialTriggerDisplay.ZOMBIE_WAKEUP);
                TutorialManager.GetInstance().SetTarget(_moveEntity.gameObject);
                WakeUp();
            }
        }
    }


    /// <summary>
    /// Moves the zombie onto st. Dropping it on its current station succeeds without changes, apart
    /// from replaying the casket pose. The previous station is released first, except when st is a
    /// casket whose launcher is refusing zombies.
    /// </summary>
    public bool PlaceZombieOnStation(Station st)
    {
        if (st == null) {
            return false;
        }

        // The same-station case returns true without touching station bookkeeping.
        if (_station == st) {
            if (st.IsCasket()) {
                PlayCasketAnimation();
            }
            Debug.Log("same station....error cause");
            return true;
        }

        if (_station != null)
        {
            // if new occupant is not a casket, remove zombie from previous station
            if (!st.IsCasket()) {
                _station.RemoveZombie();

            } else if ( st.IfLauncherAllowZombies()) {
                // if new occupant is a casket, and launcher is allowing zombie inserts
                // remove zombie from previous
                _station.RemoveZombie();
            }
        }
        
        // if new occupant wants him, set him
        if (st.SetZombieOnStation(this))
        {
            // The shadow is hidden because the zombie now lies on the station's sprite.
            _station = st;
            HideShadow();

            if (_station._type == StationType.CASKET) {
                PlayCasketAnimation();
            }
            
            // When this is the station the zombie needs next, the icon shows the "bonnie" sprite.
            // If the current activity has a non-default type, it shows "mg" plus that activity's
            // station ID instead, so "mg3" for station 3.
            if (GetStationOfCurrentQueue() == _station._ID)
            {
                int id = _queueIcon.Collection.GetSpriteIdByName("bonnie");
                if (_queueData._activityQueue[_queueIndex]._activityType != default(ActivityType))
                {
                    int mgid = _queueData._activityQueue[_queueIndex]._stationId;
                    id = _queueIcon.Collection.GetSpriteIdByName("mg" + mgid.ToString());
                }

                _queueIcon.SwitchCollectionAndSprite(_queueIcon.Collection, id);
            }

            return true;
        }
        else
        {
            return false;
        }
    }

	/// <summary>
	/// Called every drag frame. Hovering the same station as last frame returns whether it is an
	/// empty match, without snapping again. A new station gets one check: it must pass
	/// IfAllowHoveringSnap and, if it is a casket, accept zombies. On success the zombie is snapped
	/// and posed, and the caller then leaves the position alone.
	/// </summary>
	public bool HoverSnapZombieOnStation(Station st)
	{		
		if(_hoveredStation == st){
			if(st != null){
				return st.IsEmpty() && (st._ID == this.GetStationOfCurrentQueue());
			}
			return false;
		}

        // Runs before _hoveredStation is overwritten, so it can still see the station being left.
        StoppedHoveringOnCasket(st);
		_hoveredStation = st;
		if(st == null){
			return false;
		}
        if (!IfAllowHoveringSnap())
        {
            return false;
        }

        if (_hoveredStation.IsCasket() && !_hoveredStation.IfLauncherAllowZombies()) {
            return false;
        }
		
        _hoveredStation.SnapZombieOnStation(this);
        PlaySnappedAnimation();
		return true;
	}

    /// <summary>
    /// Leaving an accepting casket for empty space restores the standing pose that the casket hover
    /// had replaced.
    /// </summary>
    private void StoppedHoveringOnCasket(Station st) {
        if (_hoveredStation != null && st == null) {
            if (_hoveredStation.IsCasket() && _hoveredStation.IfLauncherAllowZombies()) {
                PlayIdleAnimation();
            }
        }
    }

    /// <summary>
    /// An occupied, messy or destroyed station is allowed only if it is the zombie's own current
    /// station. In every case the station ID must equal the next station in the activity queue.
    /// </summary>
    private bool IfAllowHoveringSnap() {

        // if destination station is not empty OR destination station is messy/destroyed AND Destination station is not the previous station
        if (!_hoveredStation.IsEmpty() || _hoveredStation.IsMessyOrDestroyed()) {
            if (_hoveredStation != _station) {
                return false;
            }
        }

        // if station is not his intended next queue station
        if (_hoveredStation._ID != GetStationOfCurrentQueue()) {
            return false;
        }

        return true;
    }

    private void PlaySnappedAnimation() {
        if (_hoveredStation.IsCasket()) {
            PlayCasketAnimation();
        } else {
            PlayIdleAnimation();
        }
    }
	
	/// <summary>
	/// Start is called on every transition, including a transition to the same state.
	/// </summary>
	public void SetState(ZombieStateType newState)
	{
		ZombieStateType prevState = _state;
		_state = newState;
		_zombieStates[_state].Start();
		
		// Only arrivals into idle from walking, entering or chasing refresh the queue icon and the
		// standing pose; idle reached from processing or held keeps whatever the caller sets.
		if(prevState == ZombieStateType.INGAME_WALKING
		    || prevState == ZombieStateType.ENTERING || prevState == ZombieStateType.CHASING) {
			if(newState == ZombieStateType.INGAME_IDLE) {
				SetTheQueueIcon();
                PlayIdleAnimation();
			}
		}

		// The debug label shows the state name only when cheats are on and SetupDebugText created
		// it.
		if(GlobalVariables.ALLOW_CHEATS && _debugText != null )
		{
			SetText(_state.ToString());
		}
	}

    /// <summary>
    /// The queue icon's world rotation is reset so it stays upright. The hit box swaps width and
    /// height when the body is closer to sideways, and the angle is reduced modulo 180. For
    /// example, -90 gives 90, which swaps; 200 gives 20, which does not; 135 does not swap either.
    /// </summary>
    public void SetRotation(float degree)
    {
        RotateCharacter(degree);

        _queueIcon.gameObject.transform.rotation = Quaternion.AngleAxis(0, new Vector3(0, 0, 1));
        
        float d = Mathf.Abs(degree) % 180;
        
        if (d > 45 && d < 135)
        {
            SetupHitBox(_data._sizeY, _data._sizeX);    
        }
        else
        {
            SetupHitBox(_data._sizeX, _data._sizeY);    
        }

    }

    public void SetupCashText() {
        GameObject g = (GameObject) GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/GameElements/CashText"));

        g.name = "cash_text";
        g.transform.parent = _gameObject.transform;

        _cashText = g.GetComponent<CashText>();
        _cashText.SetPosition(this);
    }

    /// <summary>
    /// The water effect exists only after this call, and the rail defense methods check for null to
    /// choose between water and dry walking.
    /// </summary>
    public void CreateWaterEffect() {
        _waterEffect = new SpriterAnimatedSprite("waterwalk");
        _waterEffect._gameObject.transform.parent = _gameObject.transform;
        _waterEffect._gameObject.transform.localPosition = new Vector3(0f, 0.03f, -1f);
    }

    /// <summary>
    /// A health of zero means the zombie data's _numHealthPoints is used. The bar is placed above
    /// the head and starts hidden.
    /// </summary>
    public void SetupHealthBar(int health = 0)
    {
        if(health == 0)
        {
            health = _data._numHealthPoints;
        }

        _healthBar = new CharacterHealthBar(health);
        _healthBar.GetGameObject().transform.parent = this._gameObject.transform;
        Vector3 pos = new Vector3(0, 0.26f, -0.3f);
        _healthBar.GetGameObject().transform.localPosition = pos;
        _healthBar.SetVisible(false);
    }
    
    public int GetHealth()
    {
        return _healthBar.GetHealth();
    }

    public void ResetHealthbar()
    {
        _healthBar.ResetHealth();
    }

    public void EmptyHealthBar()
    {
        _healthBar.SetHealth(0);
    }

    /// <summary>
    /// Returns true once the bar is at or below zero, so callers can treat the hit as a kill.
    /// </summary>
    public bool DecrementHealthBar()
    {
        _healthBar.DecrementHealth();

        return _healthBar.GetHealth() <= 0;
    }

    public void HideHealthBar()
    {
        _healthBar.SetVisible(false);
    }

    // 2013-06-30
    public void Update(float delta)
    {
        // The current state object decides all per-frame behaviour.
        _zombieStates[_state].Update(delta);
    }

    /// <summary>
    /// st is the station under the pointer, or null. The mobile offset is added after the snap
    /// check, and when a snap happened the station's snap has already placed the zombie.
    /// </summary>
    public void UpdateHeldPosition(float x, float y, Station st = null)
    {
        bool over = HoverSnapZombieOnStation(st);
		
		
        x += GlobalVariables.MOBILE_ZOMBIE_OFFSET.x;
        y += GlobalVariables.MOBILE_ZOMBIE_OFFSET.y;
        
        if (!over)
        {
			// The body is lifted by 36% of its height so that the pointer sits near the lower part
			// of the sprite. z moves to the bubble layer so the dragged zombie draws above the
			// scene.
			Vector3 pos = ScreenUtils.ScreenToWorld(x, y - _data._sizeY * 0.36f);
			pos.z = -GlobalVariables.BUBBLE_LAYER;
			_moveEntity.SetExactPosition(pos);
        }

    }

    public void UpdatePatience(float delta)
    {
        _patienceHalo.Update(delta);
    }

    public void UpdatePatienceAnimation(float delta)
    {
        _patienceHalo.UpdateRotations(delta);
    }

    /// <summary>
    /// Maps patience to a clip: 4 or more gives "state1", 3 gives "state2", 2 gives "state3" and 1
    /// gives "state4". Zero patience plays nothing and leaves the offsets alone.
    /// </summary>
    public void PlayIdleAnimation()
    {
        int p = _patienceHalo._patience;

        if(p == 0)
        {
            return;
        }

        if (p > 4) p = 4;       // 5 sprite limit, so just cap out at 4

        int o = 5 - p;

        PlayAnimation("state" + o);

        _patienceHalo._gameObject.transform.localPosition = _PATIENCE_POS;
        if (_queueIcon != null) _queueIcon.gameObject.transform.localPosition = _QUEUE_POS;
    }

  

    /// <summary>
    /// Uses the same mapping as PlayIdleAnimation with "casket" clips. For example, patience 2
    /// gives "casket3". The clip is forced even if already playing, and the halo and icon move to
    /// casket offsets.
    /// </summary>
    public void PlayCasketAnimation()
    {
        int p = _patienceHalo._patience;

        if (p == 0)
        {
            return;
        }


        // Any horizontal flip is removed first so the casket clip is not shown mirrored.
        UndoFlip();


        if (p > 4) p = 4;       // 5 sprite limit, so just cap out at 4
        int o = 5 - p;

        ForcePlayAnimation("casket" + o);



        _patienceHalo._gameObject.transform.localPosition = new Vector3(0.2f, 0.09f, -0.5f);
        if (_queueIcon != null) _queueIcon.gameObject.transform.localPosition = _QUEUE_CASKET_POS;
    }

    /// <summary>
    /// Indexes the activity queue directly, so it requires _queueIndex to still be in range, unlike
    /// GetStationOfCurrentQueue.
    /// </summary>
    public bool IsNextActivityMicrogame()
    {
        return (_queueData._activityQueue[_queueIndex]._activityType == ActivityType.MICROGAME);
    }

    /// <summary>
    /// Available means still in WAIT_TIME with the timer expired. Any later state returns false.
    /// </summary>
    public bool IsZombieAvailable()
    {
        if (_state == ZombieStateType.WAIT_TIME)
        {
            WaitTimeState w = (WaitTimeState)_zombieStates[_state];
            return w.IsFinished();
        }

        return false;
    }

    public bool IsWalking()
    {
        return ((_state == ZombieStateType.INGAME_WALKING) || (_state == ZombieStateType.CHASING));
    }

    public bool IsIdle()
    {
        return _state == ZombieStateType.INGAME_IDLE;
    }

    public bool IsIngame()
    {
        return (_state == ZombieStateType.INGAME_IDLE
            || _state == ZombieStateType.INGAME_PROCESSING
            || _state == ZombieStateType.INGAME_WALKING
            || _state == ZombieStateType.HELD
            || _state == ZombieStateType.ENTERING
            || _state == ZombieStateType.CHASING);
    }

    public bool IsOutOfGame()
    {
        return (_state == ZombieStateType.ESCAPED || _state == ZombieStateType.FINISHED);
    }

    /// <summary>
    /// Touch is accepted only in idle, walking or chasing, while HoverTest below checks the hit box
    /// in any state.
    /// </summary>
    public bool HitTest(float x, float y)
    {
        if (!AllowTouch())
        {
            return false;
        }

        if (_hitBox == null) return false;

        return _hitBox.HitTest(x, y);
    }

    public bool HoverTest(float x, float y)
    {
        if (_hitBox == null) return false;
        return _hitBox.HitTest(x, y);
    }

    public bool AllowTouch()
    {
        return (_state == ZombieStateType.INGAME_IDLE
            || _state == ZombieStateType.INGAME_WALKING
            || _state == ZombieStateType.CHASING);
    }

    /// <summary>
    /// Carry is allowed only when the zombie is idle, not already on the station its queue needs,
    /// and has some patience left.
    /// </summary>
    public bool AllowCarry()
    {
        bool b = (_state == ZombieStateType.INGAME_IDLE);

        if (_station != null)
        {
            if (_station._ID == GetStationOfCurrentQueue())
            {
                b = false;
            }
        }

        if(_patienceHalo._patience == 0 )
        {
            b = false;
        }

        return b;
    }

    public int GetPay()
    {
        return _totalBill;
    }

    /// <summary>
    /// The bonus scales with remaining patience. For example, a tip of 5 at patience 3 gives 15,
    /// and zero patience gives no bonus.
    /// </summary>
    public int GetBonus()
    {
        return _data._tip * _patienceHalo._patience;
    }

    public bool IsOutOfFuneraria()
    {
        if (_state == ZombieStateType.FINISHED || _state == ZombieStateType.ESCAPED)
        {
            return true;
        }
        return false;
    }

    public bool IsNotYetInside()
    {
        return _state == ZombieStateType.ENTERING || _state == ZombieStateType.WAIT_TIME;
    }

    public bool IsFemale()
    {
        return _data._ID == 2 || (_data._ID == 1 && this._spriter == "1b");
    }

    /// <summary>
    /// Values not listed, including ones added later, fall through to gray.
    /// </summary>
    public string GetSkinColor()
    {
        switch( this._spriter)
        {
            case "1b" :
            case "2":
            case "9":
                return "blue";

            case "1c":
            case "3":
            case "4":
            case "5":
            case "10":
                return "green";

            case "6":
                return "yeti";

            case "7":
                return "chinese";
                
            case "1":
            case "1a":
            case "8":
            default: return "gray";

        }
    }

    #region [ ACTIVITY / TASK ]

    /// <summary>
    /// Returns -1 when the index is outside the activity queue, which is the case after the last
    /// activity has been completed.
    /// </summary>
    public int GetStationOfCurrentQueue()
    {
        // out of index? output -1
        if (_queueIndex >= 0 && _queueIndex < _queueData._activityQueue.Count)
        {
            return _queueData._activityQueue[_queueIndex]._stationId;
        }
        return -1;
    }

    public ActivityQueue GetCurrentActivity()
    {
        return _queueData._activityQueue[_queueIndex];
    }

    /// <summary>
    /// A microgame activity starts right away unless a zombie is currently held; then
    /// StartMicrogame is queued as the manager's release callback. Patience decay stops for the
    /// processing state. The instant-task flags skip processing and return straight to idle.
    /// </summary>
    public void StartTask()
    {
        if (IsNextActivityMicrogame())
        {
            if (ZombieManager.GetInstance()._heldZombie == null)
            {
                StartMicrogame();
            }
            else
            {
                ZombieManager.GetInstance()._releasedZombieEvent = StartMicrogame;
            }
        }
        else
        {
            _queueIcon.SetVisible(false);
        }

        if (GlobalVariables.ALLOW_CHEATS && GlobalVariables.INSTANT_TASK)
        {
            SetState(ZombieStateType.INGAME_IDLE);
        }
        else
        {
            DisablePatience();

            SetState(ZombieStateType.INGAME_PROCESSING);
        }

        _currentCursorState = CursorType.NORMAL;
    }

    public void DisablePatience() {
        if (_patienceHalo != null) {
            _patienceHalo._disableDecrementing = true;
        }
    }

    /// <summary>
    /// Tutorial zombies never resume decay, so their patience stays frozen once disabled.
    /// </summary>
    public void EnablePatience()
    {
        if (_patienceHalo != null && !_tutorial)
        {
            _patienceHalo._disableDecrementing = false;
        }
    }

    /// <summary>
    /// Releases any held zombie first, then registers no further release callback, so a deferred
    /// start runs only once. Input handling is disabled for the microgame except in LOCA mode.
    /// </summary>
    public void StartMicrogame()
    {
        _microgameProcessing = true;
        ZombieManager.GetInstance().ReleaseZombieOnNothing();

        ZombieManager.GetInstance()._disableHandling = !(PlayerDataManager.GetInstance().GetActiveProfile()._gameMode == GameMode.LOCA);

        _queueIcon.SetVisible(false);
        ZombieManager.GetInstance()._releasedZombieEvent = null;

 
        if (GlobalVariables.ALLOW_CHEATS && GlobalVariables.INSTANT_TASK)
        {
            StopMicrogame(true);
            SetState(ZombieStateType.INGAME_IDLE);
        }
        else
        {
            MicrogameManager.GetInstance().ShowMicrogame(_station);
        }
    }


    /// <summary>
    /// Pays processing_cash, adds microgame_cash and one patience on success, ends the main
    /// character's task, returns to idle and advances the queue. The entry guard makes repeated
    /// calls pay only once.
    /// </summary>
    public void StopMicrogame(bool microgameResult)
    {
        if (!_microgameProcessing) return;

        _microgameProcessing = false;

        // The black fade is left in place while the game is paused.
        if (!Singleton.GetInstance().CheckPause())
        {
            UIManager.GetInstance().HideBlackFade();
        }

        ZombieManager.GetInstance()._disableHandling = false;


        int bill = GMDataManager.GetInstance().GetGameConstant("processing_cash");

        if (microgameResult)
        {
            bill += GMDataManager.GetInstance().GetGameConstant("microgame_cash");
            _patienceHalo.IncrementPatience();
        }

		_totalBill += bill;
        if (_station != null)
		{
			_station._cashText.SetCashValue(bill);
		}
		Singleton.GetInstance()._mainCharacter.EndProcessingTask();

        Singleton.GetInstance()._activeMicrogamesWindow = null;

        SetState(ZombieStateType.INGAME_IDLE);
        _currentCursorState = CursorType.DRAG;
        // IncrementQueue may call SetFinished, which destroys the zombie's objects, so the station
        // check below relies on SetFinished having cleared _station.
        IncrementQueue();

        if (_station != null)
        {
            _station.CheckIfWillMess();
        }

        EnablePatience();
    }

    /// <summary>
    /// Pays only if the zombie was actually processing. The tutorial is updated before the state
    /// change, because UpdateTutorial still needs _station. Then the queue advances, as in
    /// StopMicrogame.
    /// </summary>
    public void StopTask()
    {
        if (_state == ZombieStateType.INGAME_PROCESSING)
        {
            int bill = GMDataManager.GetInstance().GetGameConstant("processing_cash");
            _totalBill += bill;
			if (_station != null)
			{
				_station._cashText.SetCashValue(bill);
			}           
        }

        UpdateTutorial();
        SetState(ZombieStateType.INGAME_IDLE);
        _currentCursorState = CursorType.DRAG;
        IncrementQueue();

        // _prevWasMessy skips exactly one mess check and is cleared after use.
        if (_station != null)
        {
			//2014-05-31 [zombie spawn robustness]
			if(!_prevWasMessy)
			{
				_station.CheckIfWillMess();
			}else{
				_prevWasMessy = false;
			}
			
        }

        EnablePatience();
    }

    /// <summary>
    /// Only for tutorial zombies on a station. The first spawn reports which station type it just
    /// completed, and the second spawn leaves the chemical station messy.
    /// </summary>
    public void UpdateTutorial()
    {
        if (!_tutorial) return;
        if (_station == null) return;

        if (_queueData._index == 0)
        {
            if (_station._type == StationType.CHEMICALZ)
            {
                TutorialManager.GetInstance().UdpateZombieTutorial(TutorialZombieTriggers.FINISHED_CHEMICALZ);
            }
            else if (_station._type == StationType.BONEFIX)
            {
                TutorialManager.GetInstance().UdpateZombieTutorial(TutorialZombieTriggers.FINISHED_BONEFIX);
            }
            else if (_station._type == StationType.CASKET)
            {
                TutorialManager.GetInstance().UdpateZombieTutorial(TutorialZombieTriggers.FINISHED_CASKET);

                // Finishing the casket step ends the scripted entrance lock once no tutorial
                // remains active.
                if (TutorialManager.GetInstance()._currentTutorial == null)
                {
                    ZombieManager.GetInstance()._allowZombieEntrance = true;
                }
            }
        }

        else if (_queueData._index == 1)
        {
            if (_station._type == StationType.CHEMICALZ)
            {
                _station.SetMessyStation(true);
            }            
        }
    }

    /// <summary>
    /// Example with three activities: completing index 2 raises it to 3, which equals Count, so the
    /// zombie finishes instead of showing a new icon.
    /// </summary>
    public void IncrementQueue()
    {
        _queueIndex++;
        if (_queueIndex >= _queueData._activityQueue.Count)
        {
            SetFinished();
        }
        else
        {
            SetTheQueueIcon();
        }
    }

    /// <summary>
    /// Shows the halo and an icon whose sprite name is the current activity's station ID as text.
    /// This requires _queueIndex to be in range.
    /// </summary>
    public void SetTheQueueIcon() {
        if (_patienceHalo != null) {
            _patienceHalo.Show();
        }

        if (_queueData == null) {
            return;
        }

        int sid = _queueData._activityQueue[_queueIndex]._stationId;

        int qi = _queueIcon.Collection.GetSpriteIdByName(sid.ToString());

        _queueIcon.SwitchCollectionAndSprite(_queueIcon.Collection, qi);

        _queueIcon.SetVisible(true);
    }

    /// <summary>
    /// Scores pay plus the patience bonus plus pointBonus, shows the amount on the station,
    /// releases the station and parks the body far off-screen. Then it sets FINISHED, tells the
    /// manager, and finally destroys the zombie's scene objects, so nothing visual remains
    /// afterwards.
    /// </summary>
    public void SetFinished(int pointBonus = 0)
    {
        if (_tutorial) {
            UpdateTutorial();
        }
		
        int pay = GetPay();
		int bonus = GetBonus();
        // The score is computed before DestroyObjects removes the patience halo that GetBonus
        // reads.
        LevelManager.GetInstance().AddScore((pay+bonus+pointBonus), updateUI:true);
		
        if (_station != null)
        {
			if(_station._cashText != null)
			{
				_station._cashText.SetCashValue(pay+bonus, pointBonus);
			}
            _station.RemoveZombie();
        }

		_station = null;
        _moveEntity.SetPosition(-100f, 800f);

        SetState(ZombieStateType.FINISHED);
        _currentCursorState = CursorType.NORMAL;
        Hide();
        UpdateHitbox();
        ZombieManager.GetInstance().CheckAllZombieLeft();

        if (_tutorial) {
            SetAllowZombieEntranceTutorial();
        }

        DestroyObjects();
    }

    /// <summary>
    /// Tutorial spawns 0 to 4 let the next zombie in. Spawn 1 also waits while the station returned
    /// by GetStation(4, 0) is messy or destroyed.
    /// </summary>
    public void SetAllowZombieEntranceTutorial() {
        bool f = false;
        if (_queueData._index < 5) {
            f = true;
        }

        if (_queueData._index == 1) {
            Station s = StationManager.GetInstance().GetStation(4, 0);
            if (s != null) {
                if (s.IsMessyOrDestroyed()) {
                    f = false;
                }
            }
        }

        ZombieManager.GetInstance()._allowZombieEntrance = f;
    }

    /// <summary>
    /// Like SetFinished without any payment, and the scene objects are kept. Both the main
    /// character and the manager are told about the escape.
    /// </summary>
    public void SetEscaped()
    {
        Hide();
        _moveEntity.SetPosition(-200f, 800f);
        
        UpdateHitbox();
        if (_station != null)
        {
            _station.RemoveZombie();
        }
		_station = null;
		
        SetState(ZombieStateType.ESCAPED);
        _currentCursorState = CursorType.NORMAL;

        ZombieManager.GetInstance().CheckAllZombieLeft();

        Singleton.GetInstance()._mainCharacter.ZombieEscaped(this);
        ZombieManager.GetInstance().ZombieEscaped();
    }

    #endregion

    /// <summary>
    /// Chooses between chasing and wandering. Tutorial zombies always walk, and others chase if
    /// FindChaseTargets finds a target. The halo, icon and health bar are reset. A casket zombie
    /// first plays a rise clip and keeps _station until WalkAfterRise.
    /// </summary>
    public void WakeUp()
    {
        _moveEntity._path.Clear();
        _targetIsVIP = false;

        _moveEntity._withLayerAdjust = true;


        if (_tutorial) 
        {
            _moveEntity._useWalkable = false;
            SetState(ZombieStateType.INGAME_WALKING);
            SetAnimationsForNormalWalking();
        }
        else 
        {
            // FindChaseTargets already sets the path and walk mode for the chosen target, so this
            // branch only switches state and clips.
            if (FindChaseTargets()) 
            {
                SetState(ZombieStateType.CHASING);
                SetAnimationsForAttack();
                _spriterAnimation.ForcePlay(_directionAnimations[_moveEntity._direction], true);
            }
            else 
            {
                // Clears targets; the walkable flag that ResetChaseVariables sets is then turned
                // off again for the wander.
                ResetChaseVariables();

                // used for the spawn wander bug
                _moveEntity._useWalkable = false;
                
                SetState(ZombieStateType.INGAME_WALKING);
                SetAnimationsForNormalWalking();
            }


        
            ZombieManager.GetInstance().ZombieWokeUp();
        }
        _currentCursorState = CursorType.WHACK;
        _patienceHalo.Hide();
        _queueIcon.SetVisible(false);
        // Requires a health bar, which exists only if SetupHealthBar ran in the constructor's
        // scenes or later.
        _healthBar.ResetHealth();
        ShowShadow();
        Singleton.GetInstance()._mainCharacter.ZombieWokeUp(this);

        AppManager.GetInstance().PlaySFX(_data._sfxWakeUp);

        // Zombies woken off-station are in the anvil tutorial flow, so their tutorial arrow is
        // hidden.
        if (_station != null) {
            _station.RemoveZombie();

            if (_station._type == StationType.CASKET) 
            {
                // Movement is paused during the rise clip, and WalkAfterRise resumes it when the
                // clip completes.
                _moveEntity._paused = true;
                if (LevelManager.GetInstance()._flippedTown) {
                    TurnLeft();
                }
                PlayAnimation("rise1", WalkAfterRise);
                return;
            }
            
        }
        else {
            TutorialManager.GetInstance().HideArrowWithTarget(_queueIcon.gameObject);
        }
        _station = null;
    }

    /// <summary>
    /// Runs when the rise clip completes. If the zombie was chasing, it looks for a target again,
    /// because the one picked at wake-up may have been dropped during the rise.
    /// </summary>
    public void WalkAfterRise() {
        _moveEntity._paused = false;
        UpdateAnimation();
        _station = null;
        _spriterAnimation.animationCompleteDelegate = null;

        // if no targets, or target zombie has been dropped, go walking again
        if (_state == ZombieStateType.CHASING)
        {
            // The old path is discarded so FindChaseTargets can plan from the zombie's current
            // position.
            _moveEntity._path.Clear();
            if (!FindChaseTargets()) 
            {
                StopChaseAndExit();
            }
        }
    }

    /// <summary>
    /// Also restores walkable-area movement, which the chase methods turn off for targets outside
    /// it.
    /// </summary>
    public void ResetChaseVariables()
    {
        _targetStation = null;
        _targetGameObject = null;
        _targetZombie = null;

        // 2014-08-28 [attack bonnie / zombie]
        _moveEntity._useWalkable = true;
    }

    /// <summary>
    /// NORMAL awake types never chase. For the others, _data._escapeTime is set to 2, then a VIP
    /// takes priority over the awake type. Each chase method returns whether a target was set up.
    /// </summary>
    public bool FindChaseTargets()
    {
        ResetChaseVariables();

        if (_data._awakeType == AwakeType.NORMAL)
        {
            return false;
        }

        // 2013-09-29
		_data._escapeTime = 2;

        // if VIP, always chase VIP
        if (SideQuestManager.GetInstance().HasVIP())
        {
            return ChaseVIP();
        }


        if (_data._awakeType == AwakeType.ATTACK_BONNIE )
        {
            return ChaseBonnie();
        }

        if (_data._awakeType == AwakeType.WAKEUP_ZOMBIES)
        {
            return ChaseAnotherZombie();
        }

        if (_data._awakeType == AwakeType.DESTROY_STATION)
        {
            return ChaseStation();
        }

        return false;
    }

    //2014-05-28 [zombie wake up bonnie]

    public bool ChaseBonnie()
    {
        // The main character always exists, so this chase always succeeds and heads for its game
        // object.
        _targetGameObject = Singleton.GetInstance()._mainCharacter._gameObject;
        //2014-08-28 [attack bonnie / zombie]
        _moveEntity._useWalkable = false;
		
        ResetChase();
        return true;
    }
    
    public bool ChaseAnotherZombie()
    {
        // The target must be a station that still holds a zombie. A stretcher target lifts the
        // walkable-area restriction.
        _targetStation = StationManager.GetInstance().GetRandomStationWithZombie(this);

        if (_targetStation == null || _targetStation._zombie == null)
        {
            return false;
        }

        // 2014-08-28 [attack bonnie / zombie]
        if (_targetStation.IsStretcher())
        {
            _moveEntity._useWalkable = false;
        }

        _targetZombie = _targetStation._zombie;
        _targetGameObject = _targetZombie._gameObject;

        ResetChase();
        return true;
    }

    public bool HasTargetZombie()
    {
        return _targetZombie != null;
    }

    /// <summary>
    /// Called when z leaves play, so zombies chasing it give up and head for the exit.
    /// </summary>
    public void UntargetZombie(Zombie z)
    {
        if (HasTargetZombie() && _targetZombie == z)
        {
            StopChaseAndExit();
        }
    }


    /// <summary>
    /// A station target has no GameObject. The path goes to the station's first waypoint, which
    /// requires GetWaypoints to return at least one entry.
    /// </summary>
    public bool ChaseStation()
    {
        _targetStation = StationManager.GetInstance().GetRandomActivityStation();

        // use the waypoints to get the path
        if (_targetStation != null)
        {
            // 2014-08-28 [attack bonnie / zombie]
            _moveEntity._useWalkable = false;
            List<int> w = _targetStation.GetWaypoints();
            _moveEntity.SetPath(w[0]);

            return true;
        }

        return false;
    }

    //2014-06-27 [side quest vip] chase the VIP, if any
    public bool ChaseVIP()
    {
        _targetGameObject = SideQuestManager.GetInstance().GetVIPObject();
        _targetIsVIP = true;
        // _targetIsVIP is set even if no VIP object is found, and ResetChase does nothing then.
        ResetChase();

        if (_targetGameObject != null)
        {
            // 2014-08-28 [attack bonnie / zombie]
            _moveEntity._useWalkable = false;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Replans the path to the target's current position; attack ends call it so the chase follows
    /// a moving target.
    /// </summary>
    public void ResetChase()
    {
        if (_targetGameObject == null)
        {
            return;
        }

        _moveEntity.UpdatePath(_targetGameObject);
    }

    /// <summary>
    /// Returns 0 when no target object is set, including station chases, which use waypoints
    /// instead.
    /// </summary>
    public float DistanceFromTarget()
    {
        if (_targetGameObject == null)
        {
            return 0;
        }

        // get position of target
        Vector3 t = _targetGameObject.transform.position;

        // get my position
        Vector3 p = _gameObject.transform.position;
        p.z = t.z;   // because we are moving on the same plane, they have to be on the same z

        return Vector3.Distance(t, p);
    }

    /// <summary>
    /// Faces the target and plays one attack. The clip is chosen by the larger axis difference. For
    /// example, dx 0.3 and dy -0.1 gives the side clip turned right, while dx 0.1 and dy -0.4 gives
    /// "attack_front". It returns false after ending the chase when there is no valid target.
    /// </summary>
    public bool PlayAttackAnimation()
    {
        // get direction
        Vector3 s = _gameObject.transform.position;

        Vector3 t;

        // get target
        if (_targetGameObject != null)
        {
            t = _targetGameObject.transform.position;
        }
        else if (_targetStation != null)
        {
            // if the target station has already triggered an end, or the zombie under it is already attacking something else, then end it.
            if (_targetStation._zombie == null)
            {
                // An attack on a station only lands while the station is empty; if a zombie now
                // lies there, this station attack ends.
                t = _targetStation._gameObject.transform.position;
            }
            else
            {
                EndAttackStation();
                return false;
            }

            
        }
        else
        {
            StopChaseAndExit();
            return false;
        }

        // The flip is cleared so that only the TurnRight below sets the facing for side attacks.
        UndoFlip();
        // compare positions
        float dx = t.x - s.x;
        float dy = t.y - s.y;

        // get animation sprite
        string anim = "attack_back";
        if (Mathf.Abs(dy) >= Mathf.Abs(dx))
        {
            if (t.y >= s.y)
            {
                anim = "attack_back";
            }
            else
            {
                anim = "attack_front";
            }
        }
        else
        {
            // if target is higher or equal to me, face right
            anim = "attack_side";
            if (t.x >= s.x)
            {
                TurnRight();
            }
        }

		//2014-08-28 [cash drag]
		Vector3 effPos;
		// The chomp effect is drawn at the target, raised 0.17 and one unit nearer in z so it
		// draws in front.
		effPos = t;
		effPos.z--;
		effPos.y += 0.17f;
		this.PlayWhackEffect(effPos);

        AppManager.GetInstance().PlaySFX("poundundead");
        SpriterAnimatedSprite.AnimationCompleteDelegate del = EndAttack;
        PlayAnimation(anim, del);

        return true;
    }

    /// <summary>
    /// Damage is timed separately from the animation: TriggerAttackEffect fires 0.5 seconds in,
    /// while EndAttack runs when the clip completes.
    /// </summary>
    public bool StartAttack()
    {
        bool success = PlayAttackAnimation();

        if (success)
        {
            _scheduledAttackEvent._time = 0.5f;
            _scheduledAttackEvent._event = TriggerAttackEffect;
            _scheduledAttackEvent.StartTimer();
        }

        return success;
    }

    /// <summary>
    /// Runs when an attack clip completes. It clears the callback and attacking flag, counts the
    /// attack, then lets the target type decide whether to attack again, find a new station or
    /// leave. The VIP check comes first, matching FindChaseTargets.
    /// </summary>
    public void EndAttack()
    {
        _spriterAnimation.animationCompleteDelegate = null;
        _chaseState.SetAttacking(false);

        _targetActivityCounter++;

        if (_targetIsVIP)
        {
            EndVIPAttack();
        }
        else if (_data._awakeType == AwakeType.ATTACK_BONNIE)
        {
            // if bonnie still alive?
            EndBonnieAttack();
        }
        else if (_data._awakeType == AwakeType.WAKEUP_ZOMBIES)
        {
            EndWakeupZombiesAttack();
        }
        else if (_data._awakeType == AwakeType.DESTROY_STATION)
        {
            EndAttackStation();
        }
        else
        {
            StopChaseAndExit();
        }
    }

    public void TriggerAttackEffect()
    {
        // Cleared first so the one-shot timer cannot repeat the hit.
        _scheduledAttackEvent._event = null;

        if (_targetIsVIP)
        {
            SideQuestManager.GetInstance().HitVIP();
        }
        else if (_data._awakeType == AwakeType.ATTACK_BONNIE)
        {
            Singleton.GetInstance()._mainCharacter.BitByZombie();
        }
    }

    public void EndVIPAttack()
    {
        if (SideQuestManager.GetInstance().HasVIP())
        {
            _chaseState.SetAttacking(true);
            StartAttack();
        }
        else
        {
            _targetIsVIP = false;

            // A zombie that has finished or escaped in the meantime is not sent back to walking.
            if (_state != ZombieStateType.ESCAPED && _state != ZombieStateType.FINISHED)
            {
                Debug.Log("EndVIPAttack() - StopChaseAndExit state: " + _state.ToString());
                StopChaseAndExit();
            }
        }
    }

    /// <summary>
    /// Each hit costs the target zombie one patience. The chase continues only while that zombie is
    /// still idle, for example until its patience runs out and it wakes.
    /// </summary>
    public void EndWakeupZombiesAttack()
    {
        bool stop = true;

        if (_targetZombie != null)
        {
            _targetZombie._patienceHalo.DecrementPatience();

            if (_targetZombie.IsIdle())
            {
                stop = false;
                ResetChase();

            }
        }

        if (stop)
        {
            StopChaseAndExit();
        }
    }

    /// <summary>
    /// Keeps attacking until the main character's health reaches 0, replanning the path each time.
    /// </summary>
    public void EndBonnieAttack()
    {
        // if bonnie is dead
        if (Singleton.GetInstance()._mainCharacter.GetHealth() == 0)
        {
            StopChaseAndExit();
        }
        else
        {
            ResetChase();
        }
    }

    /// <summary>
    /// The station becomes messy only if no zombie is being processed on it. The zombie then picks
    /// another station while its attack count stays below _numHealthPoints. With 3 health points
    /// the counter reaches 1 and 2 with new targets, and at 3 the zombie leaves.
    /// </summary>
    public void EndAttackStation()
    {
        Debug.Log("EndAttackStation()");
        //2014-09-05 station is destroyed by a zombie if zombie is not processing a station
        if (_targetStation != null && !_targetStation.HasZombieForProcessing())
        {
            _targetStation.SetMessyStation(true);
            AssistantManager.GetInstance().StationNeedsCleaning(_targetStation);
        }
        ResetChaseVariables();
        bool chaseNewTarget = false;
        if (_targetActivityCounter < _data._numHealthPoints)
        {
            chaseNewTarget = ChaseStation();
        }

        if (chaseNewTarget == false)
        {
            StopChaseAndExit();

            Debug.Log("StopChaseAndExit() after attack station");
        }
            else{
            Debug.Log("Should attack new station " + this._targetStation.GetName());
            }
       
    }

    /// <summary>
    /// Clears every target and flag, walks off-mesh to the exit, and sets the cursor so the player
    /// can still whack it.
    /// </summary>
    public void StopChaseAndExit()
    {
        _targetIsVIP = false;
        ResetChaseVariables();
        SetAnimationsForNormalWalking();
        SetState(ZombieStateType.INGAME_WALKING);
        _currentCursorState = CursorType.WHACK;

        // 2014-08-28 [attack bonnie / zombie]
        _moveEntity._useWalkable = false;

        GoToExit();
    }

    #region [ HELD ]

    /// <summary>
    /// The counter must exceed the threshold, so with WRONG_ZOMBIE_PLACEMENT 3 the fourth wrong
    /// drop triggers the arrow and resets the count. The arrow points at a vacant station of the
    /// needed ID, or at the queue icon if none is vacant, and only while no tutorial is running.
    /// </summary>
    public void IncrementWrongDrop()
    {
        _wrongDropCounter++;

        if (_wrongDropCounter >  GlobalVariables.WRONG_ZOMBIE_PLACEMENT )
        {
            ResetWrongDropCounter();

            if (TutorialManager.GetInstance()._currentTutorial == null)
            {

                int sid = GetStationOfCurrentQueue();
                Station st = StationManager.GetInstance().GetVacantStation(sid);
                if (st != null)
                {
                    TutorialManager.GetInstance().SetTargetWithOffset(st._gameObject, new Vector2(-0.15f, 0.34f), new Vector2(-0.09f, 0.28f));
                }
                else
                {
                    TutorialManager.GetInstance().SetTargetWithOffset(_queueIcon.gameObject, new Vector2(-0.15f, 0.14f), new Vector2(-0.09f, 0.08f));
                }
                _triggeredTutorialArrow = true;
            } 
        }
        
    }

    public void ResetWrongDropCounter()
    {
        _wrongDropCounter = 0;
    }

    public void HoldZombie()
    {
		// force stop tweening before moving the zombie
		 _spriterAnimation.animationCompleteDelegate = null;
		
        // The pending animation callback is cleared just before this, so a rise or attack callback
        // cannot fire while the zombie is being dragged.
        SetState(ZombieStateType.HELD);
        _moveEntity._withLayerAdjust = false;
        // Lifting from a freezer unfreezes the halo and removes the decay adjustment, unless the
        // chamomile effect is active, in which case it keeps the adjustment.
        if(!ZombieManager.GetInstance()._chamomileEffectActive && _station != null)
        {
            if(_station.IsFreezer())
            {
                _patienceHalo.UnFreezeHalo();
            }
            
            _patienceHalo.SetDecayAdjustment(0f);
        }
        
        SetPatienceOnZombie();
        _currentCursorState = CursorType.DRAG;

        // Stops a pending scheduled effect so it does not fire on a carried zombie.
        if(_scheduledEvent.IsActive()) _scheduledEvent.StopRunEffect();

        Vector3 pos = _gameObject.transform.position;
        pos.z = (-GlobalVariables.BUBBLE_LAYER);
        _gameObject.transform.position = pos;


        HideShadow();

        if (_station != null && _station.IsFreezer()) {
            AppManager.GetInstance().PlaySFX("freezer_pull");
        }
        else {
            AppManager.GetInstance().PlaySFX("corpsedrop");
        }
    }

    #endregion

    #region [ WHACK ]

    /// <summary>
    /// Only a hit that brings health to exactly 0 has an effect. An interior zombie returns to
    /// idle, draggable and off its station; a graveyard zombie still on its grave gets its patience
    /// reset and is hidden. Otherwise the hit clip plays and the health bar hides 0.33 seconds
    /// later.
    /// </summary>
    public void BonnieWhackedZombie(int attackStrength = 1)
    {
        #region [ DECREMENT BY ATTACK POINT AND STOP WHACK IF DEAD ]
        _healthBar.DecrementHealth(attackStrength);
        if (_healthBar.GetHealth() == 0)
        {
            ZombieManager.GetInstance().ShowMysteryCrate(this);

            _spriterAnimation.animationCompleteDelegate = null;
            ResetChaseVariables();
            _targetActivityCounter = 0;

            if (_interior)
            {
                SetState(ZombieStateType.INGAME_IDLE);
                _currentCursorState = CursorType.DRAG;

                // tutorial post update
                if (_interior && _tutorial)
                {
                    TutorialManager.GetInstance().UpdateWhackTutorial(TutorialZombieTriggers.ZOMBIE_WHACKED);
                }

                // The station is released only if it still points at this zombie, but _station is
                // cleared either way.
                if (_station != null)
                {
                    if (_station._zombie == this)
                    {
                        _station.RemoveZombie();
                    }
                    _station = null;
                }

                Singleton.GetInstance()._mainCharacter._moveEntity._useWalkable = true;
            }

            // Interior zombies have just had _station cleared, so they always take the else
            // branch.
            if (!_interior && _station != null)
            {
                int p = GMDataManager.GetInstance().GetGameConstant("patience_whacked");
                _patienceHalo.SetPatience(p);
                _patienceHalo.RandomWhackPatience(
                    GlobalVariables.WHACK_MIN_PATIENCE_RATE, 
                    GlobalVariables.WHACK_MAX_PATIENCE_RATE);
                SetVisible(false);
                _currentCursorState = CursorType.NORMAL;
            }
            else
            {
                _moveEntity.Stop();
                SpriterAnimatedSprite.AnimationCompleteDelegate del = EndWhackAnimation;
                ForcePlayAnimation("hit", del);

                // The health bar stays visible briefly after the killing blow before HideHealthBar
                // runs.
                _scheduledEvent._event = HideHealthBar;
                _scheduledEvent._time = 0.33f;
                _scheduledEvent.StartTimer();

                if (!_interior)
                {
                    GraveyardZombieWhacked();
                }
                else
                {
                    if (_queueIcon != null)
                    {
                        _queueIcon.gameObject.transform.localPosition = _QUEUE_POS;
                    }
                    SetPatienceOnZombie();
                }

                _currentCursorState = CursorType.DRAG;
            }
        }
        #endregion
    }

    /// <summary>
    /// Sets _state directly, without calling IdleState.Start. Patience becomes patience_whacked
    /// plus one after the decay rate is randomized within the whack limits.
    /// </summary>
    public void GraveyardZombieWhacked()
    {
        _state = ZombieStateType.INGAME_IDLE;

        int p = GMDataManager.GetInstance().GetGameConstant("patience_whacked");
        p += 1;
        _patienceHalo.RandomWhackPatience(
            GlobalVariables.WHACK_MIN_PATIENCE_RATE, 
            GlobalVariables.WHACK_MAX_PATIENCE_RATE);
        _patienceHalo.SetPatience(p);
    }

    public void EndWhackAnimation()
    {
        _spriterAnimation.animationCompleteDelegate = null;
        if (_interior)
        {
            int p = GMDataManager.GetInstance().GetGameConstant("interior_patience_whacked");
            _patienceHalo.SetPatience(p);

            // The dazed clip plays only if the zombie is neither on a station nor being held.
            if (_station == null && _state != ZombieStateType.HELD)
            {
                PlayAnimation("dazed");
            }
        }
    }

    /// <summary>
    /// The zombie hides in the grave and closes it; the same grave returns true without changes.
    /// </summary>
    public bool PlaceZombieOnGrave(Station st)
    {
        if (st == null)
        {
            return false;
        }

        if (_station == st)
        {
            return true;
        }

        if (st.SetZombieOnStation(this))
        {
            
            Hide();
            st.SetGraveState(GraveState.CLOSED);

            _station = st;

            return true;
        }
        else
        {
            return false;
        }
    }

    public void SetOnGraveWhack()
    {
        SetState(ZombieStateType.INGAME_PROCESSING);
    }

    /// <summary>
    /// A zombie in a grave with soil rises first, and the rise clip's callback starts the walk.
    /// Otherwise it walks at once. Health is restored in both cases.
    /// </summary>
    public void WakeUpWhack()
    {
        Show();
        _patienceHalo.Hide();
        Singleton.GetInstance()._mainCharacter.ZombieWokeUp(this);

        // flag to detect burried
        bool startwalking = true;

        if (_station != null)
        {
            AppManager.GetInstance().PlaySFX(_data._sfxWakeUp);

            // set animation here for rise
            this.UpdateBurriedAnimation(ZombieWhackEscapeState.ESCAPED);

            if (_station._graveState == GraveState.WITHSOIL)
            {
                startwalking = false;
            }
        }

        if (startwalking)
        {
            this.StartWalkingWhack();
        }

        _healthBar.ResetHealth();
    }

    /// <summary>
    /// for updating burried animation
    /// </summary>
    /// <param name="state"></param>
    public void UpdateBurriedAnimation(ZombieWhackEscapeState state)
    {
        // only valid with open / with soil
        if (_station == null || _station._graveState != GraveState.WITHSOIL)
        {
            return;
        }

        // Buried, or the enum's zero value, hides the body; every other state shows it at the soil
        // sprite's x, slightly in front of it in z.
        if (state == ZombieWhackEscapeState.BURRIED || state == 0)
        {
            this.SetVisible(false);
            return;
        }
        else
        {
            this.SetVisible(true);
        }

        Vector3 pos = _gameObject.transform.position;
        Vector3 soilPosition = _station._sprites["sprite1"].transform.position;
        pos.x = soilPosition.x;
        pos.z = soilPosition.z - 0.2f;

        _gameObject.transform.position = pos;

        // Any earlier clip callback is dropped so that only the callback chosen below runs.
        _spriterAnimation.animationCompleteDelegate = null;
        switch (state)
        {
            case ZombieWhackEscapeState.ESCAPED:
                PlayAnimation("rise6", StartWalkingWhack);
                _station.PlayGraveyardParticles("bodyrise");
                break;
            case ZombieWhackEscapeState.ESCAPING_ARM:
                _spriterAnimation.ForcePlay("rise2", true);
                _station.PlayGraveyardParticles("handrise");
                _currentCursorState = CursorType.WHACK;
                break;
            case ZombieWhackEscapeState.ESCAPING_HALF:
                PlayAnimation("rise5", StarHalfBurriedAnimation, false);
                _station.PlayGraveyardParticles("bodyrise");
                _currentCursorState = CursorType.WHACK;
                break;
        }

        
    }

    /// <summary>
    /// Called when "rise5" completes. It loops the half-risen clip and refreshes the hit box to
    /// that pose.
    /// </summary>
    public void StarHalfBurriedAnimation()
    {
        _spriterAnimation.ForcePlay("half", true);
        _spriterAnimation.animationCompleteDelegate = null;
        UpdateHitbox();
    }

    public void StartRiseWhack()
    {
        if (_station != null)
        {
            _station.SetGraveTexture("grave_opened");

            _station._casketCover.OpenCasket();
        }

        _spriterAnimation.animationCompleteDelegate = null;
        SetVisible(true);
        _spriterAnimation.Play("casket4", false);
    }

    /// <summary>
    /// StartWalkingWhack runs when the one-shot rise clip completes.
    /// </summary>
    public void StartRiseWhackAnimation()
    {
        _spriterAnimation.ForcePlay("rise1", false);
        _spriterAnimation.animationCompleteDelegate = StartWalkingWhack;
    }

    /// <summary>
    /// The grave is released and reopened before _station is cleared, because both steps need the
    /// station reference.
    /// </summary>
    public void StartWalkingWhack()
    {
        _spriterAnimation.animationCompleteDelegate = null;

        if (_station != null)
            _station.RemoveZombie();

        SetState(ZombieStateType.INGAME_WALKING);
        if (_station != null) _station.SetGraveState(GraveState.OPEN);
        _station = null;

        _currentCursorState = CursorType.WHACK;

        ShowShadow();
    }

    /// <summary>
    /// The randomized decay timer is raised to whack_burytime plus two when it falls below that
    /// minimum. For example, with a minimum of 5, a timer of 3 becomes 7 and a timer of 6 stays 6.
    /// </summary>
    public void StartBurying()
    {
        SetState(ZombieStateType.INGAME_PROCESSING);
        _patienceHalo.RandomizeDecayTimer();

        int minBury = GMDataManager.GetInstance().GetGraveyardConstant("whack_burytime");
        if (_patienceHalo._decayTimer < minBury)
        {
            _patienceHalo._decayTimer = minBury + 2;
        }
        _currentCursorState = CursorType.NORMAL;
    }

    /// <summary>
    /// Burial hides the body first. Patience 2 then shows an arm and patience 1 a half-risen body,
    /// while other values stay hidden; none of this applies unless the grave has soil.
    /// </summary>
    public void StopBurying()
    {
        this.UpdateBurriedAnimation(ZombieWhackEscapeState.BURRIED);
        _currentCursorState = CursorType.NORMAL;

        if (_patienceHalo._patience == 2)
        {
            this.UpdateBurriedAnimation(ZombieWhackEscapeState.ESCAPING_ARM);
        }
        else if (_patienceHalo._patience == 1)
        {
            this.UpdateBurriedAnimation(ZombieWhackEscapeState.ESCAPING_HALF);
        }
    }

    #endregion

    #region [ STONE DEFENSE ]

    public void SetupParachute()
    {
        GameObject g = (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/GameElements/Parachute"));
        _parachute = g.GetComponent<Parachute>();

        _parachute.SetParent(_gameObject);
        g.transform.localPosition = new Vector3(0f, 0.21f, 0.1f);
        _parachute.SetState(ParachuteState.HIDDEN);
    }

    /// <summary>
    /// Walking zombies use the walk state's stone defense update instead of its normal update, and
    /// all other states update as usual.
    /// </summary>
    public void UpdateStoneDef(float delta)
    {
        // This is the parameterless Update, not this class's Update(float).
        Update();

        if (_state == ZombieStateType.INGAME_WALKING)
        {
            _walkState.UpdateStoneDefense();
        }
        else 
        {
            _zombieStates[_state].Update(delta);            
        }
    }

    /// <summary>
    /// A path of one point or none straightens the parachute. Otherwise it sways the way
    /// _rotDirection points: a positive value gives a random angle from -30 to -15, and anything
    /// else gives one from 15 to 30.
    /// </summary>
    public void UpdateParachuteRotation()
    {
        if (_moveEntity._path.Count <= 1)
        {
            _parachute.SetTargetRotation(0f);
        }
        else
        {
            if (_parachute._rotDirection > 0)
            {
                // left
                _parachute.SetTargetRotation(UnityEngine.Random.value * -15 - 15);
            }
            else
            {
                _parachute.SetTargetRotation(UnityEngine.Random.value * 15 + 15);
            }
        }
    }
    #endregion

    //2014-09-10 [rail def] 
    private float _prevX = 0;
    /// <summary>
    /// X positions that UpdateRailDef watches the zombie cross while moving left; _prevX holds last
    /// frame's x for that crossing test.
    /// </summary>
    public float _railWalkX = -1;
    
    public float _railStandWalkX = 0;
    public SpriterAnimatedSprite _waterEffect;
    
    /// <summary>
    /// Places the zombie, sends it straight toward endX on the same row, and resets its hit and
    /// health state. A zombie with a water effect starts on the "half" clip and switches to side
    /// walking later in UpdateRailDef.
    /// </summary>
    public void StartZombieWalk_RailDef(Vector2 start, float endX)
    {
        _moveEntity.SetPosition(start.x, start.y);
        _prevX = start.x;
        _moveEntity.GoStraightToPoint(endX, start.y);
       
       
        _inStoneDef = true;
        SetVisible(true);
        if (_waterEffect != null)
        {
            PlayAnimation("half", null, true);
        }
        else
        {
            PlayAnimation("walk_side", null, true);

        }
        _moveEntity._withLayerAdjust = true;
        
         _moveEntity._speed = _data._speed;
        SetState(ZombieStateType.INGAME_WALKING);
        ShowShadow();
        _hitByBullet = false;
        ResetHealthbar();
        UpdateHitbox();

    }
    
    /// <summary>
    /// The path is set but paused. "rise5" leads to Rise_RailDef, then "rise6" to Walk_RailDef,
    /// which unpauses. A bullet hit sets _hitByBullet and stops the chain at the next step.
    /// </summary>
    public void StartZombieGrave_RailDef(Vector2 start, float endX)
    {
        _moveEntity.SetPosition(start.x, start.y);
        _prevX = start.x;
        _moveEntity.GoStraightToPoint(endX, start.y);
       
       
        _inStoneDef = true;
        SetVisible(true);
        
        ForcePlayAnimation("rise5", Rise_RailDef, true);
        _moveEntity._withLayerAdjust = true;
        _moveEntity._paused = true;
        SetState(ZombieStateType.INGAME_IDLE);
        _hitByBullet = false;
       
        ShowShadow();
        UpdateHitbox();
        _patienceHalo.SetHidden(true);
        
        AppManager.GetInstance().PlaySFX(_data._sfxWakeUp);

    }
    
    public void Rise_RailDef()
    {
        // InGameMode.RAIL_DEFENSE
        
        if (_hitByBullet) 
        {
            return;
        }
        ForcePlayAnimation("rise6", Walk_RailDef,true);
    }

    public void Walk_RailDef()
    {
        // InGameMode.RAIL_DEFENSE
        if (_hitByBullet) 
        {
            return;
        }

        _moveEntity._paused = false;
        ForcePlayAnimation("walk_side", null, true);
        
         _moveEntity._speed = _data._speed;
        SetState(ZombieStateType.INGAME_WALKING);
        ResetHealthbar();
    }

    /// <summary>
    /// Crossings are detected between the previous and current x, so each threshold fires once per
    /// pass. For example, with _railWalkX -1, moving from -0.98 to -1.02 stops the water effect and
    /// moves the shadow. _prevX must update last.
    /// </summary>
    public void UpdateRailDef(float delta)
    {
        Update();
        
        bool hasWaterAnimation = _waterEffect != null;

        float currX = _gameObject.transform.position.x;
        if (_state == ZombieStateType.INGAME_WALKING)
        {
            _walkState.UpdateRailDefense();
            if (hasWaterAnimation) {
                if (currX <= _railWalkX && _prevX >= _railWalkX) {
                    _waterEffect.Stop();
                    _waterEffect.SetVisible(false);
					SetShadowOnFeet();
                } else if (currX < _railStandWalkX && _prevX >= _railStandWalkX) {
                    // The second crossing, at _railStandWalkX, switches from the "half" clip to
                    // full walking and moves the shadow to the waist position.
                    ForcePlayAnimation("walk_side", null, true);
					SetShadowOnWaist();
                    _waterEffect._gameObject.transform.localPosition = new Vector3(0f, 0.03f, -1f);					
                }
            }
        } else {
            _zombieStates[_state].Update(delta);
        }

        if (hasWaterAnimation) {
           _waterEffect.Update();
        }
        
        _prevX = currX;
    }
    

    /// <summary>
    /// Set by a bullet hit and checked by Rise_RailDef and Walk_RailDef so the rise chain stops.
    /// ResetZombieRailDef clears it.
    /// </summary>
    public bool _hitByBullet = false;

    /// <summary>
    /// Stops and clears movement, plays the hit clip, and half a second later ResetZombieRailDef
    /// hides the zombie and marks it FINISHED.
    /// </summary>
    public void HitZombieInRailDef()
    {
        _moveEntity.Stop();
        _moveEntity._paused = false;
        _moveEntity._path.Clear();
        _hitByBullet = true;
        ForcePlayAnimation("hit", null, true);
        
        _scheduledEvent._time = 0.5f;
        _scheduledEvent._event = ResetZombieRailDef;
        _scheduledEvent.StartTimer();
    }
    
    public void ResetZombieRailDef()
    {
        if (_waterEffect != null) {
            _waterEffect.Stop();
            _waterEffect.SetVisible(false);
        }
        
        this.SetVisible(false);
        this.SetState(ZombieStateType.FINISHED);
        _hitByBullet = false;
    }

    #region [ DEBUG ]

    /// <summary>
    /// The debug label is created hidden, and SetTextVisible only shows it when cheats are allowed.
    /// </summary>
    public void SetupDebugText(GameObject parent)
    {
        GameObject g = (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/GMText"));
        g.transform.parent = parent.transform;
        g.transform.localPosition = new Vector3(0f, 0.75f, -10f);
        g.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);

        g.name = "debug_text";
        _debugText = g.GetComponent<GMText>();

		_debugText.SetText("debug_text");
		_debugText.color = Color.white;
        
      
        UpdateTextPosition();
        SetTextVisible(false);
    }

	public void SetText(string s)
	{
		if(_debugText == null) return;
		_debugText.SetText(s);
	}

	public void SetTextVisible(bool visible)
	{
		if(_debugText == null) return;
		
        //2014-06-01 [zombie spawn fix for non cheat mode]
        if (!GlobalVariables.ALLOW_CHEATS) {
            return;
        }		
		_debugText.SetVisible(visible);
	}

    /// <summary>
    /// Shows patience and the effective decay rate, which is the base rate plus its adjustment.
    /// </summary>
    public void SetTextPatience()
    {
        SetText("p: " + _patienceHalo._patience + ", r: " + (_patienceHalo._decayRate + _patienceHalo._decayAdjustment));
	}

    public void UpdateTextPosition()
    {
        
        
        // Puts the label at the zombie's position, five units nearer in z so it draws on top.
        if (!GlobalVariables.ALLOW_CHEATS) return;
        if (_debugText == null) return;

        Vector3 pos = _gameObject.transform.position;
        pos.z -= 5;

        _debugText.transform.position = pos;
    }

    #endregion

	//2014-05-28 [cash drag]
	private void CreateWhackEffect()
	{
        // Weak devices get no effect object, and PlayWhackEffect checks for null, so attacks there
        // show no chomp.
        if (GlobalVariables.IS_WEAK_DEVICE) {
            return;
        }
		GameObject g = new GameObject();
		g.transform.parent = this._gameObject.transform;
		g.name = "whack Effect";
		GMSprite u = g.AddComponent<GMSprite>();
		u.SetSpriteDetails("SpriteCollections/UI/particles","chomp");
        
		_whackEffect = g.AddComponent<WhackEffect>();
	}

	private void DestroyWhackEffect()
	{
		if(_whackEffect != null){
			GameObject.Destroy(_whackEffect.gameObject);
		}		
	}

	public void PlayWhackEffect(Vector3 pos)
	{
		if(_whackEffect != null)
		{
			// The effect appears 0.2 seconds after the request, so it lands partway into the
			// attack clip.
			_whackEffect.ShowAtWithDelay(pos, 0.2f);
		}
	}

	//2014-05-31 [zombie spawn robustness]
    public void Destroy()
    {
        // DestroyObjects runs first, then the state table is emptied, after which Update and
        // SetState can no longer find a state.
        DestroyObjects();
        _zombieStates.Clear();
    }

    /// <summary>
    /// Clears station links and destroys the whack effect, icon, halo and body. SetFinished calls
    /// this too, so a finished zombie keeps no scene objects. DestroyImmediate removes them within
    /// the same frame rather than at its end.
    /// </summary>
    public void DestroyObjects()
    {
        _station = null;
		_hoveredStation = null;
		
		DestroyWhackEffect();
        if (_queueIcon != null)
        {
            GameObject.DestroyImmediate(_queueIcon.GetGameObject());
            _queueIcon = null;
        }

        if (_patienceHalo != null)
        {
            _patienceHalo.Destroy();
            _patienceHalo = null;
        }

        if (_gameObject != null)
        {
            GameObject.DestroyImmediate(_gameObject);
            _gameObject = null;
        }
    }
}
