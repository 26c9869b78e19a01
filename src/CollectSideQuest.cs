/*
 * Runs a hidden object side quest. Prepare instantiates a prefab chosen by the item_set data
 * value, adding a _phone suffix on phones, and parents it under the interior background. It
 * collects every GMSprite in that prefab, each with a hit flag at the same index and a
 * HiddenObjectFade component. MouseDown finds the first visible, unhit sprite under the point,
 * fades or hides it, advances the counter shown on the HUD, and completes the quest when all
 * sprites are hit. PrepareTutorials can point a tutorial arrow at the HUD side quest icon, and
 * ProcessTutorials advances that tutorial's node on its next call.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectSideQuest : SideQuest
{
	//---------------------------------------------------------------
	//Private constants
	//---------------------------------------------------------------
	private const int _TUTORIAL_ID = 32;
	
	//---------------------------------------------------------------
	//Private variables
	//---------------------------------------------------------------
	private GameObject _collectionObj;
	private List<GMSprite> _itemSprites;
	/// <summary>
	/// _itemHit[i] marks whether _itemSprites[i] has been collected. The two lists are filled
	/// together, so their indices match.
	/// </summary>
	private List<bool> _itemHit;
	/// <summary>
	/// Counts the sprites hit so far; reaching _itemSprites.Count completes the quest.
	/// </summary>
	private int _hitCounter;
	/// <summary>
	/// Set once the profile shows the tutorial as done or the trigger succeeds, so later
	/// PrepareTutorials calls return at once.
	/// </summary>
	private bool _tutorialShown;
	private bool _tutorialOn;
	//---------------------------------------------------------------
	//METHODS
	//---------------------------------------------------------------
	public override void Prepare()
	{
		string sidequestName = "GMPrefabs/SideQuests/" + Data.GetData("item_set");
		
		//phones use separate, shorter side quests
		if (AppManager.GetInstance().IsPhone())
			sidequestName += "_phone";
		
		_collectionObj = (GameObject)Object.Instantiate(PrefabManager.GetInstance().GetPrefab(sidequestName));
		Assertion.AssertNotNull(_collectionObj, sidequestName);
		_collectionObj.transform.parent = InteriorBackground.GetInstance()._gameObject.transform; 
		_itemSprites = new List<GMSprite>();
		_itemHit = new List<bool>();
		foreach (GMSprite sp in _collectionObj.GetComponentsInChildren<GMSprite>())
		{
			// Hit boxes are refreshed before the sprites are stored, since GetHitItem tests
			// against them.
			sp.UpdateHitBox();
			HiddenObjectFade hf = sp.GetGameObject().AddComponent<HiddenObjectFade>();
         	// The fade gets the object's name plus a b suffix, so a sprite object named cup is
         	// given cupb.
         	hf.SetSpriteName(sp.GetGameObject().name + "b");
			_itemSprites.Add(sp);
			_itemHit.Add(false);
		}
		NotificationManager.GetInstance().AddToNotifications(NotificationType.SIDEQUEST_COLLECTION);
		Notification notification = NotificationManager.GetInstance().GetNotification(NotificationType.SIDEQUEST_COLLECTION);
		if (notification != null)
		{
			notification.SetText(Language.Get(Data.GetData("text_start")));
			notification.SetIcon(Data.GetData("icon"));
		}
		_itemCount = Data.GetDataInt("object_count");
		
		// For town ID 2 only, the background sprite filler_02 is hidden while the quest is set up.
		if (LevelManager.GetInstance()._townID == 2)
		{
			InteriorBackground.GetInstance().SetSpriteVisible("filler_02", false);
		}
	}
	
	public override void Destroy()
	{
		_itemSprites = null;
		Data = null;
		Object.Destroy(_gameObject);
	}
	
	public override void PrepareTutorials()
	{
		int tutorialID = _TUTORIAL_ID;
		if (_tutorialShown)
			return;
		// A stored tutorial value of 1 means the profile has already seen it, and nothing is
		// triggered.
		_tutorialShown = PlayerDataManager.GetInstance().GetActiveProfile().GetTutorial(tutorialID) == 1;
		if (_tutorialShown)
			return;
		// The trigger result sets both flags, so a trigger that returns false is tried again on
		// the next call.
		_tutorialOn = TutorialManager.GetInstance().TriggerSidequestTutorial(tutorialID);
		
		_tutorialShown = _tutorialOn;
		
		if (_tutorialOn)
		{
			MainHud myHud = (MainHud)UIManager.GetInstance().GetWindow(UI_Type.HUD);
			GameObject sideQuestIcon = myHud.GetSideQuestIcon();
			if (sideQuestIcon != null)
			{
				TutorialManager.GetInstance().SetTargetWithOffset(sideQuestIcon, new Vector2(-0.14f, 0.11f), new Vector2(-0.1f, 0.07f)); 
				TutorialManager.GetInstance().SetArrowLayer(-GlobalVariables.UI_LAYER - 20f);
			}
		}
	}
	
	public override void ProcessTutorials()
	{
		if (_tutorialOn)
		{
			// _tutorialOn is cleared first so the node is advanced at most once, and only while
			// the current tutorial is still this one.
			_tutorialOn = false;
			if (TutorialManager.GetInstance().GetCurrentTutorialID() == _TUTORIAL_ID)
			{
				TutorialManager.GetInstance().IncrementNode();
			}
		}
	}
	
	//---------------------------------------------------------------
	//INPUTHANDLER IMPLEMENTATION
	//---------------------------------------------------------------
	public override bool MouseDown(float x, float y)
	{
		int index = GetHitItem(x, y);
		if (index >= 0)
		{	
			HiddenObjectFade ho = _itemSprites[index].GetGameObject().GetComponent<HiddenObjectFade>();
			if (ho != null)
			{
				ho.StartFade();
			}
			else
			{
				_itemSprites[index].SetVisible(false);
			}
			_hitCounter++;
			_itemHit[index] = true;
			Window hud = UIManager.GetInstance().GetWindow(UI_Type.HUD);
			if (hud != null)
			{
				((MainHud)hud).SetSideQuestText(_hitCounter + "/" + _itemSprites.Count);
			}
			// The last hit completes the quest and plays the achievement sound; every earlier hit
			// plays the other cue.
			if (_hitCounter == _itemSprites.Count)
			{
				CompletedSideQuest();
				AppManager.GetInstance().PlaySFX("acheivement", false);
			}
			else
			{
				AppManager.GetInstance().PlaySFX("butler", false);
			}
		}
		return index >= 0;
	}
	
	public int GetHitItem(float x, float y)
	{
		for (int i = 0; i < _itemSprites.Count; i++)
		{
			// Sprites are tested in list order, so the earliest of overlapping items wins. Hit
			// items are skipped, which keeps one that is still fading from being counted twice.
			if (_itemSprites[i].HitTest(x,y) && _itemSprites[i].IsVisible() && !_itemHit[i])
			{
				return i;
			}
		}
		return -1;
	}
	
	public void CompletedSideQuest()
	{
		Notification notification = NotificationManager.GetInstance().GetNotification(NotificationType.SIDEQUEST_COLLECTION);
		if (notification != null)
		{
			notification.SetText(Language.Get(Data.GetData("text_end")));
			NotificationManager.GetInstance().ShowSideQuestNotification();
		}
		SetCompleted();
		Window hud = UIManager.GetInstance().GetWindow(UI_Type.HUD);
		if (hud != null)
		{
			((MainHud)hud).SetCloseWindow(3f);
		}
	}
				
}
