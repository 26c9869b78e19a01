/*
 * Bobs an object up and down from its Awake position. Each rise climbs a random 0.05 to 0.15 units
 * over a random 2 to 4 seconds times the damper. The object then sinks back over the same time,
 * after which new random values are drawn.
 */
using UnityEngine;

public class SeaSky : MonoBehaviour 
{
	public Vector3 _offsetStart = new Vector3(0,0,0);
	public Vector3 _offsetEnd = new Vector3(0,0,0);
	public float _cycle = 0;
	public float _time = 0;
	public float _direction = 0;
	public float _damper = 1;
	private bool _play = false;

	// Use this for initialization
	void Awake () 
	{
		_offsetStart = gameObject.transform.localPosition;
		_offsetEnd = _offsetStart;

		_cycle = 1;
		_play = false;

		_damper = 1;
	}
	
	public void StartMovement()
	{
		_offsetEnd = _offsetStart;
		_offsetEnd.y += 0.05f + Random.value * 0.1f;
		
		_time = 0;
		// The damper scales the duration; 0.5 gives 1 to 2 seconds.
		_cycle = (2f + Random.value * 2f) * _damper;
		_direction = 1;
		
		_play = true;
	}
	
	public void StopMovement()
	{
		_play = false;
	}
	
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (!_play)
			return;
		
		_time += Time.deltaTime;
		float ratio = _time / _cycle;
		
		if (_direction > 0)
		{
			Vector3 current = Vector3.Lerp(_offsetStart, _offsetEnd, ratio);
			gameObject.transform.localPosition = current;
			// Vector3.Lerp clamps the ratio, so an overshooting frame lands exactly on the end
			// point.
			if (ratio >= 1)
			{
				_direction = 0;
				_time = 0;
			}
		}
		else
		{
			Vector3 current = Vector3.Lerp(_offsetEnd, _offsetStart, ratio);
			gameObject.transform.localPosition = current;
			if (ratio >= 1)
			{
				_direction = 1;
				// StartMovement resets the timer and draws a new height and duration for the next
				// rise.
				StartMovement();
			}
		}
	}
}
