/*
 * Shows a buy-or-cancel dialog for a station, an assistant or the main character, and applies the
 * chosen upgrade only after the window finishes hiding. One of the Setup methods fills the titles,
 * cost, sprites and icons, and records which kind is shown in _asstID and _showingBonnie. Show
 * tweens the window in and pushes the confirmation input layer, and Shown resets _clickedBuy and
 * the buttons. Buy and cancel both hide the window. Hidden then pops the layer and, after a buy
 * outside debug mode, upgrades the assistant, the main character or the current station, checked
 * in that order.
 */
using System;
using UnityEngine;

public class UpgradeConfirmWindow : Window
{
	/// <summary>
	/// Set by ClickedBuy, cleared in Shown and read in Hidden, so an upgrade happens only when the
	/// window is closed with buy.
	/// </summary>
	private bool _clickedBuy;

	/// <summary>
	/// -1 means no assistant is shown; any other value makes Hidden upgrade that assistant ahead of
	/// the other kinds.
	/// </summary>
	private int _asstID = -1;

	/// <summary>
	/// Set by Setup so that Show can hide the second station sprite again each time the window
	/// opens.
	/// </summary>
	private bool _hideSecondSprite;

	private bool _showingBonnie;

	public UpgradeConfirmWindow()
	{
		base.SetupWindow("UpgradeConfirmWindow");
		GMTween component = this._gameObject.GetComponent<GMTween>();
		component.SetupFromAbove(1.76f);
		component._windowShowEvent = new GMTween.WindowShowEvent(this.Shown);
		component._windowHideEvent = new GMTween.WindowHideEvent(this.Hidden);
		this._state = WindowState.HIDDEN;
		this._uiType = UI_Type.UPGRADE_CONFIRMATION;
		this.AssignButtonFunctions();
		this._gameObject.SetActive(false);
		this._hideSecondSprite = false;
		this._showingBonnie = false;
		this._asstID = -1;
		this._texts["text_insufficient"].SetText(Language.Get("IMAGE_SHOPPING_FUNDS"));
	}

	public override void AssignButtonFunctions()
	{
		this._buttons["button_buy"]._buttonPressedEvent = new Button.ButtonPressEvent(this.ClickedBuy);
		this._buttons["button_cancel"]._buttonPressedEvent = new Button.ButtonPressEvent(this.ClickedCancel);
	}

	public void AssignButtonDebugFunctions()
	{
		this._buttons["button_buy"]._buttonPressedEvent = new Button.ButtonPressEvent(this.ClickedHideDebug);
		this._buttons["button_cancel"]._buttonPressedEvent = new Button.ButtonPressEvent(this.ClickedHideDebug);
	}

	public void ClickedBuy()
	{
		this._clickedBuy = true;
		this.Hide();
		AppManager.GetInstance().PlaySFX("buy", false);
	}

	public void ClickedCancel()
	{
		this.Hide();
		AppManager.GetInstance().PlaySFX("button_cancel", false);
		StationManager.GetInstance().ResetUpgradeStationTexture();
	}

	public void ClickedHideDebug()
	{
		this.Hide();
		UIManager.GetInstance().HideBlackFade();
	}

	public override bool ClickedButton(KeyCode keycode)
	{
		if (keycode == KeyCode.Escape)
		{
			this.ClickedCancel();
			return true;
		}
		return false;
	}

	public override void Show()
	{
		this._gameObject.GetComponent<GMTween>().Show();
		this._state = WindowState.ENTERING;
		// Outside debug mode the layer is pushed as the only one processed, which keeps input on
		// this dialog until it hides.
		if (UIManager.GetInstance().DebugMode)
		{
			InputManager.GetInstance().PushLayer(eInputLayers.CONFIRMATION_LAYER, this, LayerControl.PROCESS_THIS_LAYER_IF_HIT);
		}
		else
		{
			InputManager.GetInstance().PushLayer(eInputLayers.CONFIRMATION_LAYER, this, LayerControl.PROCESS_THIS_LAYER_ONLY);
		}
		if (this._hideSecondSprite)
		{
			this._sprites["station2"].SetVisible(false);
		}
		AppManager.GetInstance().PlaySFX("windowopen", false);
	}

