/*
 * Spreads world map loading over timed steps so the loading screen can advance between them. Start
 * shows the screen and resets the counter. Each Update waits for the timer, runs the step for the
 * current counter, then raises the counter and shows it as the loading frame. Once the counter
 * reaches 10 the _endLoadEvent callback fires.
 */
using UnityEngine;

public class MapLoadState : MapUpdateState
{
	public delegate void EndLoadEvent();

	public int _loadCounter;

	public EndLoadEvent _endLoadEvent;

	public Loading _loadScreen;

	private float _timer;

	/// <summary>
	/// Start replaces this with 0.15 seconds.
	/// </summary>
	private float _loadDelay = 0.4f;

	public void Start()
	{
		_loadCounter = 0;
		// _loadScreen is used here without a null check, so it must be assigned before Start.
		_loadScreen.SetVisible(true);
		_loadScreen.SetFrame(1);
		_loadScreen.SetText("LOADING_MAP");
		_loadDelay = 0.15f;
		// Starting at the full delay lets the first Update with a nonzero delta pass the timer at
		// once.
		_timer = _loadDelay;
	}

	public void Update()
	{
		if (UpdateTimer())
		{
			return;
		}
		// Counter 0 matches no step and only advances the counter, so the first real step comes
		// one tick later.
		if (_loadCounter == 1)
		{
			WorldMapManager.GetInstance().LoadMapTowns();
		}
		else if (_loadCounter == 2)
		{
			WorldMapManager.GetInstance().LoadFocusedTowns();
		}
		else if (_loadCounter == 3)
		{
			WorldMapManager.GetInstance().LoadButtons();
		}
		else if (_loadCounter == 4)
		{
			WorldMapManager.GetInstance().CreateTownDisplay();
			WorldMapManager.GetInstance().CreateWorldMap();
		}
		else if (_loadCounter == 5)
		{
			WorldMapManager.GetInstance().CreateWorldAnimations();
			WorldMapManager.GetInstance().SyncWithLevelManager();
		}
		else if (_loadCounter == 6)
		{
			FunerariaSummary window = new FunerariaSummary();
			UIManager.GetInstance().AddWindow(window);
		}
		else if (_loadCounter == 7)
		{
			GraveSummary window2 = new GraveSummary();
			UIManager.GetInstance().AddWindow(window2);
			Match3Summary window3 = new Match3Summary();
			UIManager.GetInstance().AddWindow(window3);
		}
		else if (_loadCounter == 8)
		{
			CompassWindow compassWindow = new CompassWindow();
			int maxMatch3Playable = WorldMapManager.GetInstance().GetMaxMatch3Playable();
			compassWindow.SetMaxPlayableTown(maxMatch3Playable);
			UIManager.GetInstance().AddWindow(compassWindow);
		}
		else if (_loadCounter == 9)
		{
			WorldMapManager.GetInstance().CreateHoverEffects();
			WorldMapManager.GetInstance().SetWindowPointers();
			TutorialManager.GetInstance().PrepareMapTutorials();
			WorldMapManager.GetInstance().SetFocusedTownsStartY();
		}
		_loadCounter++;
		if (_loadScreen != null)
		{
			_loadScreen.SetFrame(_loadCounter);
		}
		// UpdateTimer no longer waits from 10 on, so every later Update also raises the callback
		// while this state stays active.
		if (_loadCounter >= 10)
		{
			if (_endLoadEvent != null)
			{
				_endLoadEvent();
			}
			else
			{
				Debug.Log("_endLoadEvent is NULL");
			}
		}
	}

	public bool UpdateTimer()
	{
		// Returns true while the caller should wait; the timer resets after each tick, so steps
		// are at least _loadDelay apart.
		if (_loadCounter < 10)
		{
			_timer += Time.deltaTime;
			if (_timer > _loadDelay)
			{
				_timer = 0f;
			}
			else
			{
				return true;
			}
		}
		return false;
	}

	public bool MouseDown(float x, float y)
	{
		return false;
	}

	public bool MouseUp(float x, float y)
	{
		return false;
	}

	public void MouseMove(float x, float y)
	{
	}

	public void Destroy()
	{
		_endLoadEvent = null;
		_loadScreen = null;
	}
}
