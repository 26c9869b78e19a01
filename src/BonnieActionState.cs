/*
 * Reports the ACTION state; starting it and updating it do nothing.
 */
using UnityEngine;

public class BonnieActionState : BonnieState{
    public MainCharacter _mainChar;

    public MainCharState GetState(){
        return MainCharState.ACTION;
    }

    public void StartState(){
        
    }

    public void Udpate(float delta){

    }
}
