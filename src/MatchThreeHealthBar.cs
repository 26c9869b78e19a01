/*
 * Drives a health bar whose black cover widens as health falls and whose fill switches to a
 * low-health sprite at or below a third of total health. Awake finds the parts by child name, and
 * Load sets health and the name text.
 */
using UnityEngine;

public class MatchThreeHealthBar : MonoBehaviour 
{
	public const float LOW_HP_STATE = 0.33f;

	private const string SPRITE_COLLECTION = "SpriteCollections/MatchThree/match_three_hud";
	private const string FULL_HEALTH = "healthbar_full";
	private const string LOW_HEALTH = "healthbar_low";

	public int _health;
	public int _totalHealth;

	private GMSprite _healthBar;
	private GMSprite _blackCover;
	private GMText _name;

	private void Awake()
	{
		GMSprite[] sprites = this.GetComponentsInChildren<GMSprite>();

		foreach (GMSprite sprite in sprites)
		{
			if (sprite.name == "hp_meter")
			{
				_healthBar = sprite;
			}
			else if (sprite.name == "hp_cover")
			{
				_blackCover = sprite;
				_blackCover.SetScale(0, 1, 1);
			}
		}

		GMText[] texts = this.GetComponentsInChildren<GMText>();

		foreach (GMText text in texts)
		{
			if (text.name == "name")
			{
				_name = text;
			}
		}
	}

	public void UpdateHealtBar()
	{
		// The float cast keeps the ratio fractional: 30 of 100 gives 0.3, so the cover is scaled
		// to 0.7 and the low sprite is shown.
		SetHealthBar((float) _health / _totalHealth);
	}

	public void SetHealthBar(float scale)
	{
		if (scale <= LOW_HP_STATE)
		{
			SetLowHPState();
		}

		_blackCover.SetScale(1 - scale, 1, 1);	
	}

	public void SetLowHPState()
	{
		_healthBar.SetSpriteDetails(SPRITE_COLLECTION, LOW_HEALTH);
	}

	public void Load(int health, string name)
	{
		_health = health;
		_totalHealth = health;
		_name.SetText(name);
	}
}
