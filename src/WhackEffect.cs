/*
 * Plays a short hit effect through numbered states: a brief hold at full size, a squash to 60
 * percent, a return to full size, then a shrink to nothing, after which the object deactivates.
 * SetState sets each step's start scale, end scale and duration. Update lerps across a step and
 * advances the state when it finishes. ShowAt starts at once, while ShowAtWithDelay holds a tiny
 * scale first.
 */
using UnityEngine;

public class WhackEffect : MonoBehaviour 
{
	private float _cycle = 1;
	private float _speed = 1;
	
	private int _state = 0;
	private Vector3 _originalScale = Vector3.one;
	private Vector3 _start = Vector3.one;
	private Vector3 _end = Vector3.one;
	private float _timer = 0;
	private float _ratio = 0;
	
	private float _preStartDelay = 0;
		
	void Awake () 
	{
		_state = 0;
		_originalScale = gameObject.transform.localScale;
		// State 0 takes the default branch, so the effect is deactivated until shown.
		SetState(0);
		_ratio = 0;
		// With speed 7, the squash and the return each take 0.4/7 ≈ 0.057 s, and the shrink takes
		// 1/7 ≈ 0.14 s.
		_speed = 7;
	}
	
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (_state == 0)
			return;
		
		// Delayed Start
		if (_preStartDelay > 0)
		{
			// While the delay runs, the tiny scale from ShowAtWithDelay is kept; SetState(1) then
			// restores the start scale and resets the timer.
			_preStartDelay -= Time.deltaTime;
			if (_preStartDelay <= 0)
			{
				SetState(1);
			}
			return;
		}
		
		_timer += Time.deltaTime;
		_ratio = _timer / _cycle;
		if (_ratio > 1)
			_ratio = 1;
		
		// Scale the object
		gameObject.transform.localScale = Vector3.Lerp(_start, _end, _ratio);
		
		if (_ratio >= 1)
		{
			SetState(_state+1);
		}
	}
	
	void SetState(int state)
	{
		_state = state;
		
		switch (_state)
		{
			// Start equals end, so state 1 is a 0.1 s hold at full size that also activates the
			// object.
			case 1:
			_start = _originalScale;
			_end = _start;
			SetVisible(true);
			_cycle = 0.1f;
				break;
			case 2:
			_start = _originalScale;
			_end = _originalScale * 0.6f;
			_cycle = 0.4f/_speed;
				break;
			case 3:
			_end = _originalScale;
			_start = _originalScale * 0.6f;
			_cycle = 0.4f/_speed;
				break;
			case 4:
			_end = Vector3.zero;
			_start = _originalScale;
			_cycle = 1f/_speed;
				break;
			// State 0 and anything past 4 return to idle and hide the object.
			default:
			_state = 0;
			SetVisible(false);
				break;
		}
		_timer = 0;
		gameObject.transform.localScale = _start;
	}
	
	public void SetVisible(bool visible)
	{
		gameObject.SetActive(visible);
	}
	
	public void ShowAt(Vector3 pos)
	{
		gameObject.transform.position = pos;
		SetState(1);
	}
	
	public void ShowAtWithDelay(Vector3 pos, float delay = 0.1f)
	{
		gameObject.transform.position = pos;
		_preStartDelay = delay;
		SetState(1);				
		// This overrides the scale SetState(1) just applied, so the effect stays nearly invisible
		// until the delay ends.
		gameObject.transform.localScale = new Vector3(0.01f, 0.01f, 1);
	}
	
}
