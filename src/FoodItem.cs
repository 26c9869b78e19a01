/*
 * Represents one plate slot in the feeding game: it holds the food and silhouette child sprites
 * and a burst particle effect, loads both sprites for a food type from the phone collection, and
 * switches between showing the silhouette and showing the food with a burst. The static name table
 * maps food types to sprite base names for plate and menu sprites alike.
 */
using UnityEngine;
using System.Collections.Generic;

public class FoodItem : MonoBehaviour
{
	private const string ITEM_SUFFIX = "";
	private const string SHADOW_SUFFIX = "b";
	
	public FoodItemPos			_position;
	private GMSprite			_foodSprite;
	private GMSprite			_silhouetteSprite;
	private FoodItemType		_foodType;
	private GMParticles			_burstParticles;
	private string				FOOD_ITEM_PATH = "SpriteCollections/microgames/feeding_game";
	
	/// <summary>
	/// Sprite names are the base name plus a suffix, e.g. CAKE loads "cake" for the food and
	/// "cakeb" for the silhouette.
	/// </summary>
	private static Dictionary<FoodItemType, string	>	_foodNames = new Dictionary<FoodItemType, string>()
		{
			{ FoodItemType.NONE, string.Empty },
			{ FoodItemType.BBQ, "bbq" },
			{ FoodItemType.BRAINS, "brains" },
			{ FoodItemType.CAKE, "cake" },
			{ FoodItemType.CHICKEN, "chicken" },
			{ FoodItemType.COOKIES, "cookies" },
			{ FoodItemType.CUPCAKE, "cupcake" },
			{ FoodItemType.EYEBALL, "eyeball" },
			{ FoodItemType.FISH, "fish" },
			{ FoodItemType.PASTA, "pasta" },
			{ FoodItemType.SALAD, "salad" },
			{ FoodItemType.WORMS, "worms" }
		};
		
	public GMSprite FoodSprite
	{
		get { return _foodSprite; }
	}
	
	public FoodItemType foodType
	{
		get { return _foodType; }
	}
	
	public GMSprite silhouetteSprite
	{
		get{ return _silhouetteSprite; }
	}
	public void Initialize()
	{
		FOOD_ITEM_PATH = "SpriteCollections/microgames_phone/feeding_phone";

		// Only active children named "food" or "silhouette" are taken; others are ignored.
		GMSpriteObject[] sprites = gameObject.GetComponentsInChildren<GMSpriteObject>();
		foreach( GMSpriteObject obj in sprites )
		{
			if( obj.name == "food" )
			{
				_foodSprite = obj.GetComponent<GMSprite>();
			}
			else if( obj.name == "silhouette" )
			{
				_silhouetteSprite = obj.GetComponent<GMSprite>();
			}
		}
		
		//Burst Particles
		if (_burstParticles == null)
		{
			_burstParticles = new GMParticles("feeding_burst");
			_burstParticles._gameObject.transform.parent = this.gameObject.transform.parent; 
			_burstParticles._gameObject.transform.localPosition = this.gameObject.transform.localPosition;
		}
	}
	
	public void SetParticlePosition()
	{
		_burstParticles._gameObject.transform.localPosition = this.gameObject.transform.localPosition;
		Vector3 pos = _burstParticles._gameObject.transform.localPosition;
		pos.z = -2; //Matches the feedingpage z value from unity
		_burstParticles._gameObject.transform.localPosition = pos;
	}
	
	public void ResetSprites()
	{
		_silhouetteSprite.UpdateHitBox();
		_silhouetteSprite.SetVisible(true);
		_foodSprite.SetVisible(false);
		
		HideParticles();
	}
	
	public void HideParticles()
	{
		_burstParticles.Stop();
		_burstParticles._gameObject.SetActive(false);
	}
	
	public void ShowFoodSprite()
	{
		_foodSprite.SetVisible(true);
		_silhouetteSprite.SetVisible(false);
		_burstParticles.Play();
	}
	
	public void UpdateSprites(FoodItemType type)
	{
		_foodSprite.SetSpriteDetails(FOOD_ITEM_PATH, GetType(type) + ITEM_SUFFIX);
		_silhouetteSprite.SetSpriteDetails(FOOD_ITEM_PATH, GetType(type) + SHADOW_SUFFIX);
		// The slot keeps its type so menu items can match against it in FindMatch.
		_foodType = type;
	}

	public void SetVisible(bool show)
	{
		this.gameObject.SetActive( show );
	}

	public static FoodItemType GetType( string typeStr )
	{
		// Linear search; unknown text and the empty string both return NONE.
		foreach( FoodItemType type in _foodNames.Keys )
		{
			if( _foodNames[type] == typeStr )
			{
				return type;
			}
		}
		
		return FoodItemType.NONE;
	}

	public static string GetType( FoodItemType type )
	{
		// Throws for a type missing from the table.
		return _foodNames[type];
	}
}
