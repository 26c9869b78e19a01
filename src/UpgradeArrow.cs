/*
 * Loops a fading rise above a station or object. Over one cycle the sprite moves from the start
 * offset to the end offset while its alpha falls from 1 to 0. It then stays transparent for half a
 * cycle before snapping back. AssignStation and SetBasePosition set the base position, and
 * SetVisible toggles the sprite and restarts the cycle.
 */
using UnityEngine;

public class UpgradeArrow : MonoBehaviour
{
	public GMSprite _sprite = null;
	public Vector2 _offsetStart = new Vector2();
	public Vector2 _offsetEnd = new Vector2();
	public Vector3 _pos = new Vector3();
	public float _cycle = 0;
	public int _stationIndex = 0;
	private float _z = -10;
	private float _time = 0;

	// Use this for initialization
	void Awake ()
	{
		_sprite = gameObject.GetComponent<GMSprite>();
		_z = gameObject.transform.position.z;
		
		_offsetStart = new Vector2(0,0.2f);
		_offsetEnd = new Vector2(0,0.3f);
		_time = 0;
		_cycle = 1;
		_stationIndex = 0;
		
		_sprite.SetVisible(false);
	}
	
	public void AssignStation(Station st)
	{
		_pos = st._gameObject.transform.position;
		// Casket stations rise from lower offsets, which stay in effect for later calls.
		if (st._type == StationType.CASKET)
		{
			_offsetStart = new Vector2(0, 0.05f);
			_offsetEnd = new Vector2(0, 0.15f);
		}
		gameObject.transform.position = new Vector3(_pos.x + _offsetStart.x, _pos.y + _offsetStart.y, _z);
		_stationIndex = st._index;
	}
	
	public void SetBasePosition(GameObject obj)
	{
		_pos = obj.transform.position;
		gameObject.transform.position = new Vector3(_pos.x + _offsetStart.x, _pos.y + _offsetStart.y, _z);
	}
	
	public void SetVisible(bool val)
	{
		_sprite.SetVisible(val);
		if (val)
		{
			_time = 0;
			gameObject.transform.position = new Vector3(_pos.x + _offsetStart.x, _pos.y + _offsetStart.y, _z);
		}
	}
	
	// Use this for initialization
	void Start ()
	{		
	}

	// Update is called once per frame
	void Update ()
	{
		// Timing runs whether or not the sprite is visible.
		if (_time < _cycle)
		{
			_time += Time.deltaTime;
			float ratio = _time / _cycle;
			if (ratio > 1)
				ratio = 1;
			
			// Update alpha
			float alpha = 1f-ratio;
			_sprite.SetAlpha(alpha);
			
			// Update offset
			Vector2 currentOffset = Vector2.Lerp(_offsetStart, _offsetEnd, ratio);
			
			// Update object position
			gameObject.transform.position = new Vector3(_pos.x + currentOffset.x, _pos.y + currentOffset.y, _z);
		}
		else
		{
			_time += Time.deltaTime;
			// With _cycle 1 the pause lasts from 1 s to 1.5 s, with alpha left at 0.
			if (_time > (1.5*(double)_cycle))
			{
				// Reset
				_time = 0;
				_sprite.SetAlpha(1);
				gameObject.transform.position = new Vector3(_pos.x + _offsetStart.x, _pos.y + _offsetStart.y, _z);
			}
		}
	}
}
