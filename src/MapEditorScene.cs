/*
 * Runs a map editing scene. Awake places a character, loads a background (with "town1" as the
 * default), switches stations into tool mode and registers for input. Left-button events arrive
 * through InputHandler and go to waypoints before stations, while right-button and keyboard
 * shortcuts are polled each Update.
 */
using UnityEngine;

public class MapEditorScene : MonoBehaviour, InputHandler
{
	public string _backgroundName;

	private Character _mainCharacter;

	private InteriorBackground _background;

	private Vector2 _mousePosition;

	private WaypointToolManager _waypointManager;

	private StationManager _stationManager;

	private void Awake()
	{
		LevelManager.GetInstance()._currentScene = SceneType.FUNERARIA;
		AppManager.GetInstance().PrepareCameraForScene();
		_mainCharacter = new Character("bonnie_normal", "MainCharacter");
		_mainCharacter._spriterAnimation.Play("idle", true);
		_mainCharacter.GoToPoint(900f, 500f);
		_background = InteriorBackground.GetInstance();
		// An empty or unset _backgroundName falls back to "town1".
		_background.Load(string.IsNullOrEmpty(_backgroundName) ? "town1" : _backgroundName, true);
		_waypointManager = WaypointToolManager.GetInstance();
		_stationManager = StationManager.GetInstance();
		_stationManager.SetInToolMode();
		MainHud mainHud = new MainHud();
		UIManager.GetInstance().AddWindow(mainHud);
		mainHud.Show();
		// MainHud is shown, but its INGAME_HUD input layer is popped after this scene's own layer
		// is pushed.
		InputManager.GetInstance().PushLayer(eInputLayers.MAINGAME, this, LayerControl.PROCESS_THIS_LAYER_IF_HIT);
		InputManager.GetInstance().PopLayer(eInputLayers.INGAME_HUD);
	}

	private void Update()
	{
		InputManager.GetInstance().UpdateControls ();
		// The position is cached after the controls update so the right-button handlers below use
		// this frame's pointer.
		_mousePosition = InputManager.GetInstance().GetMousePosition();

		MouseDown2();
		MouseUp2();
		CheckKeyPress();

		_mainCharacter.Update();
	}

	/// <summary>
	/// The else-if chain lets at most one of A, H, M, N, Delete and W act per frame, in that order;
	/// Z is checked separately on key down and undoes both a station and a held waypoint.
	/// </summary>
	private void CheckKeyPress()
	{
		// ADD WAYPOINT
		if (Input.GetKeyUp(KeyCode.A))
		{
			_waypointManager.CreateWaypoint();
		}
		// TOGGLE HUD 
		else if (Input.GetKeyUp(KeyCode.H))
		{
			MainHud mainHud = (MainHud)UIManager.GetInstance().GetWindow(UI_Type.HUD);
			if (mainHud._gameObject.activeSelf)
			{
				mainHud.Hide();
			}
			else
			{
				mainHud.Show();
			}
		}
		// SHOW CHARACTER
		else if (Input.GetKeyUp(KeyCode.M))
		{
			_mainCharacter.SetVisible(true);
		}
		// HIDE CHARACTER
		else if (Input.GetKeyUp(KeyCode.N))
		{
			_mainCharacter.SetVisible(false);
		}
		//DELETE
		else if (Input.GetKeyUp(KeyCode.Delete))
		{
			_waypointManager.RemoveSelectedWaypoint();
		}
		// TOGGLE WAYPOINT VIEW
		else if (Input.GetKeyUp(KeyCode.W))
		{
			WaypointToolManager.GetInstance().ToggleWaypointView();
		}

		if (Input.GetKeyDown(KeyCode.Z))
		{
			StationManager.GetInstance().UndoStation();
			_waypointManager.UndoWaypointHeld();
		}
	}

	//Mouse controls.
	public void MouseMove(float x, float y)
	{
		_waypointManager.MouseMove(x, y);
		_stationManager.MouseMoveInTool(x, y);
	}

	/// <summary>
	/// Stations get the press only when no waypoint was hit; returning true claims every press for
	/// this layer.
	/// </summary>
	public bool MouseDown(float x, float y)
	{
		bool hitWaypoint = _waypointManager.MouseDown(x, y);

		if (!hitWaypoint)
		{
			_stationManager.MouseDownInTool(x, y);
		}

		Debug.Log("MouseMove : " + x + ", " + y);
		return true;
	}

	public void MouseDown2()
	{
		if (!Input.GetMouseButtonDown(1))
		{
			return;
		}

		_waypointManager.MouseDown2(_mousePosition.x, _mousePosition.y);
	}

	/// <summary>
	/// Both managers get every release, with no hit priority, and the release is always claimed.
	/// </summary>
	public bool MouseUp(float x, float y)
	{
		_waypointManager.MouseUp(x, y);
		_stationManager.MouseUpInTool(x, y);
		return true;
	}

	public void MouseUp2()
	{
		if (!Input.GetMouseButtonUp(1))
		{
			return;
		}
		_waypointManager.MouseUp2(_mousePosition.x, _mousePosition.y);
	}

	public bool ClickedButton(KeyCode keycode)
	{
		// Escape is consumed but triggers no action in the editor.
		if (keycode == KeyCode.Escape)
		{
			return true;
		}
		return false;
	}

	public void OnDisable()
	{
		InteriorBackground.GetInstance().Destroy();
		InputManager.GetInstance().PopLayer(eInputLayers.MAINGAME);
		// Background is destroyed and the input layer popped before the shared singletons are
		// reset.
		Singleton.GetInstance().SinglesReset();
	}
}
