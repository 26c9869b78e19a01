/*
 * Assistant state that only reports AssistantStateType.PROCESSING; each lifecycle hook, Update
 * included, has an empty body.
 */
using UnityEngine;

public class AssistantProcessState : AssistantState
{
    public Assistant _assistant;

    public AssistantStateType GetStateType()
    {
        return AssistantStateType.PROCESSING;
    }

    public void Start()
    {
        
    }

    public void Stop()
    {
        
    }

    public void Update(float delta)
    {
        
    }

    public void Pause()
    {
    }

    public void Resume()
    {
    }
}
