/*
 * Cycler moves _currentValue from _maxValue down to _minValue and back, each half taking half of
 * _cycle, then waits _delayPerCycle before the next cycle. _state 0 is the fall, 1 the rise and 2
 * the wait. SetValues and SetSpeed configure it, StartCycle begins it, and callers read GetValue
 * each frame. With _maxCycles above zero it stops after that many cycles and calls _endCycleEvent.
 * ControlledCycler runs the same step from ControlledUpdate and fires _OnPeak each time a fall
 * ends.
 */
using UnityEngine;

public class ControlledCycler : Cycler 
{
	public delegate void CycleEvent();

	public CycleEvent _OnPeak;

	void Update() 
	{

	}



	public void ControlledUpdate() 
	{


		if(!_play)
			return;

		_timer += Time.deltaTime;

		// In state 2 the value holds and only _timer counts, against _halfCycle, which is now the
		// per-cycle delay; a cycle is counted when the next fall starts.
		if(_state > 1)
		{
			if(_timer > _halfCycle)
			{
				SetState(0);
				IncrementCycles();
			}
		}
		else
		{
			_ratio = _timer/_halfCycle;
			if(_ratio > 1f)
				_ratio = 1f;

			_currentValue = Mathf.Lerp(_start, _end, _ratio);

			if(_ratio >= 1f)
			{
				SetState(_state + 1);
			}
		}
	}

	public override void SetState(int state)
	{
		base.SetState(state);

		if(state == 1 && _OnPeak != null)
		{
			_OnPeak();
		}
	}



}
public class Cycler : MonoBehaviour 
{
	public delegate void EndCycleEvent();

	protected float _origValue;
	protected float _minValue = 0.5f;
	protected float _maxValue = 1f;
	protected float _delayPerCycle;

	protected float _currentValue;
	protected float _start;
	protected float _end;

	public float _timer;
	public float _cycle;
	public float _halfCycle = 0.5f;
	protected float _ratio;
	protected int _state;
	protected bool _play;

	public int _maxCycles;
	public int _cycleCounter;

	public EndCycleEvent _endCycleEvent;
	// Use this for initialization
	void Awake () 
	{
		_state = 0;
		_play = false;		
	}

	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{

		if(!_play)
			return;

		_timer += Time.deltaTime;

		if(_state > 1)
		{
			if(_timer > _halfCycle)
			{
				SetState(0);
				IncrementCycles();
			}
		}
		else
		{
			_ratio = _timer/_halfCycle;
			if(_ratio > 1f)
				_ratio = 1f;

			_currentValue = Mathf.Lerp(_start, _end, _ratio);

			if(_ratio >= 1f)
			{
				SetState(_state + 1);
			}
		}
	}

	public float GetValue()
	{
		return _currentValue;
	}

	public bool IsPlaying()
	{
		return _play;
	}

	protected void IncrementCycles()
	{
		// A _maxCycles of zero means the cycle repeats until Stop is called.
		if(_maxCycles != 0)
		{
			_cycleCounter++;
			if(_cycleCounter >= _maxCycles)
			{
				Stop();
			}
		}
	}

	public void StartCycle()
	{
		_play = true;

		SetState(0);
		
		_start = _origValue;
		if(_origValue > _start)
		{
			_halfCycle = (_origValue - _end)/(_start - _end)*_halfCycle;
		}
		
		_cycleCounter = 0;
		_currentValue = _start;
		
	}


	public void Stop()
	{
		_play = false;
		if(_endCycleEvent != null)
			_endCycleEvent();
	}

	public void SetMaxCycles(int max)
	{
		_maxCycles = max;
	}

	public void SetValues(float orig = 1f, float min = 0f, float max = 1f, float delay = 0f)
	{
		_origValue = orig;
		_minValue = min;
		_maxValue = max;
		_delayPerCycle = delay;
	}

	public void SetSpeed(float cycleTime)
	{
		_cycle = cycleTime;
	}

	public virtual void SetState(int state)
	{
		_state = state;
		if(_state == 0)
		{
			_start = _maxValue;
			_end = _minValue;
			// For example, SetSpeed(1.5) gives 0.75 seconds for each half.
			_halfCycle = 0.5f*_cycle;
		}
		else if(state == 1)
		{
			_start = _minValue;
			_end = _maxValue;
			_halfCycle = 0.5f*_cycle;
		}
		else
		{
			_halfCycle = _delayPerCycle;
		}
		_timer = 0f;
	}


	
	
}
