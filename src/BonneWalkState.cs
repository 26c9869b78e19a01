/*
 * Drives the main character while it walks. Each Udpate call checks whether movement has ended,
 * and in WALK_ATTACK mode it keeps chasing the target zombie. Stopped picks what happens next from
 * _mainChar._moveType: an arrival callback for station or plain walks, or another chase step for
 * zombie and assistant attacks. A chase retargets whenever _refreshTimer runs out or movement
 * halts, and it ends in an attack animation once the target is in range. After that, _attacking
 * blocks further chase steps until StartState runs again. A lost or escaped target sends the
 * character back to IDLE.
 */
using UnityEngine;

public class BonneWalkState : BonnieState{
    public MainCharacter _mainChar;
    public ArrivedEvent _arrivedEvent;
    public ApproachedTargetEvent _approachTargetEvent;
    public delegate void ArrivedEvent();
    public delegate void ApproachedTargetEvent();

    private float _refreshTimer;
    public bool _attacking;
    
    Vector3 _currentPos;
    Vector3 _targetPos;

    public MainCharState GetState(){
        return MainCharState.WALKING;
    }

    public void StartState(){
        // StartState is the only place _attacking is cleared, so a new walk can chase again after
        // an earlier whack.
        _attacking = false;
        _refreshTimer = GlobalVariables.ZOMBIE_CHASE_REFRESH;
    }

    public void Udpate(float delta){
        // When movement has ended in WALK_ATTACK mode, Stopped already runs a chase step, so the
        // check below can run UpdateZombieChase a second time in the same frame.
        if (!_mainChar._moveEntity.IsMoving()){
            Stopped();
        }

        if (_mainChar._moveType == MainChar_MoveType.WALK_ATTACK && !_attacking)
        {
            UpdateZombieChase();
        }
    }

    //** stopped walking
    public void Stopped(){
        if (_mainChar._moveType == MainChar_MoveType.WALK_TO_STATION) {
            if (_arrivedEvent != null)
                _arrivedEvent();
            else
            {
                // Without an arrival callback, the character is reset to IDLE with no move type
                // and no target station.
                Debug.Log("Arrived on station NULL EVENT");
                _mainChar._moveType = MainChar_MoveType.NONE;
                _mainChar._targetStation = null;

                _mainChar.SetState(MainCharState.IDLE);
            }
        }else if (_mainChar._moveType == MainChar_MoveType.WALK_ATTACK){
            if(!_attacking)
                UpdateZombieChase();
        }else if (_mainChar._moveType == MainChar_MoveType.WALK_ATTACK_ASST){
            if(!_attacking)
                UpdateAssistantChase();
        }else{
            // Any other move type, NONE included, counts as reaching a plain target.
            if (_approachTargetEvent != null)
                _approachTargetEvent();
            else
                _mainChar.SetState(MainCharState.IDLE);
        }
    }

    public void UpdateZombieChase(){        
        // With no target zombie the chase cannot continue, so the character goes idle.
        if (_mainChar._targetZombie == null){
            _mainChar.SetState(MainCharState.IDLE);
            _mainChar._moveType = MainChar_MoveType.NONE;

            Debug.Log ("UpdateZombieChase _targetZombie is null, SET TO IDLE");
            return;
        }

        // A zombie counts as escaped once its move-entity y reaches the door-in line from
        // LevelWaypointData.
        if (_mainChar._targetZombie._moveEntity._position.y >= LevelWaypointData.GetInstance().GetDoorInY() ||
            !_mainChar._targetZombie.IsWalking()){ 
            //** target zombie escaped or is not walking
            _mainChar.ResetTargetZombie();
            _mainChar._moveEntity.Stop();
            _mainChar.SetState(MainCharState.IDLE);
            _mainChar._moveType = MainChar_MoveType.NONE;

            Debug.Log ("UpdateZombieChase _targetZombie escpaed or not walking, SET TO IDLE");
            return;
        }

        // This countdown uses Time.deltaTime, not the delta passed to Udpate.
        _refreshTimer -= Time.deltaTime;

        //** if time is up
        if (_refreshTimer <= 0 || !_mainChar._moveEntity.IsMoving()){
            ResetZombieChase();
        }else{
            _currentPos = _mainChar._gameObject.transform.position;
        }

        _targetPos = _mainChar._targetZombie._gameObject.transform.position;
        
        // Zeroing z measures distance in the XY plane only, so (0,0,5) and (3,4,-2) are 5 apart.
        _targetPos.z = 0;
        _currentPos.z = 0;
        float distance = Vector3.Distance(_currentPos, _targetPos);
        
        if (distance <= GlobalVariables.BONNIE_WHACK_RANGE_WORLD){  //** in whack range
            _mainChar.PlayAttackAnimation();
            // Setting _attacking stops further chase steps from both Udpate and Stopped.
            _attacking = true;

            // A whack score of zero adds nothing and shows no cash text.
            if(_mainChar._whackScore > 0){
                LevelManager.GetInstance().AddScore(_mainChar._whackScore, true);
                _mainChar._targetZombie._cashText.SetCashValue(_mainChar._whackScore, 0);
            }
        }
    }

    public void UpdateAssistantChase(){        
        if (_mainChar._targetAssistant == null || 
            _mainChar._targetAssistant._moveEntity._position.y >= LevelWaypointData.GetInstance().GetDoorInY() || 
            _mainChar._targetAssistant._state != AssistantStateType.ZOMBIE_WALK){
            
            // The assistant chase ends when the target is missing, has passed the door line or is
            // no longer in ZOMBIE_WALK.
            _mainChar._targetAssistant = null;
            _mainChar._moveEntity.Stop();
            _mainChar.ResetTargetAssistant();
            _mainChar.SetState(MainCharState.IDLE);
            return;
        }

        _refreshTimer -= Time.deltaTime;

        //** if time is up
        if (_refreshTimer <= 0 || !_mainChar._moveEntity.IsMoving()){
            ResetAssistantChase();
        }
            
        // Unlike the zombie chase, this compares move-entity positions against BONNIE_WHACK_RANGE,
        // not transform positions against BONNIE_WHACK_RANGE_WORLD.
        float distance = Vector2.Distance(_mainChar._moveEntity._position, _mainChar._targetAssistant._moveEntity._position);
        if (distance <= GlobalVariables.BONNIE_WHACK_RANGE){  //** in whack range
            _mainChar._moveEntity.Stop();
            _mainChar.PlayAttackAnimation();
            _attacking = true;
        }
    }

    //** try to target another zombie
    public bool ResetZombieChase(){
        _refreshTimer = GlobalVariables.ZOMBIE_CHASE_REFRESH;
        // The result reports whether a new zombie was targeted. UpdateZombieChase ignores it,
        // while BonnieIdleState uses it to decide whether to start walking.
        return _mainChar.ReTargetZombie();
    }

    public void ResetAssistantChase(){
        _refreshTimer = GlobalVariables.ZOMBIE_CHASE_REFRESH;
        _mainChar.ReTargetAssistant();
    }
}
