/*
 * Plays one thrown object in a match-three battle. ThrowObject takes the sprite, sound and light
 * or heavy animation for the object type from shared static tables and stores the damage, SetHit
 * swaps to a hit effect, and Update resets the projectile once that effect has finished.
 * Initialize must run before any throw, because it loads the tables and the Animation component.
 */
using UnityEngine;
using System.Collections.Generic;

public class MatchThreeProjectile : MonoBehaviour 
{
	/// <summary>
	/// Per-type tables shared by all projectiles, filled once by LoadStatic on the first
	/// Initialize.
	/// </summary>
	private static Dictionary<MatchThreeObjType, string> PROJECTILE_ANIMATIONS;
	private static Dictionary<MatchThreeObjType, string> PROJECTILE_SPRITES;
	private static Dictionary<MatchThreeObjType, string> PROJECTILE_SFX;

	private const string LIGHT_ANIMATION = "projectile_light";
	private const string HEAVY_ANIMATION = "projectile_heavy";
	private const string HIT_ANIMATION = "hint_bg";
	private const float HIT_FADETIME = 1.0f;

	private static void LoadStatic()
	{
		PROJECTILE_ANIMATIONS = new Dictionary<MatchThreeObjType,string>();
		PROJECTILE_ANIMATIONS.Add(MatchThreeObjType.BOMB, LIGHT_ANIMATION);
		PROJECTILE_ANIMATIONS.Add(MatchThreeObjType.CHAIR, LIGHT_ANIMATION);
		PROJECTILE_ANIMATIONS.Add(MatchThreeObjType.COFFIN, HEAVY_ANIMATION);
		PROJECTILE_ANIMATIONS.Add(MatchThreeObjType.FREEZER, HEAVY_ANIMATION);
		PROJECTILE_ANIMATIONS.Add(MatchThreeObjType.HAMMER, LIGHT_ANIMATION);
		PROJECTILE_ANIMATIONS.Add(MatchThreeObjType.PIANO, HEAVY_ANIMATION);
		PROJECTILE_ANIMATIONS.Add(MatchThreeObjType.TABLE, HEAVY_ANIMATION);
		PROJECTILE_ANIMATIONS.Add(MatchThreeObjType.TV, LIGHT_ANIMATION);

		PROJECTILE_SPRITES = new Dictionary<MatchThreeObjType, string>();
		PROJECTILE_SPRITES.Add(MatchThreeObjType.BOMB, "throwcanon");
		PROJECTILE_SPRITES.Add(MatchThreeObjType.CHAIR, "throwchair");
		PROJECTILE_SPRITES.Add(MatchThreeObjType.COFFIN, "throwcoffin");
		PROJECTILE_SPRITES.Add(MatchThreeObjType.FREEZER, "throwfreezer0");
		PROJECTILE_SPRITES.Add(MatchThreeObjType.HAMMER, "throwhammer");
		PROJECTILE_SPRITES.Add(MatchThreeObjType.PIANO, "throwpiano");
		PROJECTILE_SPRITES.Add(MatchThreeObjType.TABLE, "throwtable");
		PROJECTILE_SPRITES.Add(MatchThreeObjType.TV, "throwtv");
		
		PROJECTILE_SFX = new Dictionary<MatchThreeObjType, string>();
		PROJECTILE_SFX.Add(MatchThreeObjType.BOMB, "crash_cannonball");
		PROJECTILE_SFX.Add(MatchThreeObjType.CHAIR, "crash_chair");
		PROJECTILE_SFX.Add(MatchThreeObjType.COFFIN, "crash_coffin");
		PROJECTILE_SFX.Add(MatchThreeObjType.FREEZER, "crash_fridge");
		PROJECTILE_SFX.Add(MatchThreeObjType.HAMMER, "crash_hammer");
		PROJECTILE_SFX.Add(MatchThreeObjType.PIANO, "crash_piano");
		PROJECTILE_SFX.Add(MatchThreeObjType.TABLE, "crash_table");
		PROJECTILE_SFX.Add(MatchThreeObjType.TV, "crash_tv");
	}

	public GMSprite _sprite;
	public GMSprite _hitSprite;

	private int _damage;
	private string _sfx;

	private MatchThreeProjectileType _type;
	private bool _fadingOut;

	private Animation _animation;

	public int Damage
	{
		get
		{
			return _damage;
		}
	}

	public string SFX
	{
		get
		{
			return _sfx;
		}
	}

	public MatchThreeProjectileType Type
	{
		get
		{
			return _type;
		}
	}

	public bool IsPlaying
	{
		get
		{
			// Follows the throw animation, which SetHit stops.
			return _animation.isPlaying;
		}
	}

	public Vector2 GetPosition()
	{
		return this.gameObject.transform.localPosition;
	}

	public void Initialize()
	{
		if (PROJECTILE_ANIMATIONS == null ||
			PROJECTILE_SPRITES == null)
		{
			LoadStatic();
		}
		
		_animation = this.gameObject.GetComponent<Animation>();
		_sprite.SetVisible(false);
		_hitSprite.SetVisible(false);
	}

	public void ThrowObject(MatchThreeObjType objectType, int level, int damage)
	{
		// Lookups use the indexer, so an object type missing from the tables throws
		// KeyNotFoundException.
		_sfx = PROJECTILE_SFX[objectType];

		// The sprite variant follows the level: level 4 gives suffix 2, e.g. "throwchair2", and
		// any level above 5 is capped at 3.
		int suffix = level - 2;
		if (suffix > 3)
		{
			suffix = 3;
		}

		_damage = damage;
		_sprite.SwitchSprite(PROJECTILE_SPRITES[objectType] + suffix);

		// Light or heavy is decided from the animation table, so type and animation always match.
		if (PROJECTILE_ANIMATIONS[objectType] == LIGHT_ANIMATION)
		{
			_type = MatchThreeProjectileType.LIGHT;
		}
		else
		{
			_type = MatchThreeProjectileType.HEAVY;
		}
		_sprite.SetVisible(true);
		_animation.Play(PROJECTILE_ANIMATIONS[objectType]);
	}

	public void Reset()
	{
		_sprite.SetVisible(false);
		_hitSprite.SetVisible(false);
		// Clearing the flag stops Update from calling Reset again on later frames.
		_fadingOut = false;
	}

	public void SetHit()
	{
		// Stopping the throw animation makes IsPlaying false at once.
		_sprite.SetVisible(false);
		_animation.Stop();
		_hitSprite.SetVisible(true);
		_hitSprite.animation.Play("hit");
		// Update watches this flag and hides both sprites once the "hit" clip has ended.
		_fadingOut = true;
	}

	private void Update()
	{
		if (_fadingOut && !_hitSprite.animation.isPlaying)
		{
			Reset();
		}
	}
}
