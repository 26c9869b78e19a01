/*
 * Shows the closing screen. A title, a wrapped thanks message and one button are instantiated from
 * prefabs as children of this object, and pressing the button quits the application. Mouse input
 * from the registered layer goes to that button only, and no key is handled.
 */
using UnityEngine;
using System;

public class EndSurveyScene : MonoBehaviour, InputHandler  {
	private GMText _text;
    private GMText _texttitle;
	private Button _button;
	
	private InputManager _inputManager;
	private void Awake() {
		LevelManager.GetInstance()._currentScene = SceneType.END_SURVEY;
		AppManager.GetInstance().PrepareCameraForScene();
		
		GameObject title = (GameObject)UnityEngine.Object.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/EndSurvey/text_endsurvey_title"));
		title.transform.parent = gameObject.transform;
        _texttitle = title.GetComponent<GMText>();
		_texttitle.SetText(Language.Get("END_SURVEY_TITLE"));
		
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/EndSurvey/text_endsurvey"));
		go.transform.parent = gameObject.transform;
        _text = go.GetComponent<GMText>();
		
		GameObject button = (GameObject)UnityEngine.Object.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/EndSurvey/button_survey"));
		button.transform.parent = gameObject.transform;
		_button = button.GetComponent<Button>();
		_button.InitializeFromPrefab();		
		_button._buttonPressedEvent = new Button.ButtonPressEvent(GoToSurvey);
		
		// The thanks text is wrapped at a width of 550 before display, while the title is set
		// unwrapped.
		_text.WrapText(Language.Get("THANKS_FOR_PLAYING"), 550);
		_button.SetText(Language.Get("END_DEMO_BUTTON"));
		
		_inputManager = InputManager.GetInstance();
		_inputManager.PushLayer (eInputLayers.MAINGAME, this, LayerControl.PROCESS_THIS_LAYER_IF_HIT);
		
		AppManager.GetInstance().PlayBGM("mainmenu", true);
	}
	
	private void Start() {
	
	}

	private void Update() {
		 // Polling the input manager each frame is what reaches the mouse handlers of the layer
		 // pushed in Awake.
		 _inputManager.UpdateControls();
	}
	
	public void GoToSurvey() {
		// Application.Quit has no effect when running inside the editor.
		Application.Quit();
	}
	
	public bool MouseDown(float x, float y) {
		return _button.MouseDown(x, y);
	}
	
	public void MouseMove(float x, float y) {
		_button.MouseMove(x, y);
	}
	
	public bool MouseUp(float x, float y) {
		return _button.MouseUp(x, y);	
	}

	public bool ClickedButton(KeyCode keycode) {
		return false;
	}
	
	/// <summary>
	/// Only the input layer is cleared here; the instantiated children stay under this object.
	/// </summary>
	public void OnDisable() {
		InputManager.GetInstance().ClearLayer();
	}
}
