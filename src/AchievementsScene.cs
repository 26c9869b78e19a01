/*
 * Runs the achievements screen as a small state machine. Awake builds three state objects
 * (loading, normal and focused) and keeps them in a dictionary. Update, the mouse handlers and
 * input all forward to whichever state _state names. The loading state starts at once and reports
 * back through EndLoading, which frees the load screen and moves to normal. Postcard focus
 * callbacks switch between normal and focused, back from normal goes to the map scene, and
 * OnDisable tears down every state and the shared managers.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementsScene : MonoBehaviour, InputHandler  {
	public AchievementsSceneState _state;
	public Dictionary<AchievementsSceneState, AchievementsUpdateState> _stateDatabase;

	private InputManager _inputManager;
	private Loading _loadScreen;
	
	private void Awake() {
		if(LevelManager.GetInstance()._currentScene != SceneType.ACHIEVEMENT)
			LevelManager.GetInstance()._currentScene = SceneType.ACHIEVEMENT;
		
		AppManager.GetInstance().PrepareCameraForScene();
		
		Singleton.GetInstance().SinglesReset();
		
		_loadScreen = new Loading(1);
		_loadScreen.SetFrame(1);
		_loadScreen.SetText("NULL");
		
		// _state is assigned directly rather than through SetState, so the loading state's Start
		// has to be called by hand below.
		_state = AchievementsSceneState.LOADING;
		_stateDatabase = new Dictionary<AchievementsSceneState, AchievementsUpdateState>();
		
		AchievementsLoadState loadState = new AchievementsLoadState();
		loadState._endLoadEvent = new AchievementsLoadState.EndLoadEvent(EndLoading);
		loadState._loadScreen = _loadScreen;
		loadState.Start();
		_stateDatabase.Add(AchievementsSceneState.LOADING, loadState);
		
		AchievementsNormalState normalState = new AchievementsNormalState();
		_stateDatabase.Add(AchievementsSceneState.NORMAL, normalState);
		
		AchievementsFocusedState focusedState = new AchievementsFocusedState();
		_stateDatabase.Add(AchievementsSceneState.FOCUSED, focusedState);
		
		_inputManager = InputManager.GetInstance();
		_inputManager.PushLayer (eInputLayers.MAINGAME, this, LayerControl.PROCESS_THIS_LAYER_IF_HIT);
		
		// Focusing a postcard enters the focused state, and removing focus goes through the same
		// handler as the back button.
		PostcardsManager.GetInstance()._OnPostcardFocused = new PostcardsManager.PostcardClickEvent(GoToFocused);
		PostcardsManager.GetInstance()._OnRemoveFocus = new PostcardsManager.AchievementFocusedEvent(MainBackButtonPressed);
		
		AppManager.GetInstance().PlayBGM("mainmenu", true);
	}
	
	private void Update() {
		 _stateDatabase[_state].Update();
		 _inputManager.UpdateControls();
	}
	
	public bool MouseDown(float x, float y) {
		return _stateDatabase[_state].MouseDown(x, y);
	}

	public bool MouseUp(float x, float y) {
		return _stateDatabase[_state].MouseUp(x, y);
	}
	
	public void MouseMove(float x, float y) {
		_stateDatabase[_state].MouseMove(x, y);
	}
	
	public bool ClickedButton(KeyCode keycode) {
		if(keycode == KeyCode.Escape) {
			// From a focused card, Escape leaves the way the card's back button does, so the card
			// zooms back onto the board before the state changes.
			if(_state == AchievementsSceneState.FOCUSED)
				PostcardsManager.GetInstance().OnReturnToNormal();
			else
				MainBackButtonPressed();
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// The new state's Start runs on every entry, including each return to normal from focused.
	/// </summary>
	public void SetState(AchievementsSceneState newState) {
		_state = newState;
		_stateDatabase[_state].Start();
	}
	
	public void EndLoading() {
		// The LOADING entry is the AchievementsLoadState added in Awake. Its callback and screen
		// reference are cleared before the screen itself is destroyed.
		AchievementsLoadState loadState = (AchievementsLoadState)_stateDatabase[AchievementsSceneState.LOADING];
		loadState._endLoadEvent = null;
		loadState._loadScreen = null;
		_loadScreen.Destroy();
		
		GoToNormal();
	}
	
	/// <summary>
	/// In the loading state neither branch matches, so back does nothing until loading has ended.
	/// </summary>
	public void MainBackButtonPressed() {
		if(_state == AchievementsSceneState.FOCUSED) {
			GoToNormal();
		}else if(_state == AchievementsSceneState.NORMAL) {
			LevelManager.GetInstance().GoToScene(SceneType.MAP);
		}
	}
	
	public void GoToNormal() {
		// The black fade is shown only when entering focused, so it is hidden only when leaving
		// from there.
		if(_state == AchievementsSceneState.FOCUSED) {
			UIManager.GetInstance().HideBlackFade();
		}
		SetState(AchievementsSceneState.NORMAL);
	}
	
	public void GoToFocused(Postcard postcard) {
		SetState(AchievementsSceneState.FOCUSED);
		UIManager.GetInstance().ShowBlackFade();
		PostcardsManager.GetInstance().SetFocusedPostcard(postcard.Data);
	}
	
	public void OnDisable() {
		_inputManager.ClearLayer();
		
		// Sounds keep playing when the next scene is the load scene.
		if(LevelManager.GetInstance()._currentScene != SceneType.LOAD)
			AppManager.GetInstance().StopAllSounds();
		
		// Each state gets Destroy before the dictionary is emptied, so no state object is left
		// holding its resources.
		foreach(AchievementsSceneState i in _stateDatabase.Keys) {
			_stateDatabase[i].Destroy();
		}
		_stateDatabase.Clear();
		
		PostcardsManager.GetInstance().Destroy();
		
		UIManager.GetInstance().Reset ();
		Singleton.GetInstance ().SinglesReset ();
	}
}
