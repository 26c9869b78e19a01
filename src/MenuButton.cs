/*
 * Drives one main-menu button. It picks its role and sprite set from the GameObject's name and
 * changes sprites as its state moves between normal, hover, click and disabled. Pointer
 * coordinates passed in by a caller decide those states: mouse down records whether the press
 * began on the button, mouse move switches hover or click as the pointer enters or leaves, and
 * mouse up fires _buttonPressedEvent only when both press and release are on the button. While
 * hovered, Update alternates two hover sprites on a randomized timer that restarts each time hover
 * is entered.
 */
using UnityEngine;

public class MenuButton : MonoBehaviour {

	/// <summary>
	/// SetType overwrites both this and _type in Awake from the GameObject's name, so inspector
	/// values do not last.
	/// </summary>
	public string _buttonName = "play";
	public MenuButtonType _type;

	private const float _INITIAL_TWITCH_DELAY = 0.1f;
	private const float _TWITCH_DURATION = 0.2f;
	private const float _TWITCH_GAP_MIN = 0.3f;
	private const float _TWITCH_GAP_MAX = 1.0f;

	private GMSprite _sprite;

	/// <summary>
	/// Steady hover sprite shown between twitches; the twitch sprite itself is kept in
	/// _data._hoverSpriteId.
	/// </summary>
	private int _hoverNormalID;

	public delegate void ButtonPressEvent();
    public ButtonPressEvent _buttonPressedEvent;

	ButtonState _prevState = ButtonState.NORMAL;

	private float _hoverTimer;
	private int _currentHoverID;

	private ButtonData _data;
	private ButtonState _state;
	private Color _originalColor;

	/// <summary>
	/// True only while a press that began on the collider is held; MouseMoveCollider and
	/// MouseUpCollider read it, and every release clears it.
	/// </summary>
	private bool _downHit;

	private void Awake()
	{
		//Init the data area

		_sprite = gameObject.GetComponent<GMSprite>();

		SetType();
		CreateData();

		//Get myself to a known state
		SetState(ButtonState.NORMAL);
		// Matching _prevState to the starting state keeps the first Update from treating it as a
		// change.
		_prevState = _state;
	}

	// Update is called once per frame
	void Update () {

		// Comparing with last frame's state restarts the hover sound and twitch timer once per
		// entry into HOVER, not every frame.
		if (_prevState != _state)
		{
			CheckStateChange();
		}

		UpdateTwitch();

		_prevState = _state;
	}

	private void SetType()
	{
		// Names are checked in this order, so a name containing both "howtoplay" and "quit"
		// becomes HOW_TO_PLAY. A name matching none becomes PLAY.
		if (gameObject.name.Contains("howtoplay"))
		{
			_type = MenuButtonType.HOW_TO_PLAY;
			_buttonName = "howto";
		}
		else if (gameObject.name.Contains("options"))
		{
			_type = MenuButtonType.OPTIONS;
			_buttonName = "options";
		}
		else if (gameObject.name.Contains("quit"))
		{
			_type = MenuButtonType.QUIT;
			_buttonName = "quit";
		}
		else
		{
			_type = MenuButtonType.PLAY;
			_buttonName = "play";
		}
	}

	private void CreateData()
	{
		_data = new ButtonData();
		_data._ID = _buttonName;
		// Each sprite name is a prefix plus _buttonName, e.g. "b_click_quit" for the quit button.
		_data._hoverSpriteId = _sprite.GetSpriteIdByName("b_hovertwitch_" + _buttonName);
		_data._clickSpriteID = _sprite.GetSpriteIdByName("b_click_" + _buttonName);
		_data._normalSpriteId = _sprite.GetSpriteIdByName("b_normal_" + _buttonName);
		_hoverNormalID = _sprite.GetSpriteIdByName("b_hover_" + _buttonName);
	}

	private void CheckStateChange()
	{
		if (_state == ButtonState.HOVER)
		{
			_hoverTimer = _INITIAL_TWITCH_DELAY;
			_currentHoverID = _data._hoverSpriteId;
			
			AppManager.GetInstance().PlaySFX("button_hover_finger", false);

		}
	}

