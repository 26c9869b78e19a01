/*
 * Sweeps an object's local Z rotation from a start angle to an end angle at a set angular speed.
 * After the sweep it waits a cycle delay, snaps back to the start and sweeps again. Callers set
 * the limits, speed and delay first, then begin with StartRotation, or with StartRotationAt or
 * StartCurrent to resume part way. Each of these recomputes the sweep duration from the current
 * limits and speed.
 */
using UnityEngine;

public class PartialRotation : MonoBehaviour 
{
	private float _startAngle = 0;
	private float _endAngle = 0;
	private float _currentAngle = 0;
	private float _speedAngle = 5.0f;
	private bool _active = false;
	private float _cycleDelay = 0;
	private float _rotateTime = 1.0f;
	private float _timer = 0;
	
	// Use this for initialization
	void Awake () 
	{
		_startAngle = 0;
		_endAngle = 0;
		_currentAngle = 0;
		_active = false;
		_speedAngle = 5.0f;
		_cycleDelay = 0;
		_rotateTime = 1.0f;
		_timer = 0;
	}
	
	public void SetAngleLimits(float start, float end)
	{
		_startAngle = start;
		_endAngle = end;
	}
	
	public void SetSpeed(float speed)
	{
		_speedAngle = speed;
	}
	
	public void SetCycleDelay(float delay)
	{
		_cycleDelay = delay;
	}
	
	public void StartRotation()
	{
		InitializeStartVariables();		
		SetRotation(_startAngle);
	}
	
	public void StartCurrent()
	{
		Quaternion currentRot = gameObject.transform.localRotation;
		float currentZ = currentRot.eulerAngles.z;
		
		// eulerAngles.z comes back in 0..360, so values above 180 are mapped to negatives; 350
		// becomes -10, which lets limits straddle zero.
		if (currentZ > 180)
			currentZ = -360 + currentZ;
		
		StartRotationAt(currentZ);
	}
	
	public void StartRotationAt(float rotation)
	{
		// Get the local ratio
		float allRange = Mathf.Abs(_endAngle - _startAngle);
		float localRange = Mathf.Abs(rotation - _startAngle);
		
		InitializeStartVariables();
		// Must follow InitializeStartVariables, which zeroes the timer. With start 0, end 90,
		// rotation 30 and a 2 s sweep, the timer starts at 2*30/90 ≈ 0.67 s, one third of the way.
		_timer = _rotateTime * localRange / allRange;
		
		SetRotation(rotation);
	}
	
	public void InitializeStartVariables()
	{
		_timer = 0;
		_active = true;
		// Sweep duration is the angular distance over the speed. For example, 0 to 90 degrees at
		// 45 per second takes 2 s.
		_rotateTime = Mathf.Abs((_endAngle - _startAngle) / _speedAngle);
	}
	
	public void SetRotation(float rotation)
	{
		_currentAngle = rotation;
		gameObject.transform.localRotation = Quaternion.AngleAxis(rotation, new Vector3(0,0,1));
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (!_active)
			return;
		
		float oldTimer = _timer;
		_timer += Time.deltaTime;
		
		// Rotate
		if (oldTimer < _rotateTime)
		{
			float ratio = _timer / _rotateTime;
			if (ratio > 1)
				ratio = 1;
			float currentAngle = Mathf.Lerp(_startAngle, _endAngle, ratio);
			SetRotation(currentAngle);
		}
		// Start rotating after the time expires
		else if (_timer > _rotateTime + _cycleDelay)
		{
			// Restart
			StartRotation();
		}
	}
}
