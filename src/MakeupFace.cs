/*
 * Runs one round of a pick-the-right-item puzzle on a zombie face. Initialize collects the zombie
 * sprites, menu slots and face items from the children, and Setup or Setup_Test loads the round
 * data and shows only the answer item, as an outline. Shown sets each slot's click and idle
 * callbacks. A click slides the slot's item sprite to the answer item; when it goes idle, a
 * correct pick reveals the item and reports a win, while a wrong pick slides back and then either
 * loses or unlocks. Pointer input reaches every slot until the window's end flag is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class MakeupFace : MonoBehaviour
{
	private const string EXPRESSION_ANGRY = "_angry";
	private const string EXPRESSION_HAPPY = "_happy";
	private const float TRANSLATE_SPEED = 800.0f;

	private MicrogamesWindow _mainWindow;
	private MakeupGameData _makeupData;
	private Dictionary<MakeupMenuPos, MakeupMenuItem> _choices;
	private Dictionary<MakeupItemType, MakeupFaceItem> _makeupItems;
	private GMSpriteObject _zombieSprite;
	private GMSpriteObject _zombieExpression;
	private string _zombieName;
	/// <summary>
	/// Set by the first accepted click and cleared only by Shown or by a wrong pick when errors are
	/// allowed, so a second click during a slide is ignored.
	/// </summary>
	private bool _selectionLock;
	
	//Asset collection
	private string COLLECTION_NAME = "SpriteCollections/microgames/makeup";


	public MakeupFace()
	{
	}

	public void SetMainWindow(MicrogamesWindow window)
	{
		_mainWindow = window;
	}

	public float GetGameTime()
	{
		return _makeupData._gameTime;
	}

	public void Initialize()
	{
        COLLECTION_NAME = "SpriteCollections/microgames_phone/makeup_phone";


		// Each step returns early once its target is filled, so calling Initialize again does not
		// rescan the children.
		InitializeSprites();
		InitializeMenu();
		InitializeItems();
	}

	private void InitializeSprites()
	{
		if (_zombieSprite != null)
			return;

		var sprites = gameObject.GetComponentsInChildren<GMSpriteObject>(true);
		foreach (var item in sprites)
		{
			if (item.name == "zombie")
				_zombieSprite = item;
			else if (item.name == "zombie_expression")
				_zombieExpression = item;
		}

		Assertion.AssertNotNull(_zombieSprite, "_zombieSprite");
		Assertion.AssertNotNull(_zombieExpression, "_zombieExpression");
	}

	private void InitializeMenu()
	{
		if (_choices != null)
			return;

		_choices = new Dictionary<MakeupMenuPos, MakeupMenuItem>();
		var menu = gameObject.GetComponentsInChildren<MakeupMenuItem>(true);
		foreach (var item in menu)
		{
			item.Initialize();
			// If two menu items share a position, the one found later in the child search replaces
			// the earlier one.
			if (_choices.ContainsKey(item._position)) {
				_choices[item._position] = item;
			} else {
				_choices.Add(item._position, item);
			}
		}
	}

	private void InitializeItems()
	{
		if (_makeupItems != null)
			return;

		_makeupItems = new Dictionary<MakeupItemType, MakeupFaceItem>();

		var items = gameObject.GetComponentsInChildren<MakeupFaceItem>(true);
		foreach (var item in items)
		{
			if (_makeupItems.ContainsKey(item._type)) {
				_makeupItems[item._type] = item;
			} else {
				_makeupItems.Add(item._type, item);
			}
		}
	}

	public void Setup_Test(int testLevel)
	{
		_makeupData = MicrogameManager.GetInstance().GetMakeupData(testLevel);
		SetupMakeupGame();
		SetupZombieSprite(null);
	}

	public void Setup(Zombie zombie)
	{
		_makeupData = MicrogameManager.GetInstance().GetMakeupData(zombie.GetCurrentActivity()._activityVariable);
		SetupMakeupGame();
		SetupZombieSprite(zombie);
	}

	/// <summary>
	/// Every position in the round data must have a menu slot and the answer must have a face item,
	/// otherwise the dictionary indexers throw.
	/// </summary>
	private void SetupMakeupGame()
	{
		_makeupItems[_makeupData._answer].SetState(MakeupFaceItem.e.OUTLINE);

		foreach (var key in _makeupData._choices.Keys)
		{
			_choices[key].SetType(_makeupData._choices[key]);
		}

		foreach (var key in _makeupItems.Keys)
		{
			_makeupItems[key].gameObject.SetActive(key == _makeupData._answer);
		}

	}

	private void SetupZombieSprite(Zombie zombie)
	{
		if (zombie == null)
		{
			_zombieName = "z01";
		}
		else
		{
			// For example a _spriter of "3" gives "z03", "10" gives "z10", and a null zombie gives
			// "z01"; the angry expression then uses "z03_angry".
			if (zombie._spriter == "10")
			{
				_zombieName = "z" + zombie._spriter;
			}
			else
			{
				_zombieName = "z0" + zombie._spriter;
			}
		}

		_zombieSprite.SetSpriteDetails(COLLECTION_NAME, _zombieName);
		_zombieExpression.SetSpriteDetails(COLLECTION_NAME, _zombieName + EXPRESSION_ANGRY);
		
	}

	public void Shown()
	{
		_selectionLock = false;
		foreach (var item in _choices.Values)
		{
			item.UpdateHitBox();
			if (item._type == _makeupData._answer)
			{
				// Both branches use the same click handler; correct and wrong picks differ only in
				// the idle callback the item sprite runs after its slide.
				item._onClick = MoveToTarget;
				item._itemSprite._onIdle = OnIdleCorrect;
			}
			else
			{
				item._onClick = MoveToTarget;
				item._itemSprite._onIdle = OnIdleWrong;
			}

			item._itemSprite.translationSpeed = TRANSLATE_SPEED;
			
		}


	}

	public void MoveToTarget(GMSpriteObject obj)
	{
		if (_selectionLock)
			return;

		_selectionLock = true;

		MakeupMenuItem item = obj as MakeupMenuItem;
		item._itemSprite.TranslateFromAbsolute(_makeupItems[_makeupData._answer].GetAbsolutePosition());
	}

	public void OnIdleCorrect(GMSpriteObject obj)
	{
		obj.gameObject.SetActive(false);
		obj.SetPosition(obj.GetOriginalPosition());
		_makeupItems[_makeupData._answer].SetState(MakeupFaceItem.e.SHOWN);
		_zombieExpression.SetSpriteDetails(COLLECTION_NAME, _zombieName + EXPRESSION_HAPPY);

		_mainWindow.MicrogameWon();
		_mainWindow.PlayDefaultUltraLoca();
		AchievementManager.GetInstance().Trigger(AchievementTriggerType.MIC_MAKEUP);
	}

	public void OnIdleWrong(GMSpriteObject obj)
	{
		obj.TranslateFromAbsolute(obj.GetOriginalPosition());
		// Swapping the idle callback makes the next idle, after the slide back, run the
		// fail-or-retry check instead of sliding again.
		obj._onIdle = OnReturn;
	}

	public void OnReturn(GMSpriteObject obj)
	{
		if (_makeupData._failOnError)
		{
			_makeupItems[_makeupData._answer].gameObject.SetActive(false);
			_mainWindow.MicrogameLost();
		}
		else
		{
			// Restoring OnIdleWrong and clearing the lock lets the player try another slot.
			obj._onIdle = OnIdleWrong;
			_selectionLock = false;
		}

	}

	public bool MouseDown(float x, float y)
	{
		if (_mainWindow._endFlag)
			return false;

		foreach (var item in _choices.Values)
		{
			item.MouseDown(x, y);
		}

		return false;
	}

	public void MouseMove(float x, float y)
	{
		if (_mainWindow._endFlag)
			return;

		foreach (var item in _choices.Values)
		{
			item.MouseMove(x, y, false);
		}
	}

	public bool MouseUp(float x, float y)
	{
		if (_mainWindow._endFlag)
			return false;

		foreach (var item in _choices.Values)
		{
			item.MouseUp(x, y);
		}

		return false;
	}
}
