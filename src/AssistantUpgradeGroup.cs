/*
 * Drives one assistant's entry in the collection window: a main button, an upgrade button, an
 * outline sprite and six body-part buttons, where index 5 is the second foot and maps back to 4.
 * SetAssistantId loads the assistant's data and completion state. Missing parts get "INC_" button
 * data, while a complete assistant gets the outline1 sprite, its upgradeable flag and its cost.
 * Pressing the main button of a complete assistant with no station starts a drag using
 * AssistantManager's shared held sprite. MouseMove moves that sprite and MouseUp releases it
 * through ReleaseAssistantFromUI. UpdateButtonVisibility works out button visibility from
 * completion, station, upgradeability and money.
 */
using UnityEngine;
using System.Collections.Generic;


public class AssistantUpgradeGroup:MonoBehaviour
{
	
	/// <summary>
	/// 1-based assistant id, also used as the key into the assistant database.
	/// </summary>
	public int _ID = 1;
	
	public AssistantData _data;
	
	Button _button;
	Button _upgradeButton;
	GMSprite _outline;
	
	bool _isComplete;
	/// <summary>
	/// True while this group is dragging its assistant.
	/// </summary>
	bool _holdSprite;
	bool _hasStation;
	
	public bool _isUpgradeable;
	
	Vector3 _localOriginalPos;
	
	int _cost;
	
	/// <summary>
	/// -1 when no part is hovered, otherwise 0..4 after MouseMove maps 5 to 4.
	/// </summary>
	public int _hoveredPart = -1;	
	
	List<Button> _bodyParts;
	
	void Awake()
	{
		_isUpgradeable = false;
		
		Transform asstButtonTransform = gameObject.transform.FindChild("button_asst");
		Assertion.AssertNotNull(asstButtonTransform, "button_asst");
		_button = asstButtonTransform.gameObject.GetComponent<Button>();
		_button.InitializeFromPrefab();
		_button.SetToDefault();
		_button.SetText(string.Empty);
		
		
		Transform asstUpgradeTransform = gameObject.transform.FindChild("button_upgrade");
		Assertion.AssertNotNull(asstUpgradeTransform, "button_upgrade");
		_upgradeButton = asstUpgradeTransform.gameObject.GetComponent<Button>();
		_upgradeButton.InitializeFromPrefab();
		_upgradeButton.SetToDefault();
		_upgradeButton.SetVisible(false);
		
		_upgradeButton._buttonPressedEvent = new Button.ButtonPressEvent(UpgradeAssistant);
		
		
		
		Transform outlineTransform = gameObject.transform.FindChild("outline");
		Assertion.AssertNotNull(outlineTransform, "outline");
		_outline = outlineTransform.gameObject.GetComponent<GMSprite>();
		
		_bodyParts = new List<Button>();
		
		// Reads button_part_0 through button_part_5, six buttons in all, each hidden until Show.
		for (int idx = 0; idx < 6; idx++)
		{
			string buttonName = "button_part_"+idx.ToString();
			Transform partTransform = gameObject.transform.FindChild(buttonName);
			
			Button part = partTransform.gameObject.GetComponent<Button>();
			part.InitializeFromPrefab();
			part.SetVisible(false);
			
			_bodyParts.Add(part);

		}
	}
	
	
	void Start()
	{

	}
	
	
	void Update ()
	{

	}

	public void UpdateHitBox()
	{
		_button.UpdateHitBox();
		_upgradeButton.UpdateHitBox();
		
		
		// Part hit boxes are only refreshed for incomplete assistants, since Show hides the parts
		// once complete.
		if (!_isComplete)
		{
			for (int idx = 0; idx < _bodyParts.Count; ++idx)
			{	
				_bodyParts[idx].UpdateHitBox();	
			}
		}
	}

