/*
 * Main in-game state: Start caches the manager singletons and the HUD, Update ticks them each
 * frame in a fixed order and polls the right button, and the mouse handlers share clicks between
 * stations, zombies, side quests, assistants and power-ups. A press records the station under the
 * cursor and whether the click may become a walk. The release then queues a station task, attacks
 * a zombie assistant or walks the character to the point.
 */
using UnityEngine;

public class PlayState : GameState
{
	private Vector2 _mousePos;

	private Vector2 _mouseDownPos;

	private MainCharacter _bonnie;

	private StationManager _stationManager;

	private ZombieManager _zombieManager;

	private AssistantManager _assistantManager;

	private PowerUpManager _powerupManager;

	private Station _mouseDownStation;

	private MainHud _mainHud;

	private SideQuestManager _sqManager;

	private bool _considerClick;

	public string GetName()
	{
		return "PlayState";
	}

	public void Start()
	{
		Singleton instance = Singleton.GetInstance();
		_bonnie = instance._mainCharacter;
		_stationManager = StationManager.GetInstance();
		_stationManager.LoadCaskets();
		_zombieManager = ZombieManager.GetInstance();
		_assistantManager = AssistantManager.GetInstance();
		_powerupManager = PowerUpManager.GetInstance();
		_sqManager = SideQuestManager.GetInstance();
		_mainHud = (MainHud)UIManager.GetInstance().GetWindow(UI_Type.HUD);
		// The HUD is shown here only when the game is not paused.
		if (!instance.CheckPause())
		{
			UIManager.GetInstance().Show(UI_Type.HUD);
		}
		_considerClick = false;
	}

	public void Stop()
	{
		_bonnie = null;
		_stationManager = null;
		_zombieManager = null;
		_mouseDownStation = null;
		_assistantManager = null;
		_mainHud = null;
		_powerupManager = null;
	}

	public void Update(float delta)
	{
		Door.GetInstance().Update();
		_mousePos.x = Input.mousePosition.x;
		_mousePos.y = Input.mousePosition.y;
		// Right-button handling is polled here each frame instead of coming through the mouse
		// events.
		MouseDown2(_mousePos.x, _mousePos.y);
		MouseUp2(_mousePos.x, _mousePos.y);
		_sqManager.Update();
		_bonnie.Update();
		_assistantManager.Update();
		_stationManager.Update();
		_zombieManager.Update();
		_mainHud.Update();
		_powerupManager.Update();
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
		_mouseDownPos.x = x;
		_mouseDownPos.y = y;
		_considerClick = false;
		// The timer is checked first and takes the press without reaching the other managers.
		bool timerHit = StationManager.GetInstance().CheckHitTimer(x, y);
		if (timerHit)
		{
			return true;
		}
		bool sideQuestHit = _sqManager.MouseDown(x, y);
		if (sideQuestHit)
		{
			_considerClick = false;
			return true;
		}
		bool zombieHit = _zombieManager.MouseDown(x, y);
		_mouseDownStation = _stationManager.GetHitStation(x, y);
		// A click can become a walk only when no zombie, assistant or power-up took the press; the
		// power-up still sees the press after an assistant hit.
		_considerClick = !zombieHit;
		if (_considerClick)
		{
			bool assistantHit = _assistantManager.IngameMouseDown(x, y);
			if (assistantHit)
			{
				_considerClick = false;
			}
			bool powerupHit = _powerupManager.MouseDown(x, y);
			if (powerupHit)
			{
				_considerClick = false;
			}
		}
		return true;
	}

	public bool MouseUp(float x, float y)
	{
		_sqManager.MouseUp(x, y);
		// Read before the zombie manager handles the release, so the end of a zombie drag does not
		// queue a station task.
		bool heldZombie = _zombieManager._heldZombie != null;
		bool zombieReleased = _zombieManager.MouseUp(x, y);
		bool added = false;
		if (!zombieReleased)
		{
			if (null != _mouseDownStation)
			{
				Station hitStation = _stationManager.GetHitStation(x, y);
				// Press and release must land on the same station.
				if (hitStation == _mouseDownStation && !heldZombie)
				{
					added = _bonnie.AddTask(hitStation);
				}
				if (Singleton.GetInstance()._mainCharacter._queueTutorial)
				{
					int count = Singleton.GetInstance()._mainCharacter._taskQueue._taskStationsIdx.Count;
					if (count >= 2)
					{
						TutorialManager.GetInstance().UpdateQueueTutorial();
					}
				}
			}
			// Example: a press on empty floor whose down and up points pass
			// GameUtils.ConsiderClick walks to the release point, unless the assistant there is a
			// zombie, which is attacked instead.
			if (_considerClick && !added && GameUtils.ConsiderClick(_mouseDownPos.x, _mouseDownPos.y, x, y))
			{
				Assistant assistant = _assistantManager.IngameMouseUp(x, y);
				bool wasZombieClicked = false;
				if (assistant != null && assistant.IsZombie())
				{
					wasZombieClicked = true;
					_bonnie.AttackAssistant(assistant);
				}
				if (!wasZombieClicked && _bonnie._allowClickToPoint)
				{
					_bonnie.WalkToPoint(x, y);
				}
			}
			_powerupManager.MouseUp(x, y);
		}
		_considerClick = false;
		_mouseDownStation = null;
		// Click-to-walk is enabled again after every release.
		_bonnie._allowClickToPoint = true;
		return true;
	}

	public void MouseMove(float x, float y)
	{
		_sqManager.MouseMove(x, y);
		_zombieManager.MouseMove(x, y);
		_assistantManager.IngameMouseMove(x, y);
		_powerupManager.MouseMove(x, y);
	}

	public void MouseDown2(float x, float y)
	{
		if (!Input.GetMouseButtonDown(1))
		{
			return;
		}
	}

	public void MouseUp2(float x, float y)
	{
		// Releasing the right button while the character is not paused drops its tasks and target
		// and stops its movement.
		if (Input.GetMouseButtonUp(1) && !_bonnie._paused)
		{
			_bonnie.RemoveTasksAndCheckAssistants();
			_bonnie._targetStation = null;
			_bonnie.StopBonnieMovement();
		}
	}
}
