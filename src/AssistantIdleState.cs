/*
 * Idle assistant state: each Update asks the assigned _assistant to check its tasks, and the other
 * lifecycle hooks do nothing.
 */
using UnityEngine;

public class AssistantIdleState : AssistantState
{
    public Assistant _assistant;

    public AssistantStateType GetStateType()
    {
        return AssistantStateType.IDLE;
    }

    public void Start()
    {
        
    }

    public void Stop()
    {
        
    }

    public void Update(float delta)
    {
        _assistant.CheckTasks();
    }

    public void Pause()
    {
    }

    public void Resume()
    {
    }
}
