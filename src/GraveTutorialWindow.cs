/*
 * Shows a paged tutorial panel with one image per page, left and right arrows and a continue
 * button. The page image is chosen from the current scene in LevelManager, and comparing
 * _currentNode with _maxNodes decides which buttons are visible. Moving between pages is not done
 * here: the arrow and continue handlers, and a click outside the buttons on the last page, ask
 * TutorialManager to move its node. Show pushes and Hide pops the TUTORIAL input layer, so the two
 * should be paired.
 */
using UnityEngine;

/// <summary>
/// xml summary when a level ends.
/// </summary>
public class GraveTutorialWindow : Window {

	/// <summary>
	/// When this is set and the window is showing, any mouse-down invokes it instead of the
	/// buttons; Setup clears it when no continue caption is given.
	/// </summary>
	public OnContinueEvent _onContinueEvent;
	/// <summary>
	/// True only when Setup received a non-empty continue caption.
	/// </summary>
	public bool _hasCC;

	public GraveTutorialWindow()
	{
		/* open current xml file and get contents */
		SetupWindow("GraveTutorialWindow");
		_state = WindowState.HIDDEN;
		_uiType = UI_Type.GRAVETUTORIAL_WINDOW;

		_onContinueEvent = null;

		AssignButtonFunctions();
		
		// Page 1 is loaded at construction, which leaves _currentNode at 1 and the left arrow
		// hidden.
		SetPageImage(1);
		
	       
		
		this._gameObject.SetActive(false);


		// In debug mode the background gets a hit box so MouseDown can close the window when the
		// background is clicked.
		if (UIManager.GetInstance().DebugMode)
		{
			_sprites["bg"].SetHitBox ();
		}
	}


	
	public override void AssignButtonFunctions()
	{
		_buttons["button_continue"]._buttonPressedEvent = ClickedContinue;
		_buttons["button_left"]._buttonPressedEvent = ClickedLeft;
		_buttons["button_right"]._buttonPressedEvent = ClickedRight;

		_buttons["button_left"].SetText(string.Empty);
		_buttons["button_right"].SetText(string.Empty);

	

	}

	public void Setup(string message, int x, int y, string cc)
	{
		_texts["text_instructions"].WrapTextFromBounds(message);
		
		// An empty caption drops any pending continue handler, so clicks reach the buttons again.
		// A non-empty caption becomes the continue button's text, though UpdateButtonVisibility
		// replaces it with the ce_MOBILE text on the last page.
		if (cc.Length == 0 || cc == string.Empty)
		{
			_onContinueEvent = null;

			_hasCC = false;
		}
		else
		{
			_buttons["button_continue"].SetTextScaled(cc);
			_hasCC = true;
		}

		SetPosition(x, y);

		// Resets to the first page; button visibility only follows on the next
		// UpdateButtonVisibility, which Show calls.
		_currentNode = 1;
	}


	public void SetPageImage(int i)
	{
		// Only puzzle and match-3 scenes use the sample collection, and every other scene is
		// routed to SetHelpImages. Example: page 2 in MATCH3 loads match2 from
		// gravetutorial_samples.
		if (LevelManager.GetInstance()._currentScene != SceneType.PUZZLE && LevelManager.GetInstance()._currentScene != SceneType.MATCH3) 
		{
			SetHelpImages(i);
			return;
		}

		string sprite_name = "whack"+i;

		switch (LevelManager.GetInstance()._currentScene){
		case SceneType.MATCH3: sprite_name = "match"+i; break;
		case SceneType.STONE_DEFENSE : sprite_name = "stonedef"+i; break;
		case SceneType.PUZZLE: sprite_name = "tut_puzzle"+i; break;

		case SceneType.WHACK_ZOMBIE_PATTERN : sprite_name = "whackB_0"+i; break;
		case SceneType.WHACK_ZOMBIE : sprite_name = "whack"+i; break;
		}

		
		string collection = "SpriteCollections/UI/gravetutorial_samples";
		
		_sprites["infoimage"].SetSpriteDetails(collection, sprite_name );
		_currentNode = i;
		UpdateButtonVisibility();
	}


	public void SetHelpImages(int i)
	{


		// Pages map to letters: 2 to b, 3 to c, and any other number to a. Example: WHACK_ZOMBIE
		// page 2 loads s4-1b from help_2, while a scene not listed keeps help_3 with s4-3.
		string s = "a";
		if (i==2)s = "b";
		else if (i==3)s = "c";

		string collection = "SpriteCollections/Help/help_3";
		string name_prefix = "s4-3";



		switch (LevelManager.GetInstance()._currentScene){


		case SceneType.WHACK_ZOMBIE: collection = "SpriteCollections/Help/help_2";name_prefix = "s4-1"; break; // whack
		case SceneType.STONE_DEFENSE : collection = "SpriteCollections/Help/help_2";name_prefix = "s4-2"; break; // stone def
		case SceneType.WHACK_ZOMBIE_PATTERN : collection = "SpriteCollections/Help/help_3";name_prefix = "s4-3"; break;// whack exact 
		case SceneType.PUZZLE: collection = "SpriteCollections/Help/help_3";name_prefix = "s4-4"; break; // jigsaw
		case SceneType.RAIL_DEFENSE: collection = "SpriteCollections/Help/help_3";name_prefix = "s4-5"; break;




		}

		name_prefix+=s;

		_sprites["infoimage"].SetSpriteDetails(collection, name_prefix );
		_currentNode = i;
		UpdateButtonVisibility();
	}


