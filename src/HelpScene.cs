/*
 * Hosts the help screen. It clears the input stack, registers itself on the main game layer and
 * forwards every mouse event to the help manager, which it destroys on disable.
 */
using UnityEngine;

public class HelpScene : MonoBehaviour, InputHandler {
	private InputManager _inputManager;
	private HelpManager _helpManager;
	private void Awake() {
		LevelManager.GetInstance()._currentScene = SceneType.HELP;
		AppManager.GetInstance().PrepareCameraForScene();
		
		_inputManager = InputManager.GetInstance();
		// Clearing before the push leaves this scene as the only registered handler.
		_inputManager.ClearLayer();
		_inputManager.PushLayer (eInputLayers.MAINGAME, this, LayerControl.PROCESS_THIS_LAYER_IF_HIT);
		
		_helpManager = HelpManager.GetInstance();
	}

	private void Update() {
		 _inputManager.UpdateControls();
	}
	
	private void OnDisable() {
		_helpManager.Destroy();
		_helpManager = null;
		
		_inputManager.PopLayer(eInputLayers.MAINGAME);
		_inputManager.ClearLayer();
	}
	
	/// <summary>
	/// The help manager's result is not passed on, so mouse presses always report false.
	/// </summary>
	public bool MouseDown(float x, float y) {
		_helpManager.MouseDown(x, y);
		return false;
	}
	
	public bool MouseUp(float x, float y) {
		_helpManager.MouseUp(x, y);
		return false;	
	}
	
	public void MouseMove(float x, float y) {
		_helpManager.MouseMove(x,y);
	}
	
	public bool ClickedButton(KeyCode keycode) {
		if(keycode == KeyCode.Escape) {
			_helpManager.ClickedBack();
        }
		// True is returned for every key, not only Escape.
		return true;
	}
}
