/*
 * Drops a cage sprite from a fixed height onto a target point, then fades it out, firing
 * _cageDroppedEvent once partway through the fade. ShowAt starts the drop only from HIDDEN and
 * returns false otherwise; Update then runs ENTERING, then FADEOUT, and returns to HIDDEN.
 */
using UnityEngine;

public class Cage : MonoBehaviour 
{

	public delegate void CageDroppedEvent();

	const float _DROP_SPEED = 5f;
	const float _FADE_SPEED = 0.25f;

	CageState _state;
	GMSprite _sprite;
	float _timer;
	float _time;
	float _ratio;
	Vector3 _start;
	Vector3 _target;

	public CageDroppedEvent _cageDroppedEvent;

	void Awake()
	{
		_sprite = gameObject.GetComponent<GMSprite>();
		_sprite.SetVisible(false);
		_timer = 0f;
		_state = CageState.HIDDEN;
	}

	void Start () 
	{
	
	}

	public bool ShowAt(Vector3 target)
	{
		if(_state != CageState.HIDDEN)
			return false;

		_target = target;
		_target.y += 0.05f;
		_target.z -= 0.5f;
		
		_start = _target;
		_start.y = 1.2f;
		
		_timer = 0f;
		// Drop time is distance over _DROP_SPEED: for a target y of 0.05, the adjusted y is 0.1,
		// so the cage falls 1.1 units in 0.22 seconds.
		_time = (_start.y - _target.y)/_DROP_SPEED;
		
		_state = CageState.ENTERING;
		_sprite.SetAlpha(1f);
		_sprite.SetVisible(true);
		
		gameObject.transform.position = _start;

		return true;
	}

	// Update is called once per frame
	void Update () 
	{
		if(_state == CageState.HIDDEN)
			return;

		if(_state == CageState.ENTERING)
		{
			_timer += Time.deltaTime;
			_ratio = _timer/_time;
			if(_ratio >= 1f)
			{
				_ratio = 1f;
				_state = CageState.FADEOUT;
				_timer = _FADE_SPEED;
			}
			
			gameObject.transform.position = Vector3.Lerp(_start, _target, _ratio);
		}
		else if(_state == CageState.FADEOUT)
		{
			float prevRatio = _ratio;
			
			_timer -= Time.deltaTime;
			_ratio = _timer/_FADE_SPEED;

			// _ratio enters FADEOUT at 1 from the drop, so this fires once, on the frame the alpha
			// crosses 0.5.
			if(prevRatio > 0.5f && _ratio <= 0.5f)
			{
				if(_cageDroppedEvent != null)
				{
					_cageDroppedEvent();
				}
			}

			if(_ratio <= 0f)
			{
				_ratio = 0f;
				_state = CageState.HIDDEN;
			}
			
			_sprite.SetAlpha(_ratio);
		}

	}
}
