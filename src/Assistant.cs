/*
 * Runs one worker character whose level is loaded from the active profile. Level 0 makes it a
 * zombie that cycles through hidden, walking and whacked-leaving states. Level 1 or above makes it
 * a helper tied to a station, with idle, walking and processing states; level 2 is the upgraded
 * look. Stations are queued by ZombiePlacedOnStation or AddStationToClean, CheckTasks takes the
 * front entry and calls GoToStation, ArrivedOnStation starts the work, and EndProcess returns it
 * to IDLE. Update passes each frame's delta to the current state object.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.SocialPlatforms.GameCenter;

public class Assistant : Character
{
  /// <summary>
  /// Key of the active entry in _assistantStates; SetState does nothing when asked for this same
  /// value.
  /// </summary>
  public AssistantStateType _state;
  public AssistantData _data;
  /// <summary>
  /// Filled by SetupStates with either the three zombie states or the three helper states, never
  /// both, so SetState with a key from the other group makes the indexer throw
  /// KeyNotFoundException.
  /// </summary>
  public Dictionary<AssistantStateType, AssistantState> _assistantStates = null;
  /// <summary>
  /// 0 means zombie, 1 means a helper that can still be upgraded, and 2 means upgraded; it is
  /// stored in the profile under _data._ID.
  /// </summary>
  public int _level = 0;
  /// <summary>
  /// Together with _stationNumber this identifies the assigned station; the constructor sets it to
  /// 0 when that pair does not resolve.
  /// </summary>
  public int _stationID = 0;
  public int _stationNumber = 0;
  /// <summary>
  /// The three target fields are set together by GoToStation and cleared to -1 and null when no
  /// waypoint is found.
  /// </summary>
  public int _targetStIndex = -1;
  public int _targetStWaypt = -1;
  public Station _targetStation = null;
  /// <summary>
  /// Set once a hook accepts this entity, so later GetHook calls return at once.
  /// </summary>
  public bool _taken = false;
  /// <summary>
  /// Queue of station indices into StationManager._stationList, without duplicates, consumed one
  /// entry per CheckTasks call.
  /// </summary>
  private List<int> _workStations;
  /// <summary>
  /// Stays null except for level 1 assistants; see CreateUpgradeArrow.
  /// </summary>
  private UpgradeArrow _upgradeArrow = null;

  public Assistant(AssistantData adata)
  {
    _data = adata;
    _level = PlayerDataManager.GetInstance().GetActiveProfile().GetAssistant(_data._ID);
    _stationID = PlayerDataManager.GetInstance().GetActiveProfile().GetAssistantAssignment(_data._ID);
    _stationNumber = PlayerDataManager.GetInstance().GetActiveProfile().GetAssistantAssignmentStNumber(_data._ID);
    Station initialStation = StationManager.GetInstance().GetStation(_stationID, _stationNumber);
    // With no resolvable station the "assistant3" sprite set is kept; an assignment found as (2,
    // 1) gives "assistant2" instead.
    if (initialStation == null)
      _stationID = 0;
    _workStations = new List<int>();
    _targetStation = null;
    _taken = false;
    string animation = "assistant3";
    if (initialStation != null)
      animation = "assistant" + _stationID;
    _spriterAnimation = new SpriterAnimatedSprite(animation, "assistant_images");
    _spriterAnimation.SetParent(_gameObject);
    _gameObject.name = "Assistant-" + Language.Get("ASSISTANT" + _data._ID);
    // SnapOnStation sets the position through _moveEntity and refreshes the hitbox, so the move
    // entity has to exist before it runs.
    CreateMoveEntity();
    CreateShadow();
    SetupStates();
    if (initialStation != null)
      SnapOnStation(initialStation);
    CreateUpgradeArrow();
  }

  public void CreateMoveEntity()
  {
    _moveEntity = _gameObject.AddComponent<MoveableEntity>();
    _moveEntity._entityDirectionUpdated = UpdateAnimation;
    _moveEntity._speed = _data._walkSpeed;
    _moveEntity._withLayerAdjust = true;
    // Placeholder position, used until SnapOnStation or StartEntrance places the character.
    _moveEntity.SetPosition(800, 800);
    _moveEntity._checkDoor = true;
    SetupHitBox(75, 90);
    // Movement direction maps to a clip name, with left and right sharing one side clip;
    // ReloadSpriterAnimations swaps in the _u variants for upgraded assistants.
    _directionAnimations.Clear();
    _directionAnimations.Add(Direction.STOP, "idle");
    _directionAnimations.Add(Direction.DOWN, "walk_front");
    _directionAnimations.Add(Direction.UP, "walk_back");
    _directionAnimations.Add(Direction.LEFT, "walk_side");
    _directionAnimations.Add(Direction.RIGHT, "walk_side");
    _paused = false;
    Singleton.GetInstance()._allCharacters.Add(this);
  }

  public void SetupStates()
  {
    if (_assistantStates == null)
      _assistantStates = new Dictionary<AssistantStateType, AssistantState>();
    _assistantStates.Clear();
    // Seeded to WALKING, which neither group starts in, so the following SetState(IDLE) or
    // SetState(HIDDEN) is not skipped by SetState's equality check and the state's Start() runs.
    _state = AssistantStateType.WALKING;
    if (IsZombie())
    {
      HiddenState hidden = new HiddenState();
      // When hiding ends, the zombie re-enters the level through StartEntrance.
      hidden._endHiddenState = StartEntrance;
      _assistantStates.Add(AssistantStateType.HIDDEN, hidden);
      ZombieWalkState walk = new ZombieWalkState();
      walk._assistant = this;
      _assistantStates.Add(AssistantStateType.ZOMBIE_WALK, walk);
      WhackedLeaveState leave = new WhackedLeaveState();
      leave._assistant = this;
      _assistantStates.Add(AssistantStateType.WHACKED_LEAVING, leave);
      SetState(AssistantStateType.HIDDEN);
    }
    else
    {
      AssistantIdleState idle = new AssistantIdleState();
      idle._assistant = this;
      _assistantStates.Add(AssistantStateType.IDLE, idle);
      AssistantProcessState process = new AssistantProcessState();
      process._assistant = this;
      _assistantStates.Add(AssistantStateType.PROCESSING, process);
      AssistantWalkState walk = new AssistantWalkState();
      walk._assistant = this;
      _assistantStates.Add(AssistantStateType.WALKING, walk);
      SetState(AssistantStateType.IDLE);
    }
  }

  public void CreateUpgradeArrow()
  {
    // Only level 1 gets an arrow. It is parented to the character so it moves with it, and it
    // starts hidden.
    if (_level != 1)
      return;
    GameObject upArrow = (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/GameElements/UpgradeArrow"));
    upArrow.name = "upgradeArrow";
    upArrow.transform.parent = _gameObject.transform;
    _upgradeArrow = upArrow.GetComponent<UpgradeArrow>();
    HideArrow();
  }

  public void DestroyUpgradeArrow()
  {
    HideArrow();
    if (_upgradeArrow != null)
      GameObject.DestroyImmediate(_upgradeArrow.gameObject);
    _upgradeArrow = null;
  }

  public void ShowArrow()
  {
    if (_upgradeArrow == null)
      return;
    // The level is checked again because it may have changed since the arrow was created.
    if (!IsUpgradeable())
      return;
    _upgradeArrow.SetBasePosition(_gameObject);
    _upgradeArrow.SetVisible(true);
  }

  public void HideArrow()
  {
    if (_upgradeArrow == null)
      return;
    _upgradeArrow.SetVisible(false);
  }

  public bool IsUpgradeable()
  {
    return _level == 1;
  }

  public bool IsUpgraded()
  {
    return _level == 2;
  }

  public bool UpgradeAssistant()
  {
    // Order: set the level, deduct the cost, refresh the HUD money, save the new level, then
    // update any open collection window.
    if(AllowUpgrade())
    {
      _level = 2;
      AssistantUpgradeData upgradeData = UpgradeManager.GetInstance().GetAssistantData(_data._ID);
      PlayerDataManager.GetInstance().GetActiveProfile()._money -= upgradeData._cost;
      UpgradeHud uphud = (UpgradeHud)UIManager.GetInstance().GetWindow(UI_Type.UPGRADE_HUD);
      uphud.SetMoney(PlayerDataManager.GetInstance().GetActiveProfile()._money);
      PlayerDataManager.GetInstance().GetActiveProfile().SaveAssistant(_data._ID, _level);
      HideArrow();
      Window win = UIManager.GetInstance().GetWindow(UI_Type.ASSISTANT_WINDOW);
      if(win != null)
      {
        AssistantCollectionWindow acw = (AssistantCollectionWindow)win;
        acw.UpdateForAssistantUpgrade(this);
      }
      Station atStation = StationManager.GetInstance().GetStation(_stationID, _stationNumber);
      // The idle_u clip is played through the manager on the assigned station.
      AssistantManager.GetInstance().PlayAssistantSpriterAnim(atStation, "idle_u");
      return true;
    }
    return false;
  }

  public bool AllowUpgrade()
  {
    if (!IsUpgradeable()) return false;
    AssistantUpgradeData upgradeData = UpgradeManager.GetInstance().GetAssistantData(_data._ID);
    if (upgradeData == null)
      return false;
    int DonutCount = PlayerDataManager.GetInstance().GetActiveProfile()._money;
    // The cost may equal the balance; for example, a cost of 50 with 50 money is allowed.
    if (upgradeData._cost <= DonutCount) return true;
    return false;
  }

  public void ReloadSpriterAnimations()
  {
    _stationID = PlayerDataManager.GetInstance().GetActiveProfile().GetAssistantAssignment(_data._ID);
    _stationNumber = PlayerDataManager.GetInstance().GetActiveProfile().GetAssistantAssignmentStNumber(_data._ID);
    // Re-reads the assignment and rebuilds the sprite for the current station; when no station
    // resolves it only logs, and the old sprite and clip map stay.
    Station initialStation = StationManager.GetInstance().GetStation(_stationID, _stationNumber);
    if (initialStation != null)
    {
      GameObject.DestroyImmediate(_spriterAnimation._gameObject);
      string animation = "assistant" + _stationID;
      _spriterAnimation = new SpriterAnimatedSprite(animation, "assistant_images");
      _spriterAnimation.SetParent(_gameObject);
      _spriterAnimation._gameObject.transform.localPosition = Vector3.zero;
      // Non-upgraded assistants keep the clip map they already have.
      if (IsUpgraded())
      {
        _directionAnimations.Clear();
        _directionAnimations.Add(Direction.STOP, "idle_u");
        _directionAnimations.Add(Direction.DOWN, "walk_front_u");
        _directionAnimations.Add(Direction.UP, "walk_back_u");
        _directionAnimations.Add(Direction.LEFT, "walk_side_u");
        _directionAnimations.Add(Direction.RIGHT, "walk_side_u");
      }
      SetVisible(true);
      ForcePlayAnimation(_directionAnimations[Direction.STOP]);
    }
    else
      Debug.LogError("NO Assistant station assigned");
  }

  public bool IsAssistant()
  {
    return _level > 0;
  }

  public bool IsZombie()
  {
    return _level == 0;
  }

  public bool HitTest(float x, float y)
  {
    if (_hitBox == null)
      return false;
    return _hitBox.HitTest(x, y);
  }

  public bool IsAssignedToStation()
  {
    Station target = StationManager.GetInstance().GetStation(_stationID, _stationNumber);
    return target != null;
  }

  public void SetState(AssistantStateType state)
  {
    // Asking for the current state again does not restart it.
    if (_state == state)
      return;
    _state = state;
    _assistantStates[_state].Start();
    if (_state == AssistantStateType.HIDDEN)
      SetVisible(false);
  }

  public void StartEntrance()
  {
    Vector2 pos = LevelWaypointData.GetInstance().GetExitPos();
    // The spawn point is pushed 50 units further from x = 512 on whichever side it lies; an exit
    // at x 900 becomes 950, and x 100 becomes 50.
    if (pos.x > 512)
      pos.x += 50;
    else
      pos.x -= 50;
    _moveEntity.SetPosition(pos.x, pos.y);
    _moveEntity.SetRandomPath();
    SetState(AssistantStateType.ZOMBIE_WALK);
    SetVisible(true);
  }

  public void ZombieExit()
  {
    _moveEntity.Stop();
    SetState(AssistantStateType.HIDDEN);
    // SetAsInactive is still called when the assistant was already HIDDEN, even though Start() is
    // then skipped.
    HiddenState hidden = (HiddenState)_assistantStates[_state];
    hidden.SetAsInactive();
  }

  public void Update(float delta)
  {
    // Base character update first, then the state logic; UpgradeUpdate runs only the base part.
    Update();
    _assistantStates[_state].Update(delta);
  }

  public void UpgradeUpdate()
  {
    Update();
  }

  public void ZombiePlacedOnStation(Station st)
  {
    int index = st._index;
    // A station is queued only if it reports a zombie ready for assistant processing.
    if (!st.HasZombieForAsstProcessing())
      return;
    if (!_workStations.Contains(index))
      _workStations.Add(index);
  }

  public void AddStationToClean(Station st)
  {
    int index = st._index;
    if (!_workStations.Contains(index))
      _workStations.Add(index);
  }

  public void CheckTasks()
  {
    // Handles at most one queued station per call, and the front entry is removed in every branch,
    // whether or not a walk started.
    if (_workStations.Count <= 0) return;
    int index = _workStations[0];
    Station reqStation = StationManager.GetInstance()._stationList[index];
    // The main character already has this station as a task, so the entry is dropped.
    if (Singleton.GetInstance()._mainCharacter.HasTaskedStation(reqStation))
    {
      _workStations.RemoveAt(0);
      return;
    }
    
    bool success = false;
    // A station that has neither a zombie ready for processing nor a mess is dropped without a
    // walk or a log.
    if (reqStation.HasZombieForProcessing())
    {
      success = GoToStation(reqStation);
    }
    else if (reqStation._messy)
    {
      success = GoToStation(reqStation);
    }
    if (!success)
      Debug.Log("Failed going to station: " + reqStation._index);
    _workStations.RemoveAt(0);
  }

  public bool GoToStation(Station st)
  {
    // Picks the waypoint nearest in straight-line distance; if that is the main character's
    // focused waypoint, it takes the first other one in the list.
    List<int> waypoints = st.GetWaypoints();
    int closestWaypt = -1;
    float closestDist = 99999.9f;
    Vector2 ourPos = _moveEntity._position;
    int focusPt = Singleton.GetInstance()._mainCharacter.GetFocusedWaypoint();
    for (int i = 0; i < waypoints.Count; i++)
    {
      Vector2 potPos = Map.GetInstance().GetPositionFromID(waypoints[i]);
      float dist = Vector2.Distance(ourPos, potPos);
      if (dist < closestDist)
      {
        closestDist = dist;
        closestWaypt = waypoints[i];
      }
    }
    // Example: waypoints [4, 7], with 4 nearest and focus 4, give 7; a single waypoint equal to
    // the focus is still used.
    if ((focusPt != -1) && (closestWaypt == focusPt))
    {
      for (int i = 0; i < waypoints.Count; i++)
      {
        if (focusPt != waypoints[i])
        {
          closestWaypt = waypoints[i];
          break;
        }
      }
    }
    // A station with no waypoints leaves closestWaypt at -1, so the targets are cleared and false
    // is returned.
    if (closestWaypt != -1)
    {
      _moveEntity.SetPath(closestWaypt);
      _targetStation = st;
      SetState(AssistantStateType.WALKING);
      _targetStIndex = st._index;
      _targetStWaypt = closestWaypt;
      return true;
    }
    else
    {
      _targetStIndex = -1;
      _targetStWaypt = -1;
      _targetStation = null;
      Debug.Log("Go to station FAILED");
    }
    return false;
  }

  public void BonnieWhacked()
  {
    // Movement is stopped and paused, and "hit" plays once with EndWhackAnimation as its
    // completion callback.
    _moveEntity.Stop();
    _moveEntity._paused = true;
    SpriterAnimatedSprite.AnimationCompleteDelegate hitEnd = EndWhackAnimation;
    PlayAnimation("hit", hitEnd, true);
  }

  public void EndWhackAnimation()
  {
    // The callback is cleared so it does not fire again when the dazed clip ends.
    _spriterAnimation.animationCompleteDelegate = null;
    PlayAnimation("dazed");
    Debug.Log("Need crane here");
    SetState(AssistantStateType.WHACKED_LEAVING);
  }

  public void GetHook()
  {
    if (_taken)
      return;
    // Hook sequence: claim the hook only if it is available and accepts this entity, then make its
    // hidden event call Hidden.
    if (StationManager.GetInstance()._hook.IsAvailable())
    {
      bool ret = StationManager.GetInstance()._hook.SetTarget(_moveEntity);
      if (ret)
      {
        StationManager.GetInstance()._hook._targetTakenEvent = null;
        StationManager.GetInstance()._hook._targetHiddenEvent = Hidden;
        _taken = true;
       
      }
    }
  }

  public void Hidden()
  {
    SetState(AssistantStateType.HIDDEN);
    SetVisible(false);
  }

  public void SnapOnStation(Station st)
  {
    AssistantPlatform platform = StationManager.GetInstance().GetPlatform(st._ID);
    if (platform != null)
    {
      platform.PositionAssistant(this);
    }
    else
    {
      List<int> waypoints = st.GetWaypoints();
      // Without a platform or waypoints it returns before the hitbox update.
      if (waypoints.Count <= 0) return;
      Vector2 pos = LevelWaypointData.GetInstance().GetWaypoint(waypoints[0]).GetPosition();
      _moveEntity.SetPosition(pos.x, pos.y);
    }
    UpdateHitbox();
  }

  public void ArrivedOnStation()
  {
    if (_targetStation == null)
    {
      SetState(AssistantStateType.IDLE);
      return;
    }
    bool success = false;
    // Processing is tried first; cleaning is tried only for levels above 1.
    if (_targetStation.StartAssistantProcessing(this))
    {
      success = true;
    }
    else if (_level>1 && _targetStation.StartAssistantCleaning(_data._ID))
    {
      success = true;
    }

    if (success)
    {
      // The character turns right when the station lies to its right, otherwise it keeps its
      // facing.
      if (_targetStation._gameObject.transform.position.x > _gameObject.transform.position.x)
        TurnRight();
      PlayWorkAnimation();
      SetState(AssistantStateType.PROCESSING);
    }
    else
    {
      SetState(AssistantStateType.IDLE);
    }
  }

  public void EndProcess()
  {
    if(IsUpgraded())
      PlayAnimation("idle_u");
    else
      PlayAnimation("idle");
    SetState(AssistantStateType.IDLE);
    // The manager is asked to move away from the main character's focused waypoint.
    AssistantManager.GetInstance().MoveAwayFromPoint(Singleton.GetInstance()._mainCharacter.GetFocusedWaypoint());
  }

  public void PlayWorkAnimation()
  {
    string anim = "work";
    if (IsUpgraded())
      anim = "work_u";
    // A messy station plays the work clip with no completion callback; otherwise EndProcess runs
    // when the clip ends.
    if (_targetStation._messy)
    {
      ForcePlayAnimation(anim);
    }
    else
    {
      SpriterAnimatedSprite.AnimationCompleteDelegate endProc = EndProcess;
      ForcePlayAnimation(anim, endProc);
    }
  }

  public void Destroy()
  {
    GameObject.Destroy(_gameObject);
  }
}
