/*
 * Turns a GMSprite into a clickable button whose sprites and hover scale come from ButtonData
 * looked up by ID. Callers feed it pointer events. MouseDown records whether the press landed,
 * MouseMove keeps the look in step with the pointer, and MouseUp fires _buttonPressedEvent only
 * when both press and release hit; the Collider variants do the same with ColliderHitTest.
 * SetState swaps sprites and starts the scale-up or scale-down that Update animates. Initialize or
 * InitializeFromPrefab must run first so the text mesh, its base scale and the default text key
 * are known.
 */
using UnityEngine;

public class Button : GMSprite
{
	public ButtonData		_data;
	public string			_name;
	public string			_ID;
	public ButtonState		_state;

	public tk2dTextMesh		_text;
	public GMSprite			_icon;

	/// <summary>
	/// Set by the last MouseDown and cleared on MouseUp; a release only counts as a press while
	/// this is true.
	/// </summary>
	private bool			_downHit;
	private bool			_animateUp;
	private bool			_animateDown;
	/// <summary>
	/// Counts down from BUTTON_SCALE_TIME during either scale animation.
	/// </summary>
	private float			_timer;

	private Color 			_originalColor;
	/// <summary>
	/// Base text scale captured at initialization; SetTextScale multiplies it by the button's
	/// current scale.
	/// </summary>
	public float			_textScale			= 1f;
	private string			_defaultTextKey		= string.Empty;

	private bool			_initialized		= false;

	private bool			_toggle;
	private bool			_toggleValue;

	public ButtonPressEvent	_buttonPressedEvent;

	public ButtonData Data
	{
		get
		{ 
			// Loaded lazily. With no data but an ID, the first read fetches and caches the data;
			// with neither, it returns null.
			if(_data != null)
			{
				return _data;
			}
			else if(_ID != null)
			{
				_data	= ButtonDataManager.GetInstance().GetButtonData(_ID);
				return _data;
			}

			return null;
		}
		set
		{
			_data	= value;
			if(_data != null )
			{
				// Setting data also adopts its ID; a null value keeps the old ID.
				_ID		= _data._ID;
			}
		}
	}


	public void InitializeVariables()
	{
		_downHit			= false;
		_animateUp			= false;
		_animateDown		= false;
		_timer				= 0f;
	}

	public void SetIcon(int iconID)
	{
		if(_icon == null )
		{
			GameObject iconObject 		= new GameObject();
			iconObject.name			= gameObject.name + "_icon";
			iconObject.transform.parent	= GetGameObject().transform;
			iconObject.transform.localPosition	= new Vector3(0,0,-0.1f);
			_icon					= iconObject.AddComponent<GMSprite>();
		}

		// The icon is created once as a child at z -0.1 and reused on later calls.
		_icon.SetSpriteDetails("SpriteCollections/buttons", iconID);
	}

	public void Initialize()
	{
		if(_initialized)
		{
			return;
		}

		_initialized				= true;
		InitializeVariables();
		
		SetSpriteDetails("SpriteCollections/buttons", 0);
		_text					= this.gameObject.transform.GetComponentInChildren<tk2dTextMesh>();
		// The text authored on the mesh is treated as a localization key and kept so
		// SetDefaultText can restore it.
		if(_text != null && _text.text.Length > 0)
		{
			_defaultTextKey			= _text.text;
		}

		LocalizeText();
		
		if(_text != null)
		{
			_textScale					= _text.transform.localScale.x;
		}
	}
	
	public void LocalizeText()
	{
		if(_text != null)
		{
			if(_text.text.Length > 0)
			{
				_text.text				= Language.Get(_text.text);
				_text.Commit();
			}
		}
	}

	public void SetTextWithId(string textID)
	{
		// Only replaces text the mesh already has; an empty text mesh stays empty.
		if(_text != null && _text.text.Length > 0)
		{
			_text.text				= Language.Get(textID);
			_text.Commit();
		}
	}

