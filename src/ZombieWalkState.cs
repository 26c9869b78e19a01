/*
 * Zombie wandering state: for _walkTime seconds the assistant takes a new random path whenever it
 * stops. When the time runs out it calls GoToExit. On later updates, or from the start if
 * _walkTime is not positive, it calls ZombieExit whenever the mover is idle.
 */
using UnityEngine;

public class ZombieWalkState : AssistantState
{
	public Assistant _assistant;
	private float _timeLimit;

    public AssistantStateType GetStateType()
	{
		return AssistantStateType.WALKING;
	}
	
	public void Start()
	{
		_timeLimit = _assistant._data._walkTime;
	}
	
	public void Stop()
	{
		
	}
    
    public void Update(float delta)
    {
        _assistant._spriterAnimation.Update();
		if(_timeLimit > 0)
		{
			_timeLimit -= delta;
			if(_timeLimit <= 0)
			{
				_assistant.GoToExit();
			}
			else
			{
				if(_assistant._moveEntity.IsMoving() == false)
				{
					_assistant._moveEntity.SetRandomPath();
				}
			}
		}
		else
		{
			if(_assistant._moveEntity.IsMoving() == false)
			{
				_assistant.ZombieExit();
			}
		}
    }

    public void Pause()
    {
    }

    public void Resume()
    {
    }
}