	public void Shown()
	{
		this._clickedBuy = false;
		foreach (string current in this._buttons.Keys)
		{
			this._buttons[current].SetState(ButtonState.NORMAL);
		}
		base.RefreshButtonHitboxes();
	}

	public void Hidden()
	{
		InputManager.GetInstance().PopLayer(eInputLayers.CONFIRMATION_LAYER);
		// In debug mode nothing is upgraded; the layer is still popped above.
		if (UIManager.GetInstance().DebugMode)
		{
			return;
		}
		if (this._clickedBuy)
		{
			if (this._asstID != -1)
			{
				Assistant assistantById = AssistantManager.GetInstance().GetAssistantById(this._asstID);
				if (assistantById != null)
				{
					assistantById.UpgradeAssistant();
				}
			}
			else if (this._showingBonnie)
			{
				this._showingBonnie = false;
				Singleton.GetInstance()._mainCharacter.Upgrade();
			}
			else
			{
				StationManager.GetInstance().UpgradeStation();
			}
			// Cleared after a buy so the next purchase does not reuse this assistant unless a
			// setup sets it again.
			this._asstID = -1;
		}
	}

	public void Setup(Station st)
	{
		this._asstID = -1;
		this._showingBonnie = false;
		string text = string.Empty;
		if (st._dataSaved._upgradeLevel <= 0)
		{
			text = Language.Get("PURCHASE_STATION");
		}
		else
		{
			text = Language.Get("STATION_UPGRADE");
		}
		this._texts["text_window_title"].SetText(text);
		// Text keys and the prefab path use the next level: station 4 at level 1 reads
		// STATION4_2_HOVER and STATION4_2_CONFIRM and loads station4_2.
		this._texts["text_title"].SetText(Language.Get(string.Concat(new object[]
		{
			"STATION",
			st._ID,
			"_",
			st._dataSaved._upgradeLevel + 1,
			"_HOVER"
		})));
		this._texts["text_description"].WrapText(Language.Get(string.Concat(new object[]
		{
			"STATION",
			st._ID,
			"_",
			st._dataSaved._upgradeLevel + 1,
			"_CONFIRM"
		})), 350f);
		StationUpgradeData stationUpgradeData = st.GetStationUpgradeData();
		Assertion.AssertNotNull(stationUpgradeData, Language.Get("STATION" + st._ID) + " upgrade data");
		// The base cost is scaled by the profile's price modifier. With discounts, a result that
		// is not even is raised by one: 150 times 0.9 is 135, shown as 136.
		float cost = stationUpgradeData._cost * PlayerDataManager.GetInstance().GetActiveProfile().GetUpgradePriceModifier();
		if (PlayerDataManager.GetInstance().GetActiveProfile().HasUpgradeDiscounts && cost % 2f != 0f)
		{
			cost += 1f;
		}
		this._texts["text_cost"].SetText(cost.ToString("$#,0"));
		this._sprites["station1"].SetAlpha(1f);
		this._sprites["station2"].SetAlpha(1f);
		this._sprites["patiencerate"].SetAlpha(1f);
		this._sprites["addpatience"].SetAlpha(1f);
		this._sprites["taskrate"].SetAlpha(1f);
		GameObject prefab = PrefabManager.GetInstance().GetPrefab(string.Concat(new object[]
		{
			"GMPrefabs/Stations/station",
			st._ID,
			"_",
			st._dataSaved._upgradeLevel + 1
		}));
		Transform transform = prefab.transform.FindChild("sprite1");
		Transform transform2 = prefab.transform.FindChild("sprite2");
		GMSprite component = transform.gameObject.GetComponent<GMSprite>();
		this._sprites["station1"].SwitchCollectionAndSprite(component.Collection, component.spriteId);
		// Caskets, and prefabs without a sprite2 child, show only one station sprite; the choice
		// is stored in _hideSecondSprite for Show.
		if (transform2 != null && !st.IsCasket())
		{
			GMSprite component2 = transform2.gameObject.GetComponent<GMSprite>();
			this._sprites["station2"].SwitchCollectionAndSprite(component.Collection, component2.spriteId);
			this._sprites["station2"].SetVisible(true);
			this._hideSecondSprite = false;
		}
		else
		{
			this._hideSecondSprite = true;
			this._sprites["station2"].SetVisible(false);
		}
		this._sprites["bonnie"].SetAlpha(0f);
		// Freezers and caskets get no effect icons, and affordability comes from the station
		// itself.
		this.SetupIcons(st.IsFreezer() || st.IsCasket(), stationUpgradeData);
		this.SetupInsufficientIndicator(st.IsUpgradeAffordable());
		// The buttons are reassigned because SetupStationDebugMode replaces them with hide-only
		// handlers.
		this.AssignButtonFunctions();
	}