	public void SetText(string newtext)
	{
		if(_text != null)
		{
			_text.text				= newtext;
			_text.Commit();
		}
	}

	public void SetTextScaled(string newtext)
	{
		GMText t			= this.gameObject.transform.GetComponentInChildren<GMText>();
		if(t != null)
		{
			t.SetTextScaled(newtext);
			// GMText may rescale the mesh, so the base scale is read again.
			_textScale		= _text.transform.localScale.x;
		}
		else
		{
			SetText(newtext);
		}
	}

	public void SetDefaultText(bool scaled, bool wrap)
	{
		GMText t			= this.gameObject.transform.GetComponentInChildren<GMText>();
		if(t != null)
		{
			if(scaled)
			{
				t.SetTextScaled(Language.Get(_defaultTextKey));
				Debug.Log("scaling text: " + _defaultTextKey);
			}
			else if(wrap)
			{
				t.WrapTextFromBounds(Language.Get(_defaultTextKey));
			}
			else
			{
				t.SetText(Language.Get(_defaultTextKey));
			}
			_textScale		= _text.transform.localScale.x;
		}
		else
		{
			SetText(Language.Get(_defaultTextKey));
		}
	}

	public void SetButtonData(string buttonID, string buttonName, Vector2 screenPos, float worldZ)
	{
		if(!_initialized)
		{
			Initialize();
		}

		_ID						= buttonID;
		_data					= ButtonDataManager.GetInstance().GetButtonData(_ID);
		Assertion.AssertNotNull(_data, buttonID + " data");

		gameObject.name			= buttonName;
		_name					= buttonName;

		if(_text != null)
		{
			_text.text				= buttonName;
			_text.Commit();
		}

		SetPosition(screenPos.x, screenPos.y, worldZ);
		_state					= ButtonState.NORMAL;

		string collectionTag 	= "SpriteCollections/buttons";
		// Collection numbers above one pick a numbered collection: 2 gives
		// SpriteCollections/buttons2, while 0 and 1 use the plain one.
		if(_data._spriteCollection > 1)
		{
			collectionTag += _data._spriteCollection;
		}

		SetSpriteDetails(collectionTag, _data._normalSpriteId);	

	}

	public void SetButtonData(string buttonID)
	{
		if(!_initialized)
		{
			Initialize();
		}
		
		_ID						= buttonID;
		_data					= ButtonDataManager.GetInstance().GetButtonData(_ID);
		Assertion.AssertNotNull(_data, buttonID + " data");
		
		// This overload keeps the current collection, name and position and only sets the normal
		// sprite.
		SetDetailsQuick(Collection, _data._normalSpriteId);	
	}

	public void InitializeFromPrefab()
	{
		_initialized			= true;
		InitializeVariables();	

		_name					= gameObject.name;
		_text					= this.gameObject.transform.GetComponentInChildren<tk2dTextMesh>();
		// The error is only logged; without a text mesh the text settings keep their defaults.
		if(_text == null )
		{
			Debug.LogError(_name);
		}

		if(_text != null) _textScale	= _text.transform.localScale.x;
		

		if(_text != null && _text.text.Length > 0)
		{
			_defaultTextKey			= _text.text;
		}

		LocalizeText();


		GMText t			= this.gameObject.transform.GetComponentInChildren<GMText>();
		// Text longer than one character is squeezed horizontally to fit its bounds, which changes
		// the base text scale.
		if(t != null && t.text.Length > 1)
		{		
			t.ScaleXToFitBounds();
			t.Commit();
			_textScale		= _text.transform.localScale.x;
		}

		// Data falls back to the manager's default when the ID is missing or unknown, so later
		// state changes have sprite IDs to use.
		if(Data == null )
		{
			if(_ID != null)
			{
				Data			= ButtonDataManager.GetInstance().GetButtonData(_ID);

			}

			if(Data == null)
			{
				Data			= ButtonDataManager.GetInstance().GetDefaultButtonData();
			}

		}

		//Icon is expected to be a child named icon
		Transform iconTransform		= this.gameObject.transform.FindChild("icon");

		if(iconTransform != null)
		{
			iconTransform.gameObject.name		= gameObject.name + "_icon";
		}

		SetHitBox();
	}