	// SETTING MAX NODES BASED ON HOW MANY TUTORIAL WINDOW PETS THERE ARE
	public void SetMaxNodes(int max)
	{
		_maxNodes = max;
	}


	/// <summary>
	/// The page count defaults to two; the current page is set by Setup and by the page-image
	/// methods.
	/// </summary>
	int _maxNodes = 2;
	int _currentNode = 1;
	public void UpdateButtonVisibility()
	{
		// Page 1 hides the left arrow; page _maxNodes hides the right arrow and shows continue
		// with the ce_MOBILE caption. Example with 2 pages: page 1 shows only the right arrow, and
		// page 2 shows the left arrow and continue; with 1 page both arrows hide and continue
		// shows.
		bool endState = !(_currentNode == 1);
		_buttons["button_left"].SetVisible(endState);
		
		endState = !(_currentNode == _maxNodes);

		_buttons["button_right"].SetVisible(endState);
		
		 _buttons["button_continue"].SetVisible(!endState);
		if(endState == false)
		{
			_buttons["button_continue"].SetTextScaled(Language.Get("ce_MOBILE"));
		}
	}


	public void SetPosition(int x, int y)
	{
		// The window is moved to the origin and then centred by AutoUIPositioning when that
		// component is present; hit boxes are refreshed afterwards to match the new position.
		Vector3 position = this._gameObject.transform.position;
		position.x = 0.0f;
		position.y = 0.0f;
		this._gameObject.transform.position = position;

		AutoUIPositioning _auto_pos = _gameObject.GetComponent<AutoUIPositioning>();
		
		if(_auto_pos != null)
		{
			_auto_pos.ApplyAdjustment(UIAdjustType.CENTER);
		}
		
		RefreshButtonHitboxes();
	}


	public override void Show()
	{
		_gameObject.SetActive(true);
		_state = WindowState.NORMAL;
		
		// Debug mode uses PROCESS_THIS_LAYER_IF_HIT; otherwise PROCESS_THIS_LAYER_ONLY is used.
		if (UIManager.GetInstance().DebugMode)
		{
			InputManager.GetInstance().PushLayer(eInputLayers.TUTORIAL, this, LayerControl.PROCESS_THIS_LAYER_IF_HIT);
		}
		else{
			InputManager.GetInstance().PushLayer(eInputLayers.TUTORIAL, this, LayerControl.PROCESS_THIS_LAYER_ONLY);
		}

		UpdateButtonVisibility();
	}

	public void Hide()
	{
		_gameObject.SetActive(false);
		_state = WindowState.HIDDEN;

		InputManager.GetInstance().PopLayer(eInputLayers.TUTORIAL);

	}
	public override bool MouseDown(float x, float y)
	{
		if (UIManager.GetInstance().DebugMode)
		{
			// In debug mode a click on the background closes the window and its fade, and nothing
			// else is processed.
			if(_sprites["bg"].HitTest (x, y))
			{
				Hide ();
				UIManager.GetInstance().HideBlackFade ();
			}
			return false;
		}

		// A pending continue handler takes the click and the TUTORIAL layer is popped directly;
		// the window itself is not hidden here.
		if (_onContinueEvent != null && _state == WindowState.NORMAL)
		{
			_onContinueEvent();
			
			InputManager.GetInstance().PopLayer(eInputLayers.TUTORIAL);
		}
		else
		{
			bool res = false;
			foreach (string key in _buttons.Keys)
			{
				// The || stops asking buttons once one reports a hit, so at most one button
				// handles a press.
				res = res || _buttons[key].MouseDown(x, y);
			}
			
			if (res == false)
			{    

				// A click that hits no button on the last page advances the tutorial just as
				// continue does.
				if (_currentNode == _maxNodes)
				{

					TutorialManager.GetInstance().IncrementNodeGraveyard();

				}
			}
		}
		
		// Every path reports the click as not handled.
		return false;
	}


	public void ClickedLeft()
	{
		TutorialManager.GetInstance().DecrementNode();
	}
	
	public void ClickedRight()
	{
		TutorialManager.GetInstance().IncrementNodeGraveyard();
	}
	
	public void ClickedContinue()
	{

		TutorialManager.GetInstance().IncrementNodeGraveyard();
	}
	
	
	public override void Destroy()
	{
		GameObject.Destroy(_gameObject);
	}


	public delegate void OnContinueEvent();

    
}