	private void SetupIcons(bool noIcons, StationUpgradeData suData)
	{
		if (noIcons)
		{
			this._sprites["patiencerate"].SetAlpha(0f);
			this._sprites["taskrate"].SetAlpha(0f);
			this._sprites["addpatience"].SetAlpha(0f);
			this._sprites["upgrade_box"].SetAlpha(0f);
		}
		else
		{
			Color color = new Color(0.05f, 0.05f, 0.05f);
			Color color2 = new Color(1f, 1f, 1f);
			this._sprites["upgrade_box"].SetAlpha(1f);
			// Each icon is white when its effect value is 1 or more and near-black otherwise.
			// Effect 0 drives patiencerate, 2 drives taskrate and 1 drives addpatience.
			if (suData._upgradeEffects[0] >= 1)
			{
				this._sprites["patiencerate"].SetColor(color2);
			}
			else
			{
				this._sprites["patiencerate"].SetColor(color);
			}
			if (suData._upgradeEffects[2] >= 1)
			{
				this._sprites["taskrate"].SetColor(color2);
			}
			else
			{
				this._sprites["taskrate"].SetColor(color);
			}
			if (suData._upgradeEffects[1] >= 1)
			{
				this._sprites["addpatience"].SetColor(color2);
			}
			else
			{
				this._sprites["addpatience"].SetColor(color);
			}
		}
	}

	public void SetupStationDebugMode(int stationID, int level)
	{
		string text = string.Empty;
		// Unlike Setup, this method uses the level directly in keys and the prefab path, so level
		// 1 is the purchase and station 4 reads STATION4_1_HOVER.
		if (level <= 1)
		{
			text = Language.Get("PURCHASE_STATION");
		}
		else
		{
			text = Language.Get("STATION_UPGRADE");
		}
		this._texts["text_window_title"].SetText(text);
		this._texts["text_title"].SetText(Language.Get(string.Concat(new object[]
		{
			"STATION",
			stationID,
			"_",
			level,
			"_HOVER"
		})));
		this._texts["text_description"].WrapText(Language.Get(string.Concat(new object[]
		{
			"STATION",
			stationID,
			"_",
			level,
			"_CONFIRM"
		})), 350f);
		StationUpgradeData stationUpgradeData = UpgradeManager.GetInstance().GetStationUpgradeData(stationID, level);
		float cost = stationUpgradeData._cost * PlayerDataManager.GetInstance().GetActiveProfile().GetUpgradePriceModifier();
		if (PlayerDataManager.GetInstance().GetActiveProfile().HasUpgradeDiscounts && cost % 2f != 0f)
		{
			cost += 1f;
		}
		this._texts["text_cost"].SetText(cost.ToString("$#,0"));
		GameObject prefab = PrefabManager.GetInstance().GetPrefab("GMPrefabs/Stations/station" + stationID + "_" + level);
		Transform transform = prefab.transform.FindChild("sprite1");
		GMSprite component = transform.gameObject.GetComponent<GMSprite>();
		this._sprites["station1"].SwitchCollectionAndSprite(component.Collection, component.spriteId);
		this._sprites["station2"].SetVisible(false);
		this._sprites["bonnie"].SetVisible(false);
		// Station IDs 2 and 12 get no icons, and the indicator is always set as affordable.
		this.SetupIcons(stationID == 2 || stationID == 12, stationUpgradeData);
		this.AssignButtonDebugFunctions();
		this.SetupInsufficientIndicator(true);
	}

