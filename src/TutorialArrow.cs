/*
 * Bounces a pointer sprite between two offsets from a target's position, keeping its own z. Awake
 * records default offsets and hides it. SetTarget or SetTargetWithOffset attach it and restart the
 * motion, and Update moves it out and back. ChangeSprite swaps its sprite within the same
 * collection.
 */
using UnityEngine;

public class TutorialArrow : MonoBehaviour 
{
	public GMSprite _sprite = null;
	public GameObject _target = null;
	public Vector2 _offsetStart = new Vector2();
	public Vector2 _offsetEnd = new Vector2();
	public Vector2 _origOffsetStart = new Vector2();
	public Vector2 _origOffsetEnd = new Vector2();
	public float _cycle = 0;
	private float _z = -50;
	private bool _upward = false;
	private float _time = 0;
	
	// Use this for initialization
	public void Awake()
	{
		_sprite = gameObject.GetComponent<GMSprite>();
		// The z is captured from the scene placement and kept for every later position unless
		// SetLayer replaces it.
		_z = gameObject.transform.position.z;
		
		_origOffsetStart = new Vector2(-0.15f,0.3f);
		_origOffsetEnd = new Vector2(-0.05f,0.2f);
		_offsetStart = _origOffsetStart;
		_offsetEnd = _origOffsetEnd;
		_time = 0;
		_cycle = 1;
		_upward = false;
		
		_sprite.SetVisible(false);
	}
	
	public void SetTarget(GameObject obj)
	{
		// Reset offsets
		_target = obj;
		_offsetStart = _origOffsetStart;
		_offsetEnd = _origOffsetEnd;
		
		// Set target
		if (_target == null)
		{
			_sprite.SetVisible(false);
			return;
		}
		_sprite.SetVisible(true);
		
		// Update position
		Vector3 pos = _target.transform.position;
		gameObject.transform.position = new Vector3(pos.x + _offsetStart.x, pos.y + _offsetStart.y, _z);
		_time = 0;
		_upward = false;
	}
	
	public void SetTargetWithOffset(GameObject obj, Vector2 start, Vector3 end)
	{
		// Set target
		_target = obj;
		_offsetStart = start;
		// end is a Vector3, and storing it in a Vector2 drops its z.
		_offsetEnd = end;
		_sprite.SetVisible(true);
		
		// Update position
		Vector3 pos = _target.transform.position;
		gameObject.transform.position = new Vector3(pos.x + _offsetStart.x, pos.y + _offsetStart.y, _z);
		_time = 0;
		_upward = false;
	}
	
	public void ChangeSprite(string name)
	{
		int spriteId = _sprite.GetSpriteIdByName(name);
		// The id is looked up by name and used within the sprite's current collection.
		_sprite.SwitchCollectionAndSprite(_sprite.Collection, spriteId);
	}
	
	public void SetRegularArrow()
	{
		ChangeSprite("yellowarrow");
		_sprite.UndoFlip();
	}
	
	public void SetSideArrow()
	{
		ChangeSprite("sidearrow");
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (_target == null)
			return;
		
		// Update offset
		float ratio = 0;
		if (!_upward)
		{
			_time += Time.deltaTime;
			// With _cycle 1 the outward leg takes 0.5 s and the ratio climbs from 0 to 1.
			ratio = _time / (_cycle * 0.5f);
			if (ratio >= 1)
			{
				ratio = 1;
				_upward = true;
			}
		}
		else
		{
			_time += Time.deltaTime;			
			// With _cycle 1, time 0.75 gives 2 - 1.5 = 0.5 and time 1 gives 0, so the return also
			// takes half a cycle.
			ratio = (2f*_cycle)-(_time / (_cycle * 0.5f));
			if (ratio <= 0)
			{
				_time = 0;
				ratio = 0;
				_upward = false;
			}
		}
		Vector2 currentOffset = Vector2.Lerp(_offsetStart, _offsetEnd, ratio);
		
		// Update object position
		Vector3 pos = _target.transform.position;
		gameObject.transform.position = new Vector3(pos.x + currentOffset.x, pos.y + currentOffset.y, _z);
	}

	public void SetLayer(float layer)
	{
		_z = layer;
	}
}
