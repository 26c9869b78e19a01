/*
 * Represents one menu button in the feeding game, a background panel with a food icon parented to
 * it. FindMatch links it to the first plate slot holding the same food and picks the icon's idle
 * callback; clicking the panel while idle flies the icon to that slot, or to the plate if
 * unmatched, and the callback either completes and scores the placement or sends the icon back
 * home.
 */
using UnityEngine;
using System.Collections.Generic;

public class FoodMenuItem : MonoBehaviour
{	
	/// <summary>
	/// IDLE accepts clicks, MOVING_TO_PLATE and RETURNING cover the flight out and back, and
	/// IN_PLATE ignores further clicks.
	/// </summary>
	private enum State
	{
		IDLE,
		MOVING_TO_PLATE,
		RETURNING,
		IN_PLATE,
	}
	
	public FoodMenuItemPos		_position;

	private FeedingGamePlate	_parentWindow;

	private GMSpriteObject		_backgroundPanel;
	private GMSpriteObject		_foodSprite;
	private FoodItem			_targetItem;
	private FoodItemType		_foodType;
	private State				_state;
	private const float 		IPAD_TRANSLATE_SPEED = 800f;
	private const float 		IPHONE_TRANSLATE_SPEED = 1200f;

	private const string		MENU_ITEM_SUFFIX = "c";
	private const string		MENU_BG_DEFAULT = "panel";
	private const string		MENU_BG_HOVER = "panel_hover";
	private string				FOOD_ITEM_PATH = "SpriteCollections/microgames/feeding_game";
	
	public void Initialize( FeedingGamePlate parent )
	{
		FOOD_ITEM_PATH = "SpriteCollections/microgames_phone/feeding_phone";

		GMSpriteObject[] sprites = gameObject.GetComponentsInChildren<GMSpriteObject>();
		foreach( GMSpriteObject obj in sprites )
		{
			if( obj.name == "bg" )
			{
				_backgroundPanel = obj;
			}
			else if( obj.name == "item" )
			{
				_foodSprite = obj;
			}
		}
		
		_foodSprite.transform.parent = _backgroundPanel.transform;
		// Icon speed is 800 when IS_IPAD is set and 1200 otherwise.
		_foodSprite.translationSpeed = GlobalVariables.IS_IPAD ? IPAD_TRANSLATE_SPEED : IPHONE_TRANSLATE_SPEED;
		_parentWindow = parent;
	}
	
	public void UpdateSprites(FoodItemType type)
	{
		_foodSprite.SetSpriteDetails(FOOD_ITEM_PATH, FoodItem.GetType(type) + MENU_ITEM_SUFFIX);
		_foodType = type;
	}

	public void SetVisible(bool show)
	{
		this.gameObject.SetActive( show );
	}

	public bool FindMatch(List<FoodItem> foodsInPlate)
	{
		// reset the target item
		if( _targetItem != null )
		{
			_targetItem = null;
		}

		// The first matching slot wins, so two menu items of the same type both target the same
		// slot.
		foreach( FoodItem food in foodsInPlate )
		{
			if( food.foodType == _foodType )
			{
				_targetItem = food;
				
				_foodSprite._onIdle = CorrectItem;
				return true;
			}
		}
		
		_foodSprite._onIdle = TranslateBack;
		return false;
	}
	
	public void SetupFunctions()
	{
		_backgroundPanel.UpdateHitBox();
		_backgroundPanel._onHoverIn = SetHover;
		_backgroundPanel._onHoverOut = ResetHover;
		_backgroundPanel._onClick = FoodSelected;
		
		_foodSprite.UpdateHitBox();
		_state = State.IDLE;
	}
	
	public void FoodSelected( GMSpriteObject obj )
	{
		if( _state == State.IDLE )
		{
			if( _targetItem != null )
			{
				// A matched icon flies to its slot's food sprite; an unmatched one flies to the
				// plate sprite's position.
				_foodSprite.TranslateFromAbsolute( _targetItem.FoodSprite.GetAbsolutePosition() );
			}
			else
			{
				_foodSprite.TranslateFromAbsolute( _parentWindow.PlateSprite.GetAbsolutePosition() );
			}
			_state = State.MOVING_TO_PLATE;
		}
	}

	public void TranslateBack(GMSpriteObject obj)
	{
		// An unmatched icon needs two idle callbacks to reset: the first sends it back and sets
		// RETURNING, the second restores IDLE.
		if( _state == State.MOVING_TO_PLATE )
		{
			obj.TranslateFromAbsolute( obj.GetOriginalPosition() );
			_state = State.RETURNING;
		}
		else if ( _state == State.RETURNING )
		{
			_state = State.IDLE;
		}
	}
	
	public void CorrectItem( GMSpriteObject obj )
	{
		// Overlap correct item
		obj.SetPosition( obj.GetOriginalPosition() );
		
		// The icon is moved home before the whole item is hidden, then the slot shows its food and
		// the plate counts the score.
		SetVisible(false);
		_targetItem.ShowFoodSprite();
		
		_parentWindow.UpdateScore(this);
		_state = State.IN_PLATE;
	}
	
	public void FoodDropped(GMSpriteObject obj)
	{
		// Without a target, or without overlap with the target's silhouette, the icon slides home;
		// an overlap is accepted the same way CorrectItem completes a placement.
		if( _targetItem == null )
		{
			obj.TranslateFromAbsolute( obj.GetOriginalPosition() );
		}
		else if( obj.HitTest(_targetItem.silhouetteSprite) )
		{
			// overlap accepted
			obj.SetPosition( obj.GetOriginalPosition() );
			
			SetVisible(false);
			_targetItem.ShowFoodSprite();
			
			_parentWindow.UpdateScore(this);
		}
		else
		{
			obj.TranslateFromAbsolute( obj.GetOriginalPosition() );
		}
	}
		
	public void SetHover( GMSpriteObject obj )
	{
		obj.SetSpriteDetails( FOOD_ITEM_PATH, MENU_BG_HOVER ); 
	}
	
	public void ResetHover( GMSpriteObject obj )
	{
		obj.SetSpriteDetails( FOOD_ITEM_PATH, MENU_BG_DEFAULT ); 
	}
	
	public bool MouseDown(float x, float y)
	{
		bool clicked = false;
		
		// Both the icon and the panel get the press, and either one counts as a hit.
		if( _foodSprite.MouseDown(x, y) )
		{
			clicked = true;
		}
		if( _backgroundPanel.MouseDown(x, y) )
		{
			clicked = true;
		}

		return clicked;
	}
	
	public void MouseMove(float x, float y)
	{
		_foodSprite.MouseMove(x,y, false);
		_backgroundPanel.MouseMove(x,y, false);
	}
	
	public bool MouseUp(float x, float y)
	{
		bool released = false;
		
		if( _foodSprite.MouseUp(x,y) )
		{
			released = true;
		}
		if( _backgroundPanel.MouseUp(x,y) )
		{
			released = true;
		}
		
		return released;
	}
}
