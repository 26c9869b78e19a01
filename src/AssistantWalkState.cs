/*
 * Walking assistant state: each Update polls the assistant's MoveableEntity. Once the entity
 * reports it is not moving, the state calls ArrivedOnStation, and it calls it again on later
 * updates while the entity stays still.
 */
using UnityEngine;

public class AssistantWalkState : AssistantState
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
        if(_assistant._moveEntity.IsMoving() == false)
        {
            _assistant.ArrivedOnStation();
        }
    }

    public void Pause()
    {
    }

    public void Resume()
    {
    }
}