	public void SetupAssistant(Assistant asst)
	{
		if (asst == null)
		{
			return;
		}
		// A null or non-upgradeable assistant returns before anything changes, which leaves the
		// previous setup in place.
		if (!asst.IsUpgradeable())
		{
			return;
		}
		this._showingBonnie = false;
		this._asstID = asst._data._ID;
		this._texts["text_window_title"].SetText(Language.Get("ASSISTANT_UPGRADE"));
		this._texts["text_title"].SetText(Language.Get("ASSISTANT" + asst._data._ID));
		this._texts["text_description"].WrapText(Language.Get("ASSISTANT_UPGRADE_DESC"), 350f);
		AssistantUpgradeData assistantData = UpgradeManager.GetInstance().GetAssistantData(this._asstID);
		this._texts["text_cost"].SetText(assistantData._cost.ToString("$#,0"));
		this._sprites["station1"].SetAlpha(0f);
		this._sprites["station2"].SetAlpha(0f);
		this._sprites["bonnie"].SetAlpha(1f);
		this._sprites["bonnie"].SwitchSprite("shop_upgrade");
		this._sprites["patiencerate"].SetAlpha(0f);
		this._sprites["addpatience"].SetAlpha(0f);
		this._sprites["taskrate"].SetAlpha(0f);
		// The upgrade counts as affordable when its cost is at most the active profile's money, so
		// 500 against 500 passes.
		this.SetupInsufficientIndicator(assistantData._cost <= PlayerDataManager.GetInstance().GetActiveProfile()._money);
		this.AssignButtonFunctions();
	}

	public void SetupBonnie()
	{
		MainCharacter mainCharacter = Singleton.GetInstance()._mainCharacter;
		// Returns without changes unless the main character allows upgrading and is ready for it.
		if (!mainCharacter.AllowUpgrade() || !mainCharacter._readyForUpgrade)
		{
			return;
		}
		this._asstID = -1;
		// The next level selects the texts and the sprite: level 2 reads BONNIE_HOVER_3 and shows
		// upbonnie3.
		int nextLevel = mainCharacter._currentLevel + 1;
		this._texts["text_window_title"].SetText(Language.Get("BONNIE_UPGRADE"));
		this._texts["text_title"].SetText(Language.Get("BONNIE_HOVER_" + nextLevel));
		this._texts["text_description"].WrapText(Language.Get("BONNIE_CONFIRM_" + nextLevel), 350f);
		this._texts["text_cost"].SetText(mainCharacter._upgradeData._cost.ToString("$#,0"));
		this._sprites["bonnie"].SetAlpha(1f);
		this._sprites["bonnie"].SwitchSprite("upbonnie" + nextLevel);
		this._sprites["station1"].SetAlpha(0f);
		this._sprites["station2"].SetAlpha(0f);
		this._sprites["patiencerate"].SetAlpha(0f);
		this._sprites["addpatience"].SetAlpha(0f);
		this._sprites["taskrate"].SetAlpha(0f);
		// _asstID is already -1, so this flag makes Hidden upgrade the main character after a buy.
		this._showingBonnie = true;
		this.SetupInsufficientIndicator(mainCharacter.IsUpgradeAffordable());
		this.AssignButtonFunctions();
	}

	private void SetupInsufficientIndicator(bool canAfford)
	{
		Vector3 localPosition = this._sprites["insufficient"].GetGameObject().transform.localPosition;
		// Only the indicator's depth changes: z is 0.1 when affordable and -0.5 when not, while x
		// and y stay the same.
		if (canAfford)
		{
			localPosition.z = 0.1f;
		}
		else
		{
			localPosition.z = -0.5f;
		}
		this._sprites["insufficient"].GetGameObject().transform.localPosition = localPosition;
	}

	public override void Destroy()
	{
		UnityEngine.Object.Destroy(this._gameObject);
	}
}