	public void SetParent(GameObject parent)
	{
		this.gameObject.transform.parent	= parent.transform;
	}


	public void SetButtonAsToggle(bool togglesetting)
	{
		_toggle			= togglesetting;
		_toggleValue	= false;
	}
	public void SetToggleValue(bool toggleValue)
	{

		// A toggle button shows CLICK while on and NORMAL while off.
		_toggleValue		= toggleValue;
		if(_toggleValue)
		{
			SetState(ButtonState.CLICK);
		}
		else			
		{
			SetState(ButtonState.NORMAL);
		}
	}

	public void ReturnToNormalToggleState()
	{
		if(_toggleValue)
		{
			SetState(ButtonState.CLICK);
		}
		else			
		{
			SetState(ButtonState.NORMAL);
		}
	}

	public bool GetToggleValue()
	{
		return _toggleValue;
	}

	void Update()
	{
		if(_animateUp)
		{
			_timer					-= Time.deltaTime;

			if(_timer < 0)
			{
				_timer = 0;
				_animateUp			= false;
			}
			
			// During scale-up, value goes from 0 to 1 as the timer runs out. With
			// BUTTON_SCALE_TIME 0.2, _hoverScale 0.1 and 0.05 s left, value is 0.75 and the scale
			// is 1.075.
			float value						= 1- (_timer/GlobalVariables.BUTTON_SCALE_TIME );
			float s 						= 1 + ((value) * _data._hoverScale );
			SetScale(s);
			SetTextScale(s);
		}

		if(_animateDown)
		{
			_timer					-= Time.deltaTime;
			
			if(_timer < 0)
			{
				_timer = 0;
				_animateDown			= false;
			}
			// Scale-down mirrors this: value falls from 1 to 0, ending at scale 1.
			float value						= (_timer)/GlobalVariables.BUTTON_SCALE_TIME;
			float s 						= 1 + ((value) * _data._hoverScale);
			SetScale(s);
			SetTextScale(s);
		}
	}

	public void SetTextScale(float scale)
	{
		if(_text != null)
		{
			float setScale					= _textScale * scale;

			float yscale					= setScale;
			// A mirrored (negative) base scale flips only x; y is kept positive.
			if(setScale < 0)
			{
				yscale						= Mathf.Abs(setScale); 
			}
			
			_text.transform.localScale		= new Vector3(setScale, yscale, 1);
		}
	}

	public void SetState(ButtonState state)
	{
		// Repeating the current state does nothing, so a held hover doesn't restart the animation
		// or the sound.
		if(_state == state)
		{
			return;
		}

		ButtonState		originalState		= _state;

		// Leaving DISABLED restores the tint saved when it was entered.
		if(originalState == ButtonState.DISABLED)
		{
			SetColor(_originalColor);
		}

		switch(state)
		{
			case ButtonState.HOVER:
				SwitchCollectionAndSprite(Collection, _data._hoverSpriteId);
				
				// Only a move up from NORMAL scales up; going from HOVER to CLICK keeps the
				// enlarged size.
				if(originalState == ButtonState.NORMAL)
				{
					StartScaleUp();	
				}
				break;
			
			case ButtonState.CLICK:
				SwitchCollectionAndSprite(Collection, _data._clickSpriteID);

				if(originalState == ButtonState.NORMAL)
				{
					StartScaleUp();	
				}
				break;

			case ButtonState.DISABLED:
				
				// Disabling keeps the current sprite and scale and only darkens the tint.
				_originalColor		= color;
				SetColor(new Color(0.1f, 0.1f, 0.1f, 1f));
				break;

			case ButtonState.NORMAL:
			default:
				SwitchCollectionAndSprite(Collection, _data._normalSpriteId);
								
				// Returning from HOVER or CLICK shrinks back; leaving DISABLED does not animate.
				if(originalState == ButtonState.HOVER || originalState == ButtonState.CLICK)
				{
					StartScaleDown();	
				}
				break;
		}

		_state	= state;
	}

