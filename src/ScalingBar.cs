/*
 * Animates a GMSprite bar's UV width linearly from a start ratio to an end ratio over a given
 * time, then fires an optional callback. StartScale looks up the sprite once and sets up the run,
 * and Update advances it.
 */
using UnityEngine;

public class ScalingBar : MonoBehaviour 
{
	private GMSprite _bar = null;
	public float _start = 0;
	public float _end = 0;
	public float _currentTime = 0;
	public float _timer = 0;
	public bool _play = false;
	public float _delta = 0;
	
	public EndScalingEvent _endScalingEvent = null;
	
	public void StartScale(float startRatio, float endRatio, float time)
	{
		if (_bar == null)
			_bar = gameObject.GetComponent<GMSprite>();
		_start = startRatio;
		_end = endRatio;
		_delta = _end - _start;
		
		_currentTime = 0;
		_timer = time;
		
		_play = true;
		// With equal ratios the width is set at once, and neither Update nor the callback runs.
		if (_start == _end)
		{
			_play = false;
			_bar.SetUVWidth(_end);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (!_play)
			return;
		
		_currentTime += Time.deltaTime;
		// With start 0.2, end 0.8 and time 2, after 1 s the ratio is 0.5 and the width 0.5.
		float ratio = _currentTime / _timer;
		if (ratio >= 1)
		{
			ratio = 1;
			_play = false;
			
			// The callback fires before this frame's final width is written below.
			if (_endScalingEvent != null)
				_endScalingEvent();
		}
		
		// Update bar
		float uvWidth = _start + (ratio*_delta);
		_bar.SetUVWidth(uvWidth);
	}
	
	public delegate void EndScalingEvent();
}
