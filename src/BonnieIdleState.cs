/*
 * Keeps the main character idle, playing a random idle animation every few delta units. It
 * switches to WALKING when a zombie can be retargeted or movement starts, and calls GoToTask when
 * tasks are queued.
 */
using UnityEngine;

public class BonnieIdleState : BonnieState{
    public MainCharacter _mainChar;
    float _changeIdleAnim;

    public MainCharState GetState(){
        return MainCharState.IDLE;
    }

    public void StartState(){
        ResetTimer();
    }

    public void ResetTimer(){
        // Random.value lies in [0,1], so this gives 2, 3, 4 or 5, and gives 6 only when the value
        // is exactly 1.
        _changeIdleAnim = Mathf.Floor(Random.value * 4) + 2;
    }
    

    public void Udpate(float delta){
        _changeIdleAnim -= delta;
        if (_changeIdleAnim <= 0){
            ResetTimer();
            _mainChar.PlayRandomIdleAnimation();
        }

        if(_mainChar._targetZombie != null){
            if(_mainChar.ReTargetZombie()){
                _mainChar.SetState(MainCharState.WALKING);
                _mainChar._moveType = MainChar_MoveType.WALK_ATTACK;
            }
        }
        
        if (_mainChar._moveEntity.IsMoving()){
            _mainChar.SetState(MainCharState.WALKING);
        }else if (_mainChar._taskQueue.HasTasks()){
            _mainChar.GoToTask();
        }
    }
}