	public void SetToDefault()
	{
		_state					= ButtonState.NORMAL;
		SwitchCollectionAndSprite(Collection, _data._normalSpriteId);
	}

	public void StartScaleUp()
	{
		// The hover sound plays even when the data has no hover scale.
		AppManager.GetInstance().PlaySFX("button_hover", false);

		if(_data._hoverScale == 0)
		{
			return;
		}
		_animateDown		= false;
		_animateUp			= true;
		_timer				= GlobalVariables.BUTTON_SCALE_TIME;
		SetScale( 1f );
	}

	public void StartScaleDown()
	{
		if(_data._hoverScale == 0)
		{
			return;
		}
		_animateDown		= true;
		_animateUp			= false;
		_timer				= GlobalVariables.BUTTON_SCALE_TIME;
		
		// Jumps to full size first, so the shrink starts from the enlarged scale even if scale-up
		// hadn't finished.
		SetScale(1f + _data._hoverScale );
	}



	public ButtonState GetState()
	{
		return _state;
	}

	public bool MouseDown(float x, float y)
	{
		// Inactive or disabled buttons ignore input and report no hit.
		if(!gameObject.activeSelf || IsDisabled())
		{
			return false;
		}

		_downHit	= HitTest(x,y);

		if(_downHit)
		{
			if(_toggle)
			{
				// On a toggle button, a press always turns the toggle on here.
				SetToggleValue(true);
			}
			else
			{
				SetState(ButtonState.CLICK);
			}
		}

		return _downHit;
	}

	public bool MouseDownCollider(float x, float y)
	{
		if(!gameObject.activeSelf || IsDisabled())
		{
			return false;
		}
		
		_downHit	= ColliderHitTest(x,y);

		if(_downHit)
		{
			if(_toggle)
			{
				SetToggleValue(true);
			}
			else
			{
				SetState(ButtonState.CLICK);
			}
		}
		
		return _downHit;
	}

	public bool MouseMove(float x, float y)
	{
		if(!gameObject.activeSelf || IsDisabled())
		{
			return false;
		}
		
		bool hit		= HitTest(x,y);		

		if(_toggle)
		{
			if(!hit)
			{
				// Toggle buttons only react to the pointer leaving, by falling back to their on or
				// off look.
				ReturnToNormalToggleState();
			}
		}
		else if(_state != ButtonState.NORMAL && !hit)
		{
			SetState(ButtonState.NORMAL);
		}
		else if(_state == ButtonState.NORMAL && hit && _downHit)
		{
			// Dragging back onto a button that was pressed brings back the CLICK look.
			SetState(ButtonState.CLICK);
		}

		return hit;
	}

	public bool MouseMoveCollider(float x, float y)
	{
		if(!gameObject.activeSelf || IsDisabled())
		{
			return false;
		}
		
		bool hit		= ColliderHitTest(x,y);		
		
		if(_toggle)
		{
			if(!hit)
			{
				ReturnToNormalToggleState();
			}
		}
		else if(_state != ButtonState.NORMAL && !hit)
		{
			SetState(ButtonState.NORMAL);
		}
		else if(_state == ButtonState.NORMAL && hit && _downHit)
		{
			SetState(ButtonState.CLICK);
		}


		return hit;
	}

