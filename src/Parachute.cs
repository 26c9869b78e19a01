/*
 * Drives a parachute sprite that swings its parent about the z axis and changes sprite when it is
 * hit, lands or is destroyed. SetHealthLife picks one of two three-sprite sets, and SetState
 * applies the sprite for each state. While the parachute is shown and not paused, Update rotates
 * the parent toward _targetRotation and then picks a target on the other side. In LANDED it
 * instead sinks and fades out, then hides.
 */
using UnityEngine;
using System.Collections.Generic;

public class Parachute : MonoBehaviour
{
	public float _targetRotation = 0f;
	public float _currentRotation = 0f;
	public float _rotateSpeed = 0f;
    
	public ParachuteState _state;

    public GameObject _zombieObject;
    public GMSprite _sprite;

    public float _rotDirection;
	int _healthPoints = 1;

    public int _life;
	bool _rotate;
	float _resetCycle = 0.75f;
	float _resetTime;

	List<int> _parachuteIds1 = new List<int>();
	List<int> _parachuteIds2 = new List<int>();
	List<int> _spriteIds = new List<int>();
	int _parachuteId_1 = 1;

	bool _pause;

	// Use this for initialization
	void Awake ()
	{
		_currentRotation = 0f;
		_targetRotation = Random.value*30;
		_rotDirection = 1f;
		_rotateSpeed = 10f + Random.value*5;
		_rotate = true;

		_resetCycle = 0.75f;
		
        _life = 0;
		
		// This requires a child named "zombie" and a GMSprite on this object or one of its
		// children.
		_zombieObject = gameObject.transform.FindChild("zombie").gameObject;
		_sprite = gameObject.GetComponentInChildren<GMSprite>();

		_state = ParachuteState.HIDDEN;


		//parachute
        _parachuteIds1.Clear();
		_parachuteIds2.Clear();
		_spriteIds.Clear();

		// In each list, index 0 holds parachute1, 1 holds parachute2 and 2 holds parachute3, with
		// the first list using the "a" variants. SetState reads index 0 for open, 1 for landed and
		// 2 for destroyed.
		for(int i=1; i <=3; i++)
		{
			string name = "parachute" + i.ToString();
			_parachuteIds2.Add(_sprite.GetSpriteIdByName(name));
			_parachuteIds1.Add(_sprite.GetSpriteIdByName(name + "a"));
		}
		
		_parachuteId_1 = _sprite.GetSpriteIdByName("parachute_1-2");
		_pause = false;
	}
	public void SetHealthLife(int newlife)
	{
		// Any value other than 1 selects the plain set; this must run before SetState reads
		// _spriteIds.
		_healthPoints = newlife;
		//set sprite id collection
		if(_healthPoints == 1)
		{
			_spriteIds = _parachuteIds1;
		}
		else
		{
			_spriteIds = _parachuteIds2;
		}

	}

	public void SetParent(GameObject parent)
	{
		
		gameObject.transform.parent = parent.transform;
	}

	// Update is called once per frame
	void Update ()
	{
		if(_pause)
			return;

		if(_state == ParachuteState.HIDDEN)
			return;
		
		if(_state == ParachuteState.LANDED)
		{
			_resetTime -= Time.deltaTime;
			
			Vector3 pos = gameObject.transform.localPosition;
			pos.y -= Time.deltaTime*0.3f;
			gameObject.transform.localPosition = pos;

			// Alpha falls from 1 to 0 over _resetCycle (0.75 s) while the parachute sinks 0.3
			// units per second.
			_sprite.SetAlpha(_resetTime/_resetCycle);
			
			if(_resetTime <= 0f)
			{
				SetState(ParachuteState.HIDDEN);
			}
			
			return;
		}
		
		if(_rotate)
		{
			_currentRotation += Time.deltaTime*_rotateSpeed*_rotDirection;
			// The rotation is set on the parent, so everything under the parent, the zombie
			// included, swings with it.
			gameObject.transform.parent.transform.localRotation = Quaternion.AngleAxis(_currentRotation, new Vector3(0f, 0f, 1f));
		
			if(_rotDirection < 0f)
			{
				if(_currentRotation <= _targetRotation)
				{
					_rotate = false;
					SetNewRotation();
				}
			}
			else
			{
				if(_currentRotation >= _targetRotation)
				{
					_rotate = false;
					SetNewRotation();
				}
			}
		} 	
		
		
	}
	public void SetPause(bool val)
	{
		_pause = val;
		
	}
	public void SetNewRotation()
	{
		// The swing always crosses to the other side: after moving in the positive direction, the
		// new target is -15 to -30 degrees, and the reverse.
		float flip = (_rotDirection < 0f)?1f:-1f;
		SetTargetRotation(flip *(15f + Random.value*15));
	}

	public void SetTargetRotation(float r)
	{
		_rotate = true;
		_targetRotation = r;
        if (_targetRotation == 0f) // this is to avoid a direction of 0 which causes the parachute to freeze straight, then jump to the right.
            _targetRotation = 1f;
		
		if(_targetRotation > _currentRotation)
		{
			_rotDirection = 1f;	
		}
		else
		{
			_rotDirection = -1f;	
		}
	}

	public void ResetRotation()
	{
		_currentRotation = 0f;
		_rotate = false;
		gameObject.transform.parent.transform.localRotation = Quaternion.AngleAxis(_currentRotation, new Vector3(0f, 0f, 1f));
	}

	public void SetState(ParachuteState newstate)
	{
		// Repeating the current state does nothing, so another call for the current state does not
		// restore life.
		if(_state == newstate)
			return;

		_state = newstate;

		if(_state == ParachuteState.HIDDEN)
		{
			SetVisible(false);
			ResetRotation();
			return;
		}
		
		if(_state == ParachuteState.DESTROYED)
		{
			gameObject.transform.localPosition = new Vector3(-0.04f, 0.51f, 0.1f);
			
			
			int id = _spriteIds[2];
			_sprite.SwitchCollectionAndSprite(_sprite.Collection, id);
			return;
		}
		
		if(_state == ParachuteState.LANDED)
		{
			_rotate = false;


			int id = _spriteIds[1];
			_sprite.SwitchCollectionAndSprite(_sprite.Collection, id);

			_resetTime = _resetCycle;
			return;
		}
		
		// Any remaining state, such as OPEN, restores full life, position, the first sprite and
		// full opacity.
		_life = this._healthPoints;
		gameObject.transform.localPosition = new Vector3(0f, 0.21f, 0.1f);

        int spriteid = _spriteIds[0];
		_sprite.SwitchCollectionAndSprite(_sprite.Collection, spriteid);
		_sprite.SetAlpha(1f);
		SetVisible(true);
	}

    public bool Hit()
    {
        if (_state != ParachuteState.OPEN)
            return false;

        // With 2 hit points, the first hit leaves life 1, shows parachute_1-2 and returns true;
        // the second hit destroys the parachute and returns false. In any state but OPEN, a hit
        // returns false and changes nothing.
        _life--;

        if (_life <= 0)
        {
            SetState(ParachuteState.DESTROYED);
            // A target of 0 becomes 1 degree in SetTargetRotation, so the parent swings back to
            // near upright.
            SetTargetRotation(0f);
            return false;
        }

		if(_life == 1)
		{
        	_sprite.SwitchCollectionAndSprite(_sprite.Collection, _parachuteId_1);
		}
        
		return true;
    }

    public void SetVisible(bool val)
    {
        gameObject.SetActive(val);
    }
}
