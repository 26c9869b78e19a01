/*
 * Reduced play state for the tutorial: it ticks only the door, the character, the stations, the
 * zombies in tutorial mode and the HUD. Clicks go to the tutorial zombie handlers, with no side
 * quests, assistants or power-ups. A press records the station and whether the click may become a
 * walk, and the release queues a task on that same station or walks to the point.
 */
using UnityEngine;

public class TutorialPlayState : GameState
{
	private Vector2 _mousePos;

	private Vector2 _mouseDownPos;

	private MainCharacter _bonnie;

	private StationManager _stationManager;

	private ZombieManager _zombieManager;

	private Station _mouseDownStation;

	private MainHud _mainHud;

	private bool _considerClick;

	public string GetName()
	{
		return "PlayState";
	}

	public void Start()
	{
		_bonnie = Singleton.GetInstance()._mainCharacter;
		_stationManager = StationManager.GetInstance();
		_stationManager.LoadCaskets();
		_zombieManager = ZombieManager.GetInstance();
		// Unlike PlayState, the HUD is shown whether or not the game is paused.
		UIManager.GetInstance().Show(UI_Type.HUD);
		_mainHud = (MainHud)UIManager.GetInstance().GetWindow(UI_Type.HUD);
		_considerClick = false;
	}

	public void Stop()
	{
		_bonnie = null;
		_stationManager = null;
		_zombieManager = null;
		_mouseDownStation = null;
		_mainHud = null;
	}

	public void Update(float delta)
	{
		Door.GetInstance().Update();
		_mousePos.x = Input.mousePosition.x;
		_mousePos.y = Input.mousePosition.y;
		MouseDown2(_mousePos.x, _mousePos.y);
		MouseUp2(_mousePos.x, _mousePos.y);
		_bonnie.Update();
		_stationManager.Update();
		_zombieManager.UpdateForTutorial();
		_mainHud.Update();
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
		// The zombie handler runs before the timer check, so it also sees presses the timer then
		// takes; those keep the station and press position left by the last release.
		bool zombieHit = _zombieManager.TutorialMouseDown(x, y);
		bool timerHit = StationManager.GetInstance().CheckHitTimer(x, y);
		if (timerHit)
		{
			return true;
		}
		_mouseDownStation = _stationManager.GetHitStation(x, y);
		_considerClick = !zombieHit;
		_mouseDownPos.x = x;
		_mouseDownPos.y = y;
		return true;
	}

	public bool MouseUp(float x, float y)
	{
		bool zombieReleased = _zombieManager.TutorialMouseUp(x, y);
		bool added = false;
		if (!zombieReleased)
		{
			if (null != _mouseDownStation)
			{
				Station hitStation = _stationManager.GetHitStation(x, y);
				// No held-zombie check here, so a task is queued whenever press and release hit
				// the same station and the zombie manager did not claim the release.
				if (hitStation == _mouseDownStation)
				{
					added = _bonnie.AddTask(hitStation);
				}
			}
			if (_considerClick && !added && GameUtils.ConsiderClick(_mouseDownPos.x, _mouseDownPos.y, x, y))
			{
				_bonnie.WalkToPoint(x, y);
			}
		}
		_considerClick = false;
		_mouseDownStation = null;
		return true;
	}

	public void MouseMove(float x, float y)
	{
		_zombieManager.MouseMove(x, y);
	}

	public void MouseDown2(float x, float y)
	{
		if (!Input.GetMouseButtonDown(1))
		{
		}
	}

	public void MouseUp2(float x, float y)
	{
		if (!Input.GetMouseButtonUp(1))
		{
			return;
		}
		// Clears the task queue only; unlike PlayState, it does not stop movement or clear the
		// target.
		_bonnie._taskQueue.RemoveAllTasks();
	}
}