	public bool MouseUp(float x, float y)
	{
		if(!gameObject.activeSelf || IsDisabled())
		{
			return false;
		}
		
		bool hit	= false;

		// The visual state resets before the hit check, whether or not the release lands.
		if(_toggle)
		{
			ReturnToNormalToggleState();
		}
		else			
		{
			SetState(ButtonState.NORMAL);
		}


		// A press only counts when it began and ended on the button; the event fires before the
		// click sound.
		if(_downHit && HitTest(x,y))
		{
			
			hit		= true;

			if(_buttonPressedEvent != null)
			{				
				_buttonPressedEvent();
			}

			AppManager.GetInstance().PlaySFX("button_click", false);
		}

		_downHit		= false;

		return hit;
	}

	public bool MouseUpCollider(float x, float y)
	{
		
		if(!gameObject.activeSelf || IsDisabled())
		{
			return false;
		}
		
		bool hit	= false;

		if(_toggle)
		{
			ReturnToNormalToggleState();
		}
		else			
		{
			SetState(ButtonState.NORMAL);
		}

		
		if(_downHit && ColliderHitTest(x,y))
		{
			
			hit		= true;
			
			if(_buttonPressedEvent != null)
			{				
				_buttonPressedEvent();
			}
			
			AppManager.GetInstance().PlaySFX("button_click", false);
		}
		
		_downHit		= false;
		
		return hit;
	}

	public bool DisabledHitTest(float x, float y)
	{
		// Unlike the Mouse handlers, this skips the active and disabled checks.
		return HitTest(x, y);
	}

	public void SetDisabled(bool disable = true)
	{
		if(disable)
		{
			SetState(ButtonState.DISABLED);
		}
		else
		{		
			SetState(ButtonState.NORMAL);
		}
	}

	public void SetVisible(bool visibility)
	{
		this.gameObject.SetActive(visibility);
	}

	public bool IsDisabled()
	{
		return _state == ButtonState.DISABLED;
	}

	public void SetTextWrap(float width)
	{

		if(_text != null)
		{
			string s	= WrapText(_text.text, width);
			SetText(s);
		}
	}


	private string WrapText(string textString, float width)
	{
		string[] words 		= textString.Split(' ');
		float[] wordWidth	= new float[words.Length];

		// Widths are measured in the text mesh's units, so the given screen width is converted to
		// world units before comparing.
		float spaceWidth	= _text.GetMeshDimensionsForString(" ").x;
		float commitWidth	= ScreenUtils.ScreenDistanceToWorld(width);

		float currentWidth	= 0;

		string output				= string.Empty;
		string checkoutput			= string.Empty;
		string twoWordCheckOutput	= string.Empty;

		for(int i = 0; i < words.Length; i++)
		{
			wordWidth[i] 		= _text.GetMeshDimensionsForString(words[i]).x;
			float checkWidth	= currentWidth + (wordWidth[i]); // when testing compare the sum of the current width ( so far ) plus our new word

			// The running sum is only an estimate; when it overflows, the accumulated text plus
			// the word is measured directly before deciding to wrap.
			bool pass			= checkWidth < commitWidth;
			if(!pass)
			{
				twoWordCheckOutput	= checkoutput + words[i];

				checkWidth			= _text.GetMeshDimensionsForString(twoWordCheckOutput).x;
				pass				= checkWidth < commitWidth;
			}


			if(pass)
			{
				//add the new word
				output			+= words[i] + " ";

				//update the current width by adding our new word plus the width of a space.  (ie: the amount
				// this text chunk will consume when added to the end of the string - so we can test next time
				// if there is even more space or not.
				currentWidth	= checkWidth + spaceWidth;

				//hold on to our accumulating string for testing the next word
				checkoutput		+= words[i] + " ";
			}
			else
			{
				//The current accumulation of words exceeded the test threshold
				// ie: we need to add a carriage return to the output
				output			+= "\n" + words[i] + " ";

				//reset the current width to exclude the space - we'll need to test next time
				//whether to include the word in this line or wrap it as well...
				currentWidth		= wordWidth[i] + spaceWidth;

			}
		}

		// Every word is followed by a space, so the result ends with one.
		return output;
	}

	public delegate void ButtonPressEvent();
}
