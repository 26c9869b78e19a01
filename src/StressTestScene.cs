using UnityEngine;
using System.Collections.Generic;

//Scene to move a character back and forth and take screen shot.
//Sets the number of characters you want
//Has FPS on it.
public class StressTestScene : MonoBehaviour, InputHandler
{
	protected List<Character> _characters;
	
	protected InteriorBackground _background = null;
	
	protected Button _addCharacterButton = null;
	protected Button _addStationButton = null;
	
	protected Vector2 _mousePosition = new Vector2(0,0);
	protected bool _buttonClicked = false;
	
	//for the text
	protected GMText _frameRateText;
	protected FrameRate _frameRate;
	/// <summary>
	/// Seconds left until the fps text refreshes; reset to 1 so the text updates about once a
	/// second.
	/// </summary>
	protected float _frameDelay;
	
	protected int _characterCount = 0;
	protected int _stationCount = 0;
	
	protected MainHud _mainHud = null;
	
	protected SpriterAnimatedSprite _testSpriter;	//test spriter

	void Awake()
	{
		//setup background
		_background = InteriorBackground.GetInstance();
		_background.Load("town1",true);
		
		_characters = new List<Character>();
		
		GameObject button = (GameObject) GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/Button"));
		_addCharacterButton = button.GetComponent<Button>();
		_addCharacterButton.SetButtonData("LONGBUTTON","Add Character", new Vector2(120,720),GlobalVariables.UI_LAYER);
		_addCharacterButton._buttonPressedEvent = AddCharacter;
		
		button = (GameObject) GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/Button"));
		_addStationButton = button.GetComponent<Button>();
		_addStationButton.SetButtonData("LONGBUTTON","Add Station", new Vector2(120,650),GlobalVariables.UI_LAYER);
		_addStationButton._buttonPressedEvent = AddStation;
		
		//setup text
		GameObject go = (GameObject) GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/GMText"));
		go.name = "DebugText";
		_frameRateText = go.GetComponent<GMText>();
		_frameRateText.maxChars = 40;
		_frameRateText.SetText("FrameRate");
		_frameRateText.SetPosition(720,730, GlobalVariables.DEBUG_LAYER);
		
		//set framerate
		_frameRate = new FrameRate();
		//Set frame delay
		_frameDelay = 1.0f;
		
		//Create a Mainhud to facilitate the ui
		_mainHud = new MainHud();
		UIManager.GetInstance().AddWindow(_mainHud);
		_mainHud.Show();
		
		PauseWindow pause = new PauseWindow(false);
		UIManager.GetInstance().AddWindow(pause);
		
		OptionsWindow options = new OptionsWindow();
		UIManager.GetInstance().AddWindow(options);
		
		// PROCESS_BELOW_LAYERS lets the pause and options windows' layers still get input under
		// this one.
		InputManager.GetInstance().PushLayer(eInputLayers.MAINGAME,this,LayerControl.PROCESS_BELOW_LAYERS);
		
		//Spriter setup
		_testSpriter = new SpriterAnimatedSprite("Boss");
		_testSpriter.Play("animation_000",true);
		_testSpriter._gameObject.transform.localPosition = new Vector3(0,0,-100);
		
	}
	
	void Update()
	{
		//Frame count text
		float dt = Time.deltaTime;
		_frameRate.Update(dt);
		_frameDelay -= dt;
		if(_frameDelay <= 0.0f)
		{
			_frameRateText.SetText("characters: "+_characterCount+",  stations: "+_stationCount+",  fps: "+_frameRate.GetFrameRate().ToString());
			_frameDelay = 1.0f;
		}
		
		//update Mouse position
		_mousePosition.x = Input.mousePosition.x;
		_mousePosition.y = Input.mousePosition.y;
		
		InputManager.GetInstance().UpdateControls();
		
		//Update Characters
		foreach(Character character in _characters)
		{
			character.Update();
		}
		
		//update the test spriter animator
		_testSpriter.Update();
		
		CheckKeyInput();
	}
	
	//InputHandler
	//---------------------------------------------------------------------
	public bool MouseDown(float x,float y)
	{
		// Only the left button is handled; other buttons return false without touching the
		// buttons.
		if(Input.GetMouseButtonDown(0) == false)
			return false;
		
		
		//check buttons
		_addStationButton.MouseDown(_mousePosition.x,_mousePosition.y);
		return _addCharacterButton.MouseDown(_mousePosition.x,_mousePosition.y);
	}
	
	public bool MouseUp(float x,float y)
	{
		if(Input.GetMouseButtonUp(0) == false)
			return false;
		//Order can be switched to mix first station then characters
		
		//Check that one of the buttons haven't been pressed
		bool left = false;
		// Short-circuit: once the character button reports a hit, the station button's MouseUp is
		// skipped.
		left = left || _addCharacterButton.MouseUp(_mousePosition.x,_mousePosition.y);
		left = left || _addStationButton.MouseUp(_mousePosition.x,_mousePosition.y);
		
		//then conduct Character movement
		if(_characters.Count > 0 && _buttonClicked == false)
		{
			// Only the most recently added character follows the click.
			_characters[_characters.Count - 1].GoToPoint(_mousePosition.x,_mousePosition.y);
		}
		_buttonClicked = false;
		return left;
	}
	
	public bool ClickedButton(KeyCode keycode)
	{
		if(keycode == KeyCode.Escape) 
			return true;
		
		return false;
	}
	
	private void AddCharacter()
	{
		_buttonClicked = true;
		
		string zname = "bonnie";
		
		zname = "bonnie_normal";

		//Create new character.
		
		//Add the new character to the characters list.
		
		Character character = new Character(zname,"bonnie_normal","bonnie_normal_"+_characters.Count);
		character._moveEntity.SetPosition(200,500);
		_characters.Add(character);
		
		_characterCount ++;
	}
	
	public void MouseMove(float x,float y)
	{
		//Pass off to the buttons to highlight/unhighlight
		_addCharacterButton.MouseMove(_mousePosition.x,_mousePosition.y);
		_addStationButton.MouseMove(_mousePosition.x,_mousePosition.y);
	}
	
	//END InputHandler
	//---------------------------------
	private void AddStation()
	{
		StationManager.GetInstance().AddStation();
		_stationCount ++;
	}

	
	public void CheckKeyInput()
	{
		if(Input.GetKeyUp(KeyCode.A))
		{		
				
		}
		else if(Input.GetKeyUp(KeyCode.S))
		{
			
		}
	}
	
		//Called when disable is called.
	void OnDisable()
	{
		_mainHud = null;
		
		_background.Destroy();
		_background = null;
		
		// The add-station button is not destroyed here, only the add-character button and text
		// components.
		Destroy(_addCharacterButton);
		Destroy(_frameRateText);
		
		
		Singleton.GetInstance().SinglesReset();
	}
}
