/*
 * Upgrade state: Start shows the upgrade HUD and the station arrows, and Update ticks the
 * character, the assistants in upgrade mode and the door. The mouse handlers let assistants take
 * input first, then the character, then the stations. Clicking the character while it is ready for
 * upgrade opens the confirmation window. With cheats enabled, keys or cheat keys change the active
 * profile's money and refresh the HUD.
 */
using UnityEngine;

public class UpgradeState : GameState
{
	public delegate void StateFinishedEvent();

	public StateFinishedEvent _stateFinishedEvent;

	private StationManager _stationManager;

	private AssistantManager _assistantManager;

	private MainCharacter _bonnie;

	private bool _hoveringBonnie;

	public string GetName()
	{
		return "Upgrade State";
	}

	public void Start()
	{
		UIManager.GetInstance().Show(UI_Type.UPGRADE_HUD);
		_bonnie = Singleton.GetInstance()._mainCharacter;
		_hoveringBonnie = false;
		_stationManager = StationManager.GetInstance();
		_stationManager.ShowArrows();
		_assistantManager = AssistantManager.GetInstance();
	}

	public void Stop()
	{
	}

	public void Update(float delta)
	{
		Singleton.GetInstance()._mainCharacter.Update();
		_assistantManager.UpdateUpgrade();
		if (GlobalVariables.ALLOW_CHEATS)
		{
			// The else-if chain applies at most one money change per frame: M adds 5000 and
			// triggers GOLD_EARNED with 1000, N subtracts 1000 with no floor, 9 adds 999999 and 0
			// resets to zero.
			if (Input.GetKeyUp(KeyCode.M) || AppManager.GetInstance().GetCheatKey("M"))
			{
				PlayerDataManager.GetInstance().GetActiveProfile()._money += 5000;
				UpgradeHud upgradeHud = (UpgradeHud)UIManager.GetInstance().GetWindow(UI_Type.UPGRADE_HUD);
				upgradeHud.SetMoney(PlayerDataManager.GetInstance().GetActiveProfile()._money);
				AchievementManager.GetInstance().Trigger(AchievementTriggerType.GOLD_EARNED, 1000);
			}
			else if (Input.GetKeyUp(KeyCode.N) || AppManager.GetInstance().GetCheatKey("N"))
			{
				PlayerDataManager.GetInstance().GetActiveProfile()._money -= 1000;
				UpgradeHud upgradeHud2 = (UpgradeHud)UIManager.GetInstance().GetWindow(UI_Type.UPGRADE_HUD);
				upgradeHud2.SetMoney(PlayerDataManager.GetInstance().GetActiveProfile()._money);
			}
			else if (Input.GetKeyUp(KeyCode.Alpha9) || AppManager.GetInstance().GetCheatKey("9"))
			{
				PlayerDataManager.GetInstance().GetActiveProfile()._money += 999999;
				UpgradeHud upgradeHud3 = (UpgradeHud)UIManager.GetInstance().GetWindow(UI_Type.UPGRADE_HUD);
				upgradeHud3.SetMoney(PlayerDataManager.GetInstance().GetActiveProfile()._money);
				AchievementManager.GetInstance().Trigger(AchievementTriggerType.GOLD_EARNED, 999999);
			}
			else if (Input.GetKeyUp(KeyCode.Alpha0) || AppManager.GetInstance().GetCheatKey("0"))
			{
				PlayerDataManager.GetInstance().GetActiveProfile()._money = 0;
				UpgradeHud upgradeHud4 = (UpgradeHud)UIManager.GetInstance().GetWindow(UI_Type.UPGRADE_HUD);
				upgradeHud4.SetMoney(PlayerDataManager.GetInstance().GetActiveProfile()._money);
			}
		}
		Door.GetInstance().Update();
	}

	public void Pause()
	{
	}

	public void Resume()
	{
	}

	public bool IsFinished()
	{
		return false;
	}

	public bool MouseDown(float x, float y)
	{
		bool assistantHit = _assistantManager.MouseDown(x, y);
		if (!assistantHit)
		{
			// The character only counts as hit when it is also ready for upgrade.
			bool bonnieHit = _bonnie.HitTest(x, y);
			if (bonnieHit)
			{
				bonnieHit = _bonnie._readyForUpgrade;
			}
			if (bonnieHit)
			{
				_hoveringBonnie = false;
				UpgradeConfirmWindow confirmWindow = (UpgradeConfirmWindow)UIManager.GetInstance().GetWindow(UI_Type.UPGRADE_CONFIRMATION);
				confirmWindow.SetupBonnie();
				confirmWindow.Show();
			}
		}
		return true;
	}

	public bool MouseUp(float x, float y)
	{
		// Read before the assistant manager handles the release, so a release that ends an
		// assistant drag does not reach the stations.
		bool heldAssistant = _assistantManager._heldAssistant != null;
		bool free = _assistantManager.MouseUp(x, y);
		// Stations see the release only when no assistant took it, none was held, and neither the
		// butler nor the upgrade tutorial is running; their result becomes the return value.
		if (!free && !heldAssistant && !_assistantManager.HasButlerTutorial() && !_stationManager._upgradeTutorial)
		{
			return _stationManager.Upgrade_MouseUp(x, y);
		}
		// The upgrade tutorial flag clears on the first release after no tutorial is current.
		if (_stationManager._upgradeTutorial && TutorialManager.GetInstance()._currentTutorial == null)
		{
			_stationManager._upgradeTutorial = false;
		}
		return true;
	}

	public void MouseMove(float x, float y)
	{
		_assistantManager.MouseMove(x, y);
		bool hovering = false;
		// Short-circuit order matters: Upgrade_MouseMove runs only when no assistant is held and
		// no tutorial is active, and the character is tested for hover only when no station
		// claimed the move.
		if (_assistantManager._heldAssistant == null && !_assistantManager.HasButlerTutorial() && !_stationManager._upgradeTutorial && !_stationManager.Upgrade_MouseMove(x, y))
		{
			bool bonnieHit = _bonnie.HitTest(x, y);
			if (bonnieHit)
			{
				bonnieHit = _bonnie._readyForUpgrade;
			}
			if (bonnieHit)
			{
				hovering = true;
			}
		}
		// When hover leaves the character, the stations are given the move again at the new point.
		if (!hovering && _hoveringBonnie)
		{
			_stationManager.Upgrade_MouseMove(x, y);
		}
		_hoveringBonnie = hovering;
	}

	public void MouseDown2(float x, float y)
	{
	}

	public void MouseUp2(float x, float y)
	{
	}
}
