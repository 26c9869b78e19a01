/*
 * Fires a one-shot event after a delay. Once started, it adds frame time each unpaused Update and
 * invokes _event when _time is reached. Each instance registers in a shared list at Awake.
 */
using UnityEngine;

public class ScheduledEvent : MonoBehaviour
{

	public float _time;
	public EndTimeEvent _event;
	private float _currentTime;
	private bool _play;
	public bool _paused;
	// Use this for initialization
	void Awake ()
	{
		_paused = false;
		Singleton.GetInstance()._allScheduledEvents.Add(this);
	}
	
	// Use this for initialization
	void Start ()
	{
		_currentTime = 0;
	
	}

	public void StartTimer()
	{
		_currentTime = 0f;
		_play = true;
	}

	public void EndTimer()
	{
		// Jumps straight to the end, so the next unpaused Update fires the event and stops
		// playback.
		_currentTime = _time;
		_play = true;
	}

	public void StopRunEffect()
	{
		_currentTime = 0f;
		_play = false;
		// Fires the event immediately and leaves the timer stopped and rewound.
		if (_event != null)
			_event();
	}

	public bool IsActive()
	{
		return _play;
	}

	// Update is called once per frame
	void Update ()
	{
		if (_play)
		{
			// Paused.
			if (_paused) return;

			_currentTime += Time.deltaTime;
			if (_currentTime >= _time)
			{
				_play = false;
				if (_event != null)
					_event();
					
			}
		}
	}

	public void Stop()
	{
		_play = false;
	}

	public delegate void EndTimeEvent();
}
