/*
 * Walking-type state for a whacked assistant: each Update calls GetHook on the assistant for as
 * long as its _taken flag stays false.
 */
using UnityEngine;

public class WhackedLeaveState : AssistantState
{
    public Assistant _assistant;

    public AssistantStateType GetStateType()
    {
        return AssistantStateType.WALKING;
    }

    public void Start()
    {
    }

    public void Stop()
    {
        
    }

    public void Update(float delta)
    {
        if(_assistant._taken==false)
        {
            _assistant.GetHook();
        }
    }

    public void Pause()
    {
    }

    public void Resume()
    {
    }
}
