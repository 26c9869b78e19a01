using UnityEngine;

/// <summary>
/// Spins about Z, starting from the current angle; a speed above the base speed drops by the
/// deceleration every frame, not per second.
/// </summary>
public class Rotation : MonoBehaviour 
{
	public float _speed = 0;
	public float _baseSpeed = 0;
	public float _decceleration = 0;
	public float _angle = 0;
	public float _direction = -1;
	private bool _play;
	
	// Use this for initialization
	void Awake () 
	{
		_speed = 5;
		_baseSpeed = 5;
		_decceleration = 2f;
		_direction = -1;
		
		// Get the starting angle
		Quaternion currentRot = gameObject.transform.localRotation;
		// Negated because the angle is applied with direction -1 by default, so the first frame
		// matches the current rotation.
		_angle = -currentRot.eulerAngles.z;
	}
	
	public void ResetSpeed()
	{
		// Burst speed that Update lowers back to the base speed.
		_speed = 180;
	}
	
	public void StartRotation()
	{
		// Play the animation
		_play = true;
		
		ResetSpeed();
	}
	
	public void StartRotationConstantSpeed(float speed)
	{		
		// Play the animation
		_play = true;
		_baseSpeed = speed;
		_decceleration = speed;
		_speed = speed;
	}
	
	public void Stop()
	{
		_play = false;	
	}
	
	public void ReverseDirection()
	{
		_direction = _direction * -1f;
	}
	
	
	// Update is called once per frame
	void Update () 
	{
		if (!_play)
			return;
		
		// Update the angle
		_angle += (_speed * Time.deltaTime);

		// Limit variables
		float max = 360;
		// Keeps the angle within (-360, 360) so it does not grow without bound.
		if (_angle >= max)
			_angle -= max;
		if (_angle <= -max)
			_angle += max;
		
		// Update the rotation
		gameObject.transform.localRotation = Quaternion.AngleAxis(_direction * _angle, new Vector3(0,0,1));
		
		// decel
		if (_speed > _baseSpeed)
		{
			_speed -= _decceleration;
			if (_speed < _baseSpeed)
				_speed = _baseSpeed;
		}
	}
}
