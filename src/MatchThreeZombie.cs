using UnityEngine;

/// <summary>
/// One mini zombie of the chase, shown by two sprites: one beside the maniac, where it defends
/// him, and one on the heroes' vehicle, where it attacks. Its single timer counts down the current
/// state and calls _OnTimerEnded once when it runs out; the manager then decides the next state.
/// </summary>
public class MatchThreeZombie
{
	public enum State
	{
		HIDDEN,
		DEFENDING,
		ATTACKING
	}
	
	public delegate void MatchThreeZombieEvent(MatchThreeZombie zombie);
	
	public MatchThreeZombieEvent _OnTimerEnded;
	
	private GameObject _maniacMiniZombie;
	private GameObject _heroMiniZombie;
	
	private State _currentState;
	private float _timeLeft;
	private bool _timerRunning;
	
	public MatchThreeZombie(GameObject maniacMiniZombie, GameObject heroMiniZombie)
	{
		_maniacMiniZombie = maniacMiniZombie;
		_heroMiniZombie = heroMiniZombie;
		SetState(State.HIDDEN);
	}
	
	public State CurrentState
	{
		get { return _currentState; }
	}
	
	/// <summary>
	/// Shows the sprite of the new state and stops the timer: a zombie sent back into hiding must
	/// not fire its old countdown, and the other states are always followed by Reset.
	/// </summary>
	public void SetState(State state)
	{
		_currentState = state;
		_timerRunning = false;
		
		_maniacMiniZombie.SetActive(state == State.DEFENDING);
		_heroMiniZombie.SetActive(state == State.ATTACKING);
	}
	
	/// <summary>
	/// Starts the countdown again from time seconds.
	/// </summary>
	public void Reset(float time)
	{
		_timeLeft = time;
		_timerRunning = true;
	}
	
	public void Update(float delta)
	{
		if (!_timerRunning)
		{
			return;
		}
		
		_timeLeft -= delta;
		if (_timeLeft <= 0)
		{
			// Stopped before the call, so a Reset from the listener starts a fresh countdown.
			_timerRunning = false;
			_timeLeft = 0;
			if (_OnTimerEnded != null)
			{
				_OnTimerEnded(this);
			}
		}
	}
}
