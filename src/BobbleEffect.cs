/*
 * Moves a GameObject up and down between its local position at Awake and a point _offset below it,
 * one leg every _offset/_speed seconds. StartMovement or StartRandomMovement begins the motion,
 * and Update lerps along the current leg. SetDirection flips the leg when it ends, and
 * StopMovement freezes the object where it is.
 */
using UnityEngine;

public class BobbleEffect : MonoBehaviour
{

	public float _speed = 0.5f;
	public float _offset = 0.05f;
	float _cycle = 1f;
	float _timer = 1f;
	float _ratio = 0f;
	Vector3 _origPos = new Vector3();

	Vector3 _start = new Vector3();
	Vector3 _end = new Vector3();

	bool _play = false;
	bool _downward = false;

	void Awake()
	{
		// These values replace the inspector values, so a caller that needs another offset must
		// set it after Awake has run.
		_speed = 0.09f;
		_offset = 0.05f;
		_cycle = 1f;
		_timer = 0f;
		_ratio = 0f;

		_origPos = gameObject.transform.localPosition;
		_play = false;
	}

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(!_play)
			return;

		_timer += Time.deltaTime;
		_ratio = _timer/_cycle;
		if(_ratio > 1f)
			_ratio = 1f;

		Vector3 pos = Vector3.Lerp(_start, _end, _ratio);
		gameObject.transform.localPosition = pos;

		if(_ratio >= 1f)
		{
			SetDirection(!_downward);
		}
	}

	public void StartMovement()
	{
		_play = true;
		SetDirection(true);
	}

	public void StopMovement()
	{
		_play = false;
	}

	public void StartRandomMovement()
	{
		StartMovement();
		if((Random.value*100f)%2 == 0f)
		{
			SetDirection(false);
		}
		_timer = Random.value*_cycle;
	}

	void SetDirection(bool down)
	{
		_timer = 0f;
		// Leg time is distance over speed: with the Awake values, 0.05 / 0.09 gives about 0.56
		// seconds per leg.
		_cycle = _offset/_speed;
		_downward = down;
		if(down)
		{
			_start = _origPos;
			_end = _start;
			_end.y -= _offset;
		}
		else
		{
			_end = _origPos;
			_start = _origPos;
			_start.y -= _offset;
		}
	}
}
