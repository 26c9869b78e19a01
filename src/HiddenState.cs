/*
 * Countdown state that reports WALKING as its type. Start loads the wait from the
 * assistant_entrance_time game constant. Update subtracts each delta and fires _endHiddenState
 * once, when the wait reaches zero.
 */
using UnityEngine;

public class HiddenState  : AssistantState
{
	public EndHiddenState _endHiddenState;
	
	private float _timer = 30f;
	private bool _start = true;
	
	public delegate void EndHiddenState();

	public AssistantStateType GetStateType()
	{
		return AssistantStateType.WALKING;
	}

	public void Start()
	{
		_timer = GMDataManager.GetInstance().GetGameConstant("assistant_entrance_time");
	}

	public void Stop()
	{
		
	}

	/// <summary>
	/// Stops the countdown and drops the callback, so later Updates do nothing.
	/// </summary>
	public void SetAsInactive()
	{
		_start = false;
		_endHiddenState = null;
	}
	
	public void Update(float delta)
	{
		if(_start == false)
			return;
		_timer -= delta;
		if(_timer <= 0f)
		{
			_start = false;
			if(_endHiddenState != null)
				_endHiddenState();
		}
	}

	public void Pause()
	{
	}

	public void Resume()
	{
	}
}