	public void SetAssistantId(int id)
	{
		_ID = id;
		_data = GMDataManager.GetInstance()._assistantDatabase[_ID];
		
		_isComplete = PlayerDataManager.GetInstance().GetActiveProfile().IsAssistantComplete(_ID);
	
		
		if (!_isComplete)
		{
			for (int idx = 0; idx < 5; ++idx)
			{
				// For each missing part, the button's data id is split on '_' and its last piece
				// is used; for example, an id ending in "_X" becomes "INC_X".
				if (PlayerDataManager.GetInstance().GetActiveProfile().GetAssistantBodyPart(_ID, idx) <= 0)
				{

					string buttonStr = _bodyParts[idx]._data._ID;
					
					string[] buttonStrs = buttonStr.Split(new char[] {'_'}); 
					string incName = "INC_" + buttonStrs[buttonStrs.Length-1];
					
					_bodyParts[idx].SetButtonData(incName);
					
					// The foot at index 4 also sets button 5, the second foot, to the same data.
					if (idx == 4)
					{
						_bodyParts[idx+1].SetButtonData(incName);
					}
				}
			}
		}		
		
		else
		{
			// need to switch to collection where all the pieces look the same
			
			int outlineID = _outline.GetSpriteIdByName("butler_outline1");
			 _outline.SwitchCollectionAndSprite(_outline.Collection, outlineID);
			
			
			// set upgradeable
			Assistant asst = AssistantManager.GetInstance().GetAssistantById(_ID);
			
			if (asst != null)
			{
				_isUpgradeable = asst.IsUpgradeable();
			}
			
			AssistantUpgradeData upgradeData = UpgradeManager.GetInstance().GetAssistantData(_ID);			
			_cost = upgradeData._cost;
			
			SetButtonToUpgraded();
			
		}
		// Runs for both branches, so _hasStation is set before the first visibility update.
		UpdateHasStation();
	}
	
	// switch appropriate button to upgraded button
	public void SetButtonToUpgraded()
	{
	
		Assistant asst = AssistantManager.GetInstance().GetAssistantById(_ID);
		
		// asst is null-checked here, as in SetAssistantId.
		if (asst != null && asst._level > 1)
		{	
			_button.SetButtonData("ASSTBODYUPGRADE");
		}	

	}
	
	public int GetAssistantId()
	{
		return _ID;
	}
	
	public void Show()
	{
		UpdateHasStation();
		
		for (int idx = 0; idx < _bodyParts.Count; ++idx)
		{	
			_bodyParts[idx].SetVisible(!_isComplete);	
		}
		
		UpdateButtonVisibility();
		
	}
	
	public bool MouseDown(float x, float y)
	{	
		// A hold starts only if the main button is pressed, the assistant is complete and it has
		// no station. The result is what the window treats as a hit.
		_holdSprite = _button.MouseDown(x, y) && _isComplete && !_hasStation;
		if (_holdSprite)
		{
			HoldAssistant(x, y);
		}
		
		// dont check upgrade button if assistant was held!
		if (!_holdSprite)
		{
			_upgradeButton.MouseDown(x, y);
		}
		
		return _holdSprite;
	}
	
	public bool MouseMove(float x, float y)
	{
		// Reset on every move; if several part buttons report a hit, the last index wins.
		_hoveredPart = -1;
		
		_button.MouseMove(x, y);
		_upgradeButton.MouseMove(x, y);
		
		if (!_isComplete)
		{
			for (int idx = 0; idx < _bodyParts.Count; ++idx)
			{	
				if (_bodyParts[idx].MouseMove(x, y))
				{
					_hoveredPart = idx;
				}
				
				else if (_bodyParts[idx].DisabledHitTest(x, y))
				{
					_hoveredPart = idx;
				}
			}
			
			// The second foot at index 5 is reported as part 4, matching the five part slots the
			// data uses.
			if (_hoveredPart == 5) 
			{
				_hoveredPart = 4;
			}
		}

		if (_holdSprite)
		{
			// While dragging, the held sprite follows the cursor.
			AssistantManager.GetInstance()._heldSprite.SetPosition (x, y);
		}
		
		return _hoveredPart != -1;
	}
	
	public bool MouseUp(float x, float y)
	{
		if (_isComplete)
		{
			_button.SetVisible(true);
			
			// Releases the drag through AssistantManager, then rereads the station state, which
			// the release may have changed.
			if (_holdSprite)
			{

				AssistantManager.GetInstance().ReleaseAssistantFromUI(_ID, x, y);
				UpdateHasStation();
			}
			
			if (_upgradeButton.IsVisible())
			{
				_upgradeButton.MouseUp(x, y);
			}
			
		}
		
		// The hold is cleared on every release, whether or not the assistant is complete.
		_holdSprite = false;
		UpdateButtonVisibility();
		
		return _button.MouseUp(x, y);
	}
	
