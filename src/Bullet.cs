/*
 * Moves one projectile in a straight line from a start point out past the screen edge, then hides
 * it or plays a hit effect. Its own Update is empty, so the owner must call UpdateBullet each
 * frame. That call runs the delay countdown while hidden, the lerped flight while thrown, and a
 * one-second timer while exploding. SetTarget only takes effect from the hidden state, so a bullet
 * already in flight keeps its course.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
	/// <summary>
	/// World-space bounds; a bullet that reaches any of them is hidden.
	/// </summary>
	private const float 				_MINX 		= -1.33f;
	private const float 				_MAXX		= 1.33f;
	private const float 				_MINY 		= -1f;
	private const float 				_MAXY		= 1f;

	public GMSprite						_sprite;
	public GMParticles					_particles;
	public float						_speed;

	public BulletState					_state;

	
	public Vector2						_currentPos;
	private Vector2						_target;
	private Vector2						_start;

	private float						_time;
	private float						_travelTime;
	private float						_goalDistance;
	private float						_delay;

	private bool						_paused;
	void Awake()
	{
		_sprite						= gameObject.GetComponentInChildren<GMSprite>();
		_particles					= new GMParticles("stonehit");
		_particles._gameObject.transform.parent	= gameObject.transform;
		_particles._gameObject.transform.localPosition	= new Vector3(0,0, -1f);
		_particles.Stop();			

		_speed						= GMDataManager.GetInstance().GetGraveyardConstant("stonedef_bulletspeed");
		_state						= BulletState.HIDDEN;
		_delay						= 0;
		_paused						= false;
	}

	void Update()
	{
	
	}
	public void UpdateBullet()
	{
		if(!gameObject.activeSelf)
		{
			return;
		}

		if(_paused)
		{
			return;
		}

		if(_state == BulletState.HIDDEN)
		{
			if(_delay > 0)
			{				
				_delay-= Time.deltaTime;
				if(_delay <= 0)
				{
					ShowAndStartBullet();
				}
			}
			// A hidden bullet with no pending delay just waits here for SetTarget.
			return;
		}

		if(_state == BulletState.THROWN)
		{
			_time			+= Time.deltaTime; 
			
			float percentTraveled 		= _time/_travelTime;
			if(percentTraveled > 1)
			{
				percentTraveled			= 1;
			}
			_currentPos 				= Vector2.Lerp(_start, _target, percentTraveled);

			Vector3 worldpos 			= ScreenUtils.ScreenToWorld(_currentPos);

			// Every thrown bullet uses this fixed depth in its local position.
			worldpos.z					= -15;
			gameObject.transform.localPosition		= worldpos;
			CheckIfOutside(worldpos);
		}
		else if(_state == BulletState.EXPLODING)
		{
			_time			-= Time.deltaTime;
			if(_time < 0)
			{
				SetHidden();
			}
		}
	}

	private void CheckIfOutside(Vector3 worldpos)
	{
		if(worldpos.x <= _MINX || worldpos.x >= _MAXX || worldpos.y <= _MINY || worldpos.y >= _MAXY)
		{
			SetHidden();
	
		}
		else if(_time >= _travelTime)
		{
			SetHidden();
			
		}
	}	

	public void SetPaused(bool pause)
	{
		_paused			= pause;
	}

	
	public void SetHidden()
	{
		_state			= BulletState.HIDDEN;
		_sprite.SetVisible(false);
	}
	
	public void SetExplosion()
	{
		AppManager.GetInstance().PlaySFX("slingshot_hit", false);
		_state			= BulletState.EXPLODING;
		_sprite.SetVisible(false);
		_particles.Play();
		_time			= 1f;
		
	}
	
	public void SetTarget(Vector2 start, float angle, float delay = 0)
	{
		if(_state == BulletState.HIDDEN)
		{
			_start			= start;
			_target			= ExtendTargetToBorder(angle);
			// The target lies exactly _goalDistance from the start, so the travel time is that
			// distance divided by _speed and is the same for every angle.
			_travelTime		= Vector2.Distance(_start, _target)/_speed;
			_time			= 0;
			_delay			= delay;
			if(_delay <= 0)
			{
				ShowAndStartBullet();
			}

		}
	}

	public void ShowAndStartBullet()
	{
		_state			= BulletState.THROWN;
		_sprite.SetVisible(true);
	}

	public Vector2 ExtendTargetToBorder(float angle)
	{
		_goalDistance						= GlobalVariables.SCREENHEIGHT; //large enough to pass any screen size
		// Angles at or below zero point the other way. For -π/2, sin is -1 and xlate is -1, so the
		// target lands above the start, just as it does for π/2.
		float xlate							= angle> 0 ? 1 : -1;
		float x2							= _start.x + _goalDistance*Mathf.Cos(angle)*xlate;
		float y2							= _start.y + _goalDistance*Mathf.Sin(angle)*xlate;

		return new Vector2(x2, y2);
	}

	public Vector2 GetPosition()
	{
		return _currentPos;
	}

	public bool IsThrown()
	{
		return _state == BulletState.THROWN;
	}
	
	public void Destroy()
	{
		// Only drops the references; the game objects themselves are left as they are.
		_particles			= null;
		_sprite				= null;
	}

}
