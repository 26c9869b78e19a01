using UnityEngine;

/// <summary>
/// Counts the frame time up to a fixed duration.
/// </summary>
public class CountdownTimerUtil
{
	private float _time;
	private float _polledTime;

	public CountdownTimerUtil(float time)
	{
		_time = time;
		_polledTime = 0f;
	}

	public void Update()
	{
		_polledTime += Time.deltaTime;
	}

	public bool HasElapsed()
	{
		return _polledTime >= _time;
	}

	public float GetPolledTime()
	{
		return _polledTime;
	}

	/// <summary>
	/// Elapsed share of the duration, from 0 to 1; a zero duration counts as elapsed.
	/// </summary>
	public float GetRatio()
	{
		if (_time <= 0f)
		{
			return 1f;
		}
		return Mathf.Clamp01(_polledTime / _time);
	}

	public void EndTimer()
	{
		_polledTime = _time;
	}
}