	private void UpdateTwitch()
	{
		if (_state != ButtonState.HOVER)
			return;

		_hoverTimer -= Time.deltaTime;

		// Example: entering hover waits 0.1, then shows the steady sprite for 0.3 + Random.value *
		// 0.7 (0.65 when the value is 0.5), then the twitch sprite for 0.2, and repeats.
		if (_hoverTimer <= 0)
		{
			if (_currentHoverID == _data._hoverSpriteId)
			{
				_sprite.SwitchCollectionAndSprite(_sprite.Collection, _hoverNormalID);
				_currentHoverID = _hoverNormalID;

				//Randomize next twitch timer
				_hoverTimer = _TWITCH_GAP_MIN;
				_hoverTimer += UnityEngine.Random.value * (_TWITCH_GAP_MAX - _TWITCH_GAP_MIN);
			}
			else
			{
				_sprite.SwitchCollectionAndSprite(_sprite.Collection, _data._hoverSpriteId);
				_currentHoverID = _data._hoverSpriteId;

				_hoverTimer = _TWITCH_DURATION;
			}
		}
	}

	public void SetState(ButtonState state)
	{
		if (_state == state)
			return;

		// Leaving DISABLED puts back the color saved on entry; other states leave the color alone.
		switch (_state)
		{
			case ButtonState.DISABLED:
				_sprite.SetColor(_originalColor);
				break;
			default:
				break;
		}


		switch (state)
		{
			case ButtonState.HOVER:
				_sprite.SwitchCollectionAndSprite(_sprite.Collection, _data._hoverSpriteId);
				break;
			case ButtonState.CLICK:
				_sprite.SwitchCollectionAndSprite(_sprite.Collection, _data._clickSpriteID);
				break;
			case ButtonState.DISABLED:
				// DISABLED only darkens the current sprite without switching it.
				_originalColor = _sprite.color;
				_sprite.SetColor(new Color(.1f,.1f,.1f,1));
				break;
			case ButtonState.NORMAL:
			default:
				_sprite.SwitchCollectionAndSprite(_sprite.Collection, _data._normalSpriteId);
				break;
		}

		_state = state;
	}

	#region Mouse and Inputs
	public bool MouseDownCollider(float x, float y)
	{
		if(!gameObject.activeSelf)
			return false;
		
		if (IsDisabled())
			return false;
		
		_downHit = _sprite.ColliderHitTest(x, y);

		if (_downHit)
		{
			SetState(ButtonState.CLICK);
		}

		return _downHit;
	}

	public bool MouseMoveCollider(float x, float y)
	{
		if(!gameObject.activeSelf)
			return false;
		
		if (IsDisabled())
			return false;
		
		bool collided = _sprite.ColliderHitTest(x, y);


		//Mouse is not in a state from where new states is possible
		if (_state != ButtonState.NORMAL)
		{
			if (!collided)
			{
				SetState(ButtonState.NORMAL);
			}
		}
		else
		{
			if (collided)
			{
				if (_downHit)
				{
					SetState(ButtonState.CLICK);
				}
				else
				{
					SetState(ButtonState.HOVER);
				}
			}
		}

		return collided;
	}

	public bool MouseUpCollider(float x, float y)
	{
		if (!gameObject.activeSelf)
			return false;
		
		if (IsDisabled())
			return false;

		bool hit = false;
		// The reset to NORMAL happens before the hit test, so the button leaves CLICK even when
		// the release is off the collider.
		SetState(ButtonState.NORMAL);

		if (_downHit && _sprite.ColliderHitTest(x, y))
		{
			hit = true;
			
			if (_buttonPressedEvent != null) 
				_buttonPressedEvent();

            if (_type == MenuButtonType.PLAY)
                AppManager.GetInstance().PlaySFX("zombielaugh", false);
			else
				AppManager.GetInstance().PlaySFX("hit", false);
		}

		_downHit = false;
		return hit;
	}
	#endregion

	public void SetDisabled(bool disable = true)
	{
		if (disable)
			SetState(ButtonState.DISABLED);
		else
			SetState(ButtonState.NORMAL);
	}

	public void SetVisible(bool visibility)
	{
		gameObject.SetActive(visibility);
	}

	public bool IsDisabled()
	{
		return _state == ButtonState.DISABLED;
	}
}
