/*
 * Runs the feeding microgame board: it indexes the plate slots and menu buttons found under this
 * object, fills them from level data fetched by test level or by the zombie's current activity,
 * and tracks the menu foods that have a matching plate slot. Initialize must run before any Setup
 * call, because setup reuses the dictionaries and lists Initialize creates. Show rearms the menu
 * buttons and turns the plate back to silhouettes. Each correct placement reports back through
 * UpdateScore, which declares the win once no matched food is left.
 */
using UnityEngine;
using System.Collections.Generic;

public class FeedingGamePlate : MonoBehaviour
{
	private MicrogamesWindow		_mainWindow;
	private FeedingGameData 		_feedingData;
	
	/// <summary>
	/// Keyed by the position set on each child; a later child with the same position replaces an
	/// earlier one, though both had Initialize called.
	/// </summary>
	private Dictionary<FoodMenuItemPos, FoodMenuItem>	_foodsInMenu;
	private Dictionary<FoodItemPos, FoodItem>	_foodsInPlate;
	
	private List<FoodMenuItem>		_keepHiddenMenu;
	private List<FoodItem>			_keepHiddenPlate;
	/// <summary>
	/// Menu items that found a matching plate food in the current level; the game is won when this
	/// list empties.
	/// </summary>
	private List<FoodMenuItem>		_activeItems;
	
	private GMSpriteObject			_plateSprite;
	
	public GMSpriteObject PlateSprite
	{
		get{ return _plateSprite; }
	}
	
	public void SetMainWindow(MicrogamesWindow window)
	{
		_mainWindow = window;
	}
	
	public float GetGameTime()
	{
		return _feedingData.gameTime;
	}
	
	public void Initialize()
	{
		SetupPrefabSprites();
	}
	
	public void Setup_Test(int testLevel)
	{
		_feedingData = MicrogameManager.GetInstance().GetFeedingGameData(testLevel);
		SetupFeedingGame();
	}
	
	public void Setup(Zombie zombie)
	{
		_feedingData = MicrogameManager.GetInstance().GetFeedingGameData(zombie.GetCurrentActivity()._activityVariable);
		SetupFeedingGame();
	}
	
	private void SetupFeedingGame()
	{
		// The hidden lists are created on first setup and cleared on later ones, so a replayed
		// level does not carry over the previous level's empty slots.
		if( _keepHiddenMenu == null )
		{
			_keepHiddenMenu = new List<FoodMenuItem>();
			_keepHiddenPlate = new List<FoodItem>();
		}
		else
		{
			_keepHiddenMenu.Clear();
			_keepHiddenPlate.Clear();
		}

		SetupLevelSprites();
	}
	
	private void SetupPrefabSprites()
	{
		if( _foodsInMenu != null )
		{
			return;
		}
		
		_activeItems = new List<FoodMenuItem>();
		_foodsInMenu = new Dictionary<FoodMenuItemPos, FoodMenuItem>();
		_foodsInPlate = new Dictionary<FoodItemPos, FoodItem>();
		
		// includeInactive is true so slots deactivated by an earlier level are still found.
		GMSpriteObject[] sprites = gameObject.GetComponentsInChildren<GMSpriteObject>(true);
		foreach( GMSpriteObject obj in sprites )
		{
			if( obj.name == "plate" )
			{
				_plateSprite = obj;
			}
		}
		
		FoodItem[] platefoods = gameObject.GetComponentsInChildren<FoodItem>(true);
		foreach( FoodItem item in platefoods )
		{
			item.Initialize();
			
			if( _foodsInPlate.ContainsKey( item._position ) )
			{
				_foodsInPlate[item._position] = item;
			}
			else
			{
				_foodsInPlate.Add(item._position, item);
			}
		}
		
		FoodMenuItem[] menufoods = gameObject.GetComponentsInChildren<FoodMenuItem>(true);
		foreach( FoodMenuItem item in menufoods )
		{
			item.Initialize( this );
			
			if( _foodsInMenu.ContainsKey( item._position ) )
			{
				_foodsInMenu[item._position] = item;
			}
			else
			{
				_foodsInMenu.Add(item._position, item);
			}
		}
	}

