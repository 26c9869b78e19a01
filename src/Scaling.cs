/*
 * Pulses an object's uniform scale between a minimum and a maximum over _scaleSpeed seconds,
 * optionally looping. Each instance adds itself to a list on the Singleton in Awake. ScaleUp and
 * ScaleDown choose a direction and convert the elapsed time so a reversal resumes from the current
 * scale. Update interpolates and settles at the end. In loop mode the settled branch waits one
 * more full duration, then flips direction.
 */
using UnityEngine;

public class Scaling : MonoBehaviour 
{
	public float _maxScale = 1.05f;
	public float _minScale = 1.0f;
	public float _scaleSpeed = 0.25f;
	public bool _loop = false;
	public bool _paused = false;
	
	private float _timer = 0;
	private bool _play = false;
	private ScaleObjState _state = ScaleObjState.NORMAL;
	
	// Use this for initialization
	void Awake () 
	{
		_paused = false;
		Singleton.GetInstance()._allScalings.Add(this);
	}
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (!_play || _paused)
			return;
		
		// Update timer
		_timer += Time.deltaTime;
		// Clamping keeps the ratios below within 0..1.
		if (_timer >= _scaleSpeed)
			_timer = _scaleSpeed;

		// Scale up
		if (_state == ScaleObjState.SCALEUP)
		{
			float ratio = _timer / _scaleSpeed;
			float currentScale = Mathf.Lerp(_minScale, _maxScale, ratio);
			gameObject.transform.localScale = new Vector3(currentScale, currentScale, currentScale);
			
			if (ratio >= 1)
			{
				_state = ScaleObjState.SCALED_UP;
				_timer = 0;
				if (!_loop)
					_play = false;
			}
			
		}
		else if (_state == ScaleObjState.SCALEDOWN)
		{
			// The ratio runs from 1 down to 0, so the same Lerp carries the scale from max back to
			// min.
			float ratio = 1 - (_timer / _scaleSpeed);
			float currentScale = Mathf.Lerp(_minScale, _maxScale, ratio);
			gameObject.transform.localScale = new Vector3(currentScale, currentScale, currentScale);
			
			if (ratio <= 0)
			{
				_state = ScaleObjState.NORMAL;
				_timer = 0;
				if (!_loop)
					_play = false;
			}
		}
		else
		{
			// Insurance measure in case scale is interrupted
			if (_timer >= _scaleSpeed)
			{
				if (_state == ScaleObjState.SCALED_UP)
					_state = ScaleObjState.SCALEDOWN;
				else
					_state = ScaleObjState.SCALEUP;
				
				_timer = 0;
				if (!_loop)
					_play = false;
			}
		}
	}
	
	public void StartScale()
	{
		_play = true;
	}
	
	public void ScaleUp()
	{
		// Already rising or at the top; a looping object is only resumed.
		if (IsScalingUp())
		{
			// If looping, start scaling again
			if (_loop)
			{
				StartScale();
			}
			return;
		}
		
		if (_state==ScaleObjState.NORMAL)
			_timer = 0;
		else
			_timer = _scaleSpeed - _timer;

		_state = ScaleObjState.SCALEUP;
		StartScale();
	}
	
	public bool IsScalingUp()
	{
		return (_state==ScaleObjState.SCALEUP || _state==ScaleObjState.SCALED_UP);
	}
	
	public void ScaleDown()
	{
		if (IsScalingDown())
		{
			return;
		}
		
		// Reaching here means SCALEUP or SCALED_UP. A full-size object starts from zero, while a
		// mid-rise one mirrors its elapsed time.
		if (_state==ScaleObjState.SCALED_UP)
			_timer = 0;
		else
			_timer = _scaleSpeed - _timer;
				
		_state = ScaleObjState.SCALEDOWN;
		StartScale();
	}
	
	public bool IsScalingDown()
	{
		return (_state==ScaleObjState.NORMAL || _state==ScaleObjState.SCALEDOWN);		
	}
	
	public void SetLoop(bool val)
	{
		_loop = val;
		// Turning looping on also starts playback; turning it off does not stop the current pass.
		if (val)
		{
			StartScale();
		}
	}
}
