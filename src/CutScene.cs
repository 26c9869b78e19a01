/*
 * Sets up the cutscene scene: it resets the time scale to normal, selects the inspector's test
 * cutscene when _forTest is set, then loads the current cutscene. On disable it clears input and
 * resets the cutscene manager.
 */
using UnityEngine;

public class CutScene : MonoBehaviour
{
	public bool _forTest;
	public string _testScene;
	private void Awake() {
		Time.timeScale = 1;
		LevelManager.GetInstance()._currentScene = SceneType.CUTSCENE;
		AppManager.GetInstance().PrepareCameraForScene();
		
		if(_forTest) {
			CutSceneManager.GetInstance().SetCutScene(_testScene);
		}
		
		CutSceneManager.GetInstance().LoadScene();
	}
	
	private void Start() {
	
	}

	private void Update() {

	}
    
    private void OnDisable() {
        InputManager.GetInstance().ClearLayer();
        CutSceneManager.GetInstance().Reset();
    }
}