	private void SetupLevelSprites()
	{
		_activeItems.Clear();
		List<FoodItem> activeFoods = new List<FoodItem>();
		
		// Every position in the level data must exist as a child slot, or the dictionary lookup
		// throws. A slot whose type is NONE is deactivated and remembered so Show can hide it
		// again.
		foreach( FoodItemPos pos in _feedingData.foodsOnPlate.Keys )
		{
			if( _feedingData.foodsOnPlate[pos] != FoodItemType.NONE )
			{
				_foodsInPlate[pos].UpdateSprites(_feedingData.foodsOnPlate[pos]);
				activeFoods.Add(_foodsInPlate[pos]);
				_foodsInPlate[pos].SetVisible(true);
				_foodsInPlate[pos].ResetSprites();
				
				_foodsInPlate[pos].SetParticlePosition();
			}
			else
			{
				// keep this one hidden
				_keepHiddenPlate.Add(_foodsInPlate[pos]);
				_foodsInPlate[pos].SetVisible(false);
			}
			
			_foodsInPlate[pos].HideParticles();
		}
		
		foreach( FoodMenuItemPos pos in _feedingData.foodsOnMenu.Keys )
		{
			if( _feedingData.foodsOnMenu[pos] != FoodItemType.NONE )
			{
				// Only filled menu slots matching a filled plate food join _activeItems; for
				// example a menu of cake, fish and salad against a plate of cake and salad gives
				// two active items, so two correct placements win.
				_foodsInMenu[pos].UpdateSprites(_feedingData.foodsOnMenu[pos]);
				// valid food 
				_foodsInMenu[pos].SetVisible(true);
				
				// search and set target if match is found
				if( _foodsInMenu[pos].FindMatch(activeFoods) )
				{
					_activeItems.Add(_foodsInMenu[pos]);
				}
			}
			else
			{
				// keep this one hidden
				_keepHiddenMenu.Add(_foodsInMenu[pos]);
				_foodsInMenu[pos].SetVisible(false);
			}
		}
	}

	public void Show()
	{	
		SetupFoods();
		
		// Re-hides the empty slots after SetupFoods, which touches every slot including the hidden
		// ones.
		if( _keepHiddenMenu != null )
		{
			foreach( FoodMenuItem item in _keepHiddenMenu )
			{
				item.SetVisible(false);
			}
		}
		if( _keepHiddenPlate != null )
		{
			foreach( FoodItem item in _keepHiddenPlate )
			{
				item.SetVisible(false);
			}
		}
	}
	
	public void SetupFoods()
	{
		foreach( FoodMenuItemPos key in _foodsInMenu.Keys )
		{
			_foodsInMenu[key].SetupFunctions();
		}
		
		foreach( FoodItemPos key in _foodsInPlate.Keys )
		{
			_foodsInPlate[key].ResetSprites();
		}
	}
	
	public bool MouseDown(float x, float y)
	{
		if(_mainWindow._endFlag)
			return false;
		
		// Stops at the first menu item that takes the press, so only one item handles it.
		foreach( FoodMenuItem item in _foodsInMenu.Values )
		{
			if( item.MouseDown(x,y) )
			{
				return true;
			}
		}
		
		return false;
	}
	
	public void MouseMove(float x, float y)
	{
		if(_mainWindow._endFlag)
			return;
		
		foreach( FoodMenuItem item in _foodsInMenu.Values )
		{
			item.MouseMove(x, y);
		}
	}
	
	public bool MouseUp(float x, float y)
	{
		if(_mainWindow._endFlag)
			return false;
		
		foreach( FoodMenuItem item in _foodsInMenu.Values )
		{
			if( item.MouseUp(x,y) )
			{
				return true;
			}
		}
		
		return false;
	}

	public void UpdateScore(FoodMenuItem item)
	{
		// The sound plays on every call; the win check only fires when the last matched item is
		// removed.
		_activeItems.Remove(item);
		AppManager.GetInstance().PlaySFX("microgames/feeding_changeplate", false);

		if( _activeItems.Count == 0 )
		{
			_mainWindow.MicrogameWon();
			_mainWindow.PlayDefaultUltraLoca();

			AchievementManager.GetInstance().Trigger(AchievementTriggerType.MIC_FEED);
		}
	}
}