	// display sprite over ui so we can drag it around
	// change sprite first
	public void HoldAssistant(float x, float y)
	{
		_button.SetVisible(false);
		
		Assistant asst = AssistantManager.GetInstance().GetAssistantById(_ID);
		
		// Sprite choice matches SetHeldVisibility: the upgrade sprite for level above 1. asst is
		// read without a null check.
		if (asst._level > 1)		
		    AssistantManager.GetInstance()._heldSprite.SwitchSprite("butler_whole_upgrade");
		else
		    AssistantManager.GetInstance()._heldSprite.SwitchSprite("butler_whole");
		
		AssistantManager.GetInstance()._heldSprite.SetVisible(true);
		AssistantManager.GetInstance()._heldSprite.SetPosition(x, y);

		StationManager.GetInstance().SetPlatformGlow(true);
		AssistantManager.GetInstance().SetHeldAssistant(_ID);
		
		// If the cursor is already over a platform, the held sprite is hidden at once.
		AssistantPlatform hit = StationManager.GetInstance().GetHitPlatform(x, y);
		
		// got the assistant sprite over a platform right away... so we hide the sprite
		if (hit != null)
		{	
			AssistantManager.GetInstance()._heldSprite.SetVisible(false);
		}
	}
	
	public void SetToHoldAssistant()
	{
	
		if (_isComplete)
		{
			_holdSprite = true;
			
			UpdateButtonVisibility();

			
		}
	}
	
	public void Shown()
	{
		UpdateHasStation();
		UpdateButtonVisibility();
		
		// A hold carried over from earlier is dropped unless AssistantManager still holds this
		// same assistant.
		if (_isComplete && _holdSprite)
		{
			Assistant heldAsst = AssistantManager.GetInstance()._heldAssistant;
			
			bool isValidHold = false;
			if (heldAsst != null)
			{
				if (heldAsst._data._ID == _ID)
				{
					isValidHold = true;
				}
			}
			
			if (!isValidHold)
			{	
				_holdSprite = false;
			}
		}		
	}
	
	public void Hide()
	{
		_holdSprite = false;
		
	}
	
	public void UpdateButtonVisibility()
	{
		bool visible = false;
		
		if (!_isComplete)
		{
			visible = false;
		}
		
		else
		{
			visible = !IsAssignedToStation();
		}

		_button.SetVisible(visible);
		
		// Example: with cost 500 and money 400, the upgrade button stays hidden even when the
		// assistant is upgradeable and complete.
		_upgradeButton.SetVisible( _isUpgradeable  && _isComplete &&  !(_cost > PlayerDataManager.GetInstance().GetActiveProfile()._money) );
	}
	
	public void SetHeldVisible(bool visible)
	{
		AssistantManager.GetInstance()._heldSprite.SetVisible(visible);
	}
	
	
	public bool IsAssignedToStation()
	{
		return _hasStation;
	}
	
	public bool IsComplete()
	{
		return _isComplete;
	}
	
	public GameObject GetHoveredButton()
	{
		// Returns null when no part is hovered, which makes ShowToolTip hide the tooltip.
		if (_hoveredPart <= -1)
		{
			return null;
		}
		
		return _bodyParts[_hoveredPart].GetGameObject();
	}	
	
	public GameObject GetPartButton(int part)
	{

		// Out-of-range indices return null instead of throwing.
		if (part < 0 || part >= _bodyParts.Count)
		{
			return null;
		}
		
		return _bodyParts[part].GetGameObject();
	}

	public void UpdateHasStation()
	{
		Assistant asst = AssistantManager.GetInstance().GetAssistantById(_ID);
		
		if (asst == null)
		{	
			_hasStation = false;
		}
		
		else
		{
			_hasStation = asst.IsAssignedToStation();
		}
	}

	public void UpgradeAssistant()
	{
		// Does nothing unless the assistant was marked upgradeable.
		if (!_isUpgradeable)
		{
			return;
		}
		
		Assistant assistantToUpgrade = AssistantManager.GetInstance().GetAssistantById(_ID);
		
		UpgradeConfirmWindow UConfirm = (UpgradeConfirmWindow)UIManager.GetInstance().GetWindow(UI_Type.UPGRADE_CONFIRMATION);
		UConfirm.SetupAssistant(assistantToUpgrade);
		UConfirm.Show();

		// need to check if still upgradeable, and also recalculate the upgrade cost
		_isUpgradeable = assistantToUpgrade.IsUpgradeable();
		
		if (_isUpgradeable)
		{
			// only need to update cost if upgradeable, since would be no upgrade button otherwise
			AssistantUpgradeData upgradeData = UpgradeManager.GetInstance().GetAssistantData(_ID);			
			_cost = upgradeData._cost;
		}
		
		Window win = UIManager.GetInstance().GetWindow(UI_Type.ASSISTANT_WINDOW);
		if (win != null)
		{
			AssistantCollectionWindow AssistWin = (AssistantCollectionWindow)win;
			AssistWin.Hide();
		}
		
		UpdateButtonVisibility();
	}
	
}
