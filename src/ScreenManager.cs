/*
 * Persistent scene object that forwards an application pause to the UI manager and, only when
 * cheats are allowed, toggles the language-ID display on F1 and feeds frame times to a frame-rate
 * counter.
 */
using UnityEngine;

public class ScreenManager : MonoBehaviour
{
	Rect _fpsPosition;
	Rect _cheatPosition;
	FrameRate _fps;
	TouchScreenKeyboard _cheatKeys;
	
	void Awake()
	{
		gameObject.name = "ScreenManager";
		DontDestroyOnLoad(this);
		// Both overlay rects are centred and a tenth of the screen wide; on a 1000-pixel screen
		// the width is 100 and x = 500 - 50 = 450.
		float splitWidth = GlobalVariables.SCREENWIDTH/10f;
		_fpsPosition = new Rect(GlobalVariables.SCREENWIDTH/2f-splitWidth/2,5,splitWidth,20);
		_fps = new FrameRate();
		_cheatPosition = new Rect(GlobalVariables.SCREENWIDTH/2f-splitWidth/2,40,splitWidth,40);
	}
	
	void OnApplicationFocus(bool focusStatus)
	{
	}
	
	void OnApplicationPause(bool pauseStatus)
	{
		if(pauseStatus)
		{
			UIManager.GetInstance().TriggerApplicationPause();
		}
	}

	void Update()
	{
		if(!GlobalVariables.ALLOW_CHEATS)
			return;
		if(Input.GetKeyUp(KeyCode.F1))
		{
			GlobalVariables.DISPLAY_LANGUAGE_ID = !GlobalVariables.DISPLAY_LANGUAGE_ID;
		}
		_fps.Update(Time.deltaTime);
	}

	void OnGUI()
	{
	}

	//---For Cheating
	public bool GetCheatKey(string code)
	{
		if(_cheatKeys == null)
			return false;
		
		if(!_cheatKeys.done)
			return false;
		
		// The comparison ignores case, and a match clears the keyboard text so the same entry
		// succeeds only once.
		if(code.ToLower() == _cheatKeys.text.ToLower())
		{
			_cheatKeys.text = string.Empty;
			return true;
		}
		return false;
	}
}
