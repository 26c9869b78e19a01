/*
 * Runs one zombie in a whack game: its Spriter animation rises, loops while shown for a random
 * time, then hides and is destroyed. The constructor builds a host object and loads the animation,
 * and it adds the whack effects and burn particles only for a non-negative grave index. Update
 * must be called each frame to run the animation and the display countdown. A hit or the timer
 * starts hiding, and ZombieHidden then clears _spriter, so HasSpawned and IsClickable return false
 * until SetSpriter loads another zombie.
 */
using UnityEngine;

public class WhackPatternZombie
{
	public int _zombieType;
	public int _subType;

	public SpriterAnimatedSprite _spriterAnimation;
	public WhackEffect _whackEffect;
	public WhackEffect _whackWrong;
	public GMParticles _particles;

	public string _spriter = null;
	public GameObject _gameObject;

	public int graveIndex;

	float displayTime;
	bool _zombieDisplayed = false;
	public bool hit = false;

	public WhackPatternZombie(string spriter, int graveIdx)
	{
		_gameObject = new GameObject();
		graveIndex = graveIdx;

		SetSpriter(spriter);

		// A negative grave index creates only the animation, with no whack effects or particles.
		if(graveIdx >= 0)
		{
			CreateWhackEffect();
			SetupParticles();
		}
	}

	private static float DISPLAY_TIME = 2.0f;

	public void SetSpriter(string spriter)
	{
		// This is ignored while a zombie is loaded, so a new one can only be set after
		// ZombieHidden clears _spriter.
		if(_spriter == null)
		{
			_spriter = spriter;

			_spriterAnimation = new SpriterAnimatedSprite("zombie" + _spriter);
			_spriterAnimation._gameObject.transform.parent	= _gameObject.transform;
			_spriterAnimation._gameObject.transform.localPosition = new Vector3(0.04f, 0.04f, -1.6f);
			_spriterAnimation.SetVisible(false);

			hit = false;
		}
	}

	void CreateWhackEffect()
	{
		GameObject whackObj = new GameObject();
		whackObj.transform.parent	= _gameObject.transform;
		whackObj.name = "whack Effect";
		GMSprite sprite = whackObj.AddComponent<GMSprite>();
		sprite.SetSpriteDetails("SpriteCollections/UI/particles", "chomp");
		_whackEffect = whackObj.AddComponent<WhackEffect>();

		GameObject whackWrong = new GameObject();
		whackWrong.transform.parent	= _gameObject.transform;
		whackWrong.name = "whack Wrong";
		GMSprite sprite1 = whackWrong.AddComponent<GMSprite>();
		sprite1.SetSpriteDetails("SpriteCollections/UI/particles", "whack_wrong");
		_whackWrong = whackWrong.AddComponent<WhackEffect>();
	}

	public void SetupParticles()
	{	
		_particles = new GMParticles("zombieburn");
		_particles._gameObject.transform.parent	= _gameObject.transform.parent; //move particle above the host game object
	}

	// set zombie position
	public void SetPosition(Vector3 position)
	{
		// Shifts the zombie 0.1 in x and -3 in z from the given position.
		_spriterAnimation._gameObject.transform.position = new Vector3(position.x + 0.1f, position.y, position.z + -3.0f);
	}

	public Vector3 GetPosition()
	{
		return _spriterAnimation._gameObject.transform.position;
	}

	public void PlayAnimationEscaping()
	{
		_spriterAnimation.SetVisible(true);
		_spriterAnimation.Play("rise5", false);
		// When the rise ends, ZombieDisplayed switches to the looping animation and starts the
		// countdown.
		_spriterAnimation.animationCompleteDelegate = ZombieDisplayed;
	}

	// hide zombie
	public void PlayAnimationHiding()
	{
		_zombieDisplayed = false;
		_spriterAnimation.Play("hide", false);
		// When hiding ends, ZombieHidden destroys the animation object, so the zombie no longer
		// counts as spawned.
		_spriterAnimation.animationCompleteDelegate = ZombieHidden;
	}

	public void BurnZombie()
	{
		if(_spriterAnimation != null)
		{
			_spriterAnimation.Stop();
			_particles._gameObject.transform.position = GetPosition();
			_particles.Play();
			_spriterAnimation.SetVisible(false);
		}	
	}

	public void ZombieHidden()
	{
		Object.Destroy(_spriterAnimation._gameObject);
		_spriter = null;
		_spriterAnimation = null;
	}

	public void ZombieDisplayed()
	{		
		_spriterAnimation.Play("rise4_loop", true);
		_zombieDisplayed = true;

		// Range with ints excludes the maximum, giving 0 to 9, so the extra time is 0 to 1.8
		// seconds in 0.2 steps. For example, a roll of 7 gives a display time of 3.4 seconds.
		float rand = UnityEngine.Random.Range(0, 10) / 5f;
		displayTime = DISPLAY_TIME + rand;
		// This is cleared so that loop completions do not call this method again.
		_spriterAnimation.animationCompleteDelegate = null;
	}

	public void HitRight(bool value)
	{
		if(_spriterAnimation == null)
			return;
		// True shows the chomp effect and false shows the wrong-hit effect. Either way the zombie
		// is marked as hit and starts hiding.
		if(value)
		{
			Vector3 myPosition = GetPosition() + new Vector3(0, 0.05f, -0.05f);
			_whackEffect.ShowAt(myPosition);
		}
		else
		{
			Vector3 myPosition = GetPosition() + new Vector3(0, 0.05f, -0.05f);
			_whackWrong.ShowAt(myPosition);
		}
		hit = true;
		PlayAnimationHiding();
	}

	// return true if zombie has spawned
	public bool HasSpawned()
	{
		return (_spriter != null);
	}

	public bool IsClickable()
	{
		return _spriter != null && !hit;
	}

	public void Update()
	{
		if(_spriterAnimation == null) return;

		_spriterAnimation.Update();

		if(_zombieDisplayed)
		{
			// PlayAnimationHiding clears _zombieDisplayed, so the timeout starts hiding only once.
			displayTime -= Time.deltaTime;
			if(displayTime <= 0)
				PlayAnimationHiding();
		}
	}

	public bool MouseDown(float x, float y)
	{
		// This only marks the hit and does not play an effect or hide the zombie, which HitRight
		// does.
		if(_spriterAnimation != null && _spriterAnimation.HitTest(x, y, 25))
		{
			hit = true;
			Debug.Log("zombie is hit");
			return true;
		}
		return false;
	}

}
