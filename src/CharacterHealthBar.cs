/*
 * Shows a health bar of one to five segments, each a HealthScaler that animates its fill up or
 * down. SetHealth clamps the target, animates only the segments between the old and new values,
 * and then stores the new value; reaching zero gives the segments a callback that leads to
 * _healthEmptyEvent. With recharge on, Update counts down a delay and then starts a chain in which
 * each refilled segment calls IncrementRechargeHealth. That method fills the next segment or hides
 * the bar once it is full. This class is not a MonoBehaviour, so the owner must call Update with
 * the frame delta.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterHealthBar
{
	public HealthEmptyEvent _healthEmptyEvent;
	private GameObject		_gameObject;
	private int				_numMaxLife			= 1;
	private int				_numCurrentLife		= 1;
	private bool			_withRecharge;
	private float			_rechargeTime		= 20f;
	private float			_rechargeDelay		= 10f;

	private List<HealthScaler> _healthBarScalers;

	public CharacterHealthBar(int life)
	{
		int maxLife				= 5;
		// Life is clamped to 1 to 5. The result picks the prefab, healthbar1 to healthbar5, and
		// the fill_1 to fill_n children that prefab must contain.
		_numMaxLife				= Mathf.Clamp(life, 1, maxLife);

		_gameObject				= (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/GameElements/healthbar" + _numMaxLife));
		_gameObject.name		= "healthbar" + _numMaxLife;

		_healthBarScalers		= new List<HealthScaler>();

		float speed					= 6;
		// Segments move faster when exactly one life was requested.
		if(life == 1)
		{
			speed	= 8;
		}
		for(int i = 1; i <= _numMaxLife; i++)
		{
			Transform t 		= _gameObject.transform.FindChild("fill_" + i);
			HealthScaler h		= t.gameObject.AddComponent<HealthScaler>();

			h.SetScaleSpeed(speed);
			_healthBarScalers.Add(h);
		}
	}
	
	public GameObject GetGameObject()
	{
		return _gameObject;
	}

	public int GetHealth()
	{
		return _numCurrentLife;
	}

	public void SetHealth(int health, bool recharge = false)
	{
		health					= Mathf.Clamp(health, 0, _numMaxLife);
		
		//there are no changes
		if(_numCurrentLife == health)
		{
			return;
		}

		//add health
		if(_numCurrentLife < health)
		{

			// Segments are zero-based. Going from 2 to 4 fills indexes 2 and 3, and the loop stops
			// at the new health.
			for(int i = _numCurrentLife; i <= _healthBarScalers.Count; i++)
			{
				if(i >= health)
				{
					break;
				}

				HealthScaler h		= _healthBarScalers[i];
				if(recharge)
				{
					// Recharging fills each segment over an even share of the total time (20 s
					// over 5 segments gives 4 s each) and chains the next fill when this one
					// finishes.
					h.StartScalingUpWithTime(_rechargeTime/_numMaxLife);
					h._healthFilledEvent	= IncrementRechargeHealth;
				}
				else
				{
					h.StartScalingUp();
				}
			}
		}
		else //reduce health
		{
			// Going from 4 to 1 empties indexes 3, 2 and 1, starting from the top segment.
			for(int i = _numCurrentLife - 1; i >= health; i--)
			{
				HealthScaler h		= _healthBarScalers[i];
				h.StartScalingDown();					

				if(health == 0)
				{
					// On reaching zero, every segment being emptied gets the empty callback, not
					// just the last one.
					h._healthEmptyEvent	= TriggerEmptyHealth;
				}
			}
		}


		_numCurrentLife			= health;
	}

	public void ForceSetHealth(int health)
	{
		health					= Mathf.Clamp(health, 0, _numMaxLife);
		// Changes the stored value only; no segment is animated.
		_numCurrentLife			= health;
	}

	public void TriggerEmptyHealth()
	{
		if(_healthEmptyEvent != null)
		{
			_healthEmptyEvent();
		}
	}

	public void SetVisible(bool visible)
	{
		this._gameObject.SetActive(visible);
	}

	public void SetWithRecharge(bool recharge)
	{
		_withRecharge		= recharge;
		
		_rechargeDelay 		= GMDataManager.GetInstance().GetGameConstant("bonnie_rechargedelay");
		_rechargeTime		= GMDataManager.GetInstance().GetGameConstant("bonnie_healtime");
	}

	public void IncrementHealth()
	{

		if(_numCurrentLife >= _numMaxLife)
		{
			_numCurrentLife	= _numMaxLife;
			return;
		}

		SetHealth(_numCurrentLife + 1);
	}

	public void IncrementRechargeHealth()
	{
		for(int i = 0; i < _healthBarScalers.Count; i++)
		{
			// Callbacks are cleared first, so only the segment started next carries the chain
			// callback.
			_healthBarScalers[i]._healthFilledEvent		= null;
		}
			
		if(_numCurrentLife == _numMaxLife)
		{
			SetVisible(false);
		}
		else
		{	

			SetHealth(_numCurrentLife + 1, true);
		}
	}

	public void DecrementHealth(int decrease = 1)
	{
		// Taking damage restarts the recharge delay.
		_rechargeDelay 		= GMDataManager.GetInstance().GetGameConstant("bonnie_rechargedelay");

		if(_numCurrentLife <= 0)
		{
			_numCurrentLife	= 0;
			return;
		}
		SetHealth(_numCurrentLife - decrease);
	}

	public void ResetHealth()
	{
		for(int i = 0; i < _healthBarScalers.Count; i++)
		{
			HealthScaler h 		= _healthBarScalers[i];
			h._healthEmptyEvent	= null;
			h._healthFilledEvent= null;
			h.Reset();
		}

		SetVisible(true);
		_numCurrentLife		= _numMaxLife;
	}
	
	public void ResetHealthHidden()
	{
		for(int i = 0; i < _healthBarScalers.Count; i++)
		{
			_healthBarScalers[i]._healthEmptyEvent	= null;
			_healthBarScalers[i]._healthFilledEvent	= null;
			_healthBarScalers[i].ResetHidden();
		}

		ForceSetHealth(_numMaxLife);
	}

	public void Update(float delta)
	{
		if(!_gameObject.activeSelf)
		{
			return;
		}

		
		if(_withRecharge && _rechargeDelay > 0)
		{

			// Once the delay passes zero it stops counting down and starts one recharge step;
			// further steps come from the fill callbacks.
			_rechargeDelay		-= delta;
			if(_rechargeDelay <=0 )
			{
				if(_numCurrentLife > 0)
				{
					SetHealth(_numCurrentLife + 1, true);
				}
			}
		}
	}


	public delegate void HealthEmptyEvent();
}
