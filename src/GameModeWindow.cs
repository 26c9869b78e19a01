/*
 * Shows a dialog for choosing one of three game modes with toggles that act like radio buttons,
 * each paired with its own zombie art and looping animations. Show pushes the confirmation input
 * layer and shows the art for the current choice. OK saves the choice to the active profile, while
 * Cancel keeps the profile unchanged; both pop the layer and hide the window. Once the hide tween
 * finishes, Hidden invokes the one-shot confirmation callback only if OK was pressed, then clears
 * it.
 */
using UnityEngine;

public class GameModeWindow : Window
{
	/// <summary>
	/// Cleared in Hidden after every showing, so a caller has to assign it again before each Show.
	/// </summary>
	public ConfirmedEvent		_confirmedEvent = null;

	private ToggleButton		_relaxedToggle = null;
	private ToggleButton		_normalToggle = null;
	private ToggleButton		_locaToggle = null;

	private GMSprite			_relaxedPanel = null;
	private GMSprite			_normalPanel = null;
	private GMSprite			_locaPanel = null;

	private GMSprite			_zombieRelaxed;
	private GMSprite			_zombieNormal;
	private GMSprite			_zombieLoca;

	private SpriterAnimatedSprite	_zzz;
	private SpriterAnimatedSprite	_leftSmoke;
	private SpriterAnimatedSprite	_rightSmoke;

	/// <summary>
	/// Starts as RELAXED and persists between showings; Show picks the visible art from it.
	/// </summary>
	private GameMode			_selected;
	private bool				_isCanceled	= false;

	public GameModeWindow()
	{
		SetupWindow("GameModeWindow");

		// Selected data
		_selected				= GameMode.RELAXED;
		GMTween tween			= _gameObject.GetComponent<GMTween>();
		tween.SetupFromAbove(1.76f);
		tween._windowShowEvent	= Shown;
		tween._windowHideEvent	= Hidden;
		_state					= WindowState.HIDDEN;
		_uiType					= UI_Type.GAMEMODE_WINDOW;
		
		GMText[] generalTexts	= _gameObject.GetComponentsInChildren<GMText>();
		SetupText(generalTexts);
		_texts["header_title"].SetText(Language.Get("GAMEMODE_WIN_TITLE"));

		_texts["relaxed_title"].SetText(Language.Get("MODE_RELAXED"));
		_texts["normal_title"].SetText(Language.Get("MODE_NORMAL"));
		_texts["loca_title"].SetText(Language.Get("MODE_LOCA"));

		_texts["relaxed_description"].WrapText(Language.Get("RELAXED_DESCRIPTION"), 250);
		_texts["normal_description"].WrapText(Language.Get("NORMAL_DESCRIPTION"), 250);
		_texts["loca_description"].WrapText(Language.Get("LOCA_DESCRIPTION"), 250);

		AssignButtonFunctions();
		_zombieRelaxed = _sprites["zombie_relaxed"];
		_zombieNormal = _sprites["zombie_normal"];
		_zombieLoca = _sprites["zombie_loca"];

		// Attaches the animations to child transforms: zs goes under the relaxed zombie's first
		// child, and smoke under the loca zombie's first and second children, so the prefab must
		// provide those children.
		_zzz = LoadAnimation(_zombieRelaxed.transform.GetChild(0), "zs");
		_leftSmoke = LoadAnimation(_zombieLoca.transform.GetChild(0), "smoke");
		_rightSmoke = LoadAnimation(_zombieLoca.transform.GetChild(1), "smoke");

		_gameObject.SetActive(false);
	}

	/// <summary>
	/// Starts the named animation looping, then parents it at the source's origin with unit scale.
	/// </summary>
	private SpriterAnimatedSprite LoadAnimation(Transform source, string name)
	{
		SpriterAnimatedSprite spriter	= new SpriterAnimatedSprite("playmode");
		spriter.Play(name, true);
		spriter._gameObject.transform.parent = source;
		spriter._gameObject.transform.localPosition = Vector3.zero;
		spriter._gameObject.transform.localScale = Vector3.one;
		return spriter;
	}

	/// <summary>
	/// Advances all three animations every call, whatever their visibility.
	/// </summary>
	public void Update()
	{
		_zzz.Update();
		_leftSmoke.Update();
		_rightSmoke.Update();
	}

	public override bool MouseDown(float x, float y)
	{
		bool result				= false;
		
		if ( _buttons == null ) return false;
		
		foreach(string key in _buttons.Keys)
		{
			result				= result || _buttons[key].MouseDown(x,y);
		}
		
		return result;
	}

	/// <summary>
	/// Panels are hit-tested even when a button already reported a hit, so a tap anywhere on a
	/// panel calls Toggle on that panel's toggle.
	/// </summary>
	public override bool MouseUp(float x, float y)
	{
		bool result				= false;
		foreach(string key in _buttons.Keys)
		{
			result				= result || _buttons[key].MouseUp(x,y);
		}

		if (_relaxedPanel.HitTest(x, y))
		{
			_relaxedToggle.Toggle();
		}

		if (_normalPanel.HitTest(x, y))
		{
			_normalToggle.Toggle();
		}

		if (_locaPanel.HitTest(x, y))
		{
			_locaToggle.Toggle();
		}

		return result;
	}

	/// <summary>
	/// Creates new toggle objects and turns the relaxed toggle on, so calling this again discards
	/// the previous toggle state.
	/// </summary>
	public override void AssignButtonFunctions()
	{
		_buttons["button_ok"]._buttonPressedEvent	= ClickedOK;
		_buttons["button_cancel"]._buttonPressedEvent = ClickedCancel;
	
		_relaxedToggle	= new ToggleButton(_sprites["sprite_toggle_relaxed"]);
		_normalToggle = new ToggleButton(_sprites["sprite_toggle_normal"]);
		_locaToggle = new ToggleButton(_sprites["sprite_toggle_loca"]);

		_relaxedToggle.SetValue(true);
		_relaxedToggle._toggleEvent	= RelaxedTogge;
		_normalToggle._toggleEvent = NormalToggle;
		_locaToggle._toggleEvent = LocaToggle;

		_relaxedPanel = _sprites["panel_relaxed"];
		_normalPanel = _sprites["panel_normal"];
		_locaPanel = _sprites["panel_loca"];
	}

	/// <summary>
	/// Saves the current selection to the active profile and clears _isCanceled, which lets Hidden
	/// fire the confirmation callback.
	/// </summary>
	public void ClickedOK()
	{
		Hide();
		InputManager.GetInstance().PopLayer(eInputLayers.CONFIRMATION_LAYER);
		_buttons["button_ok"].SetState(ButtonState.NORMAL);
		_buttons["button_cancel"].SetState(ButtonState.NORMAL);
		PlayerDataManager data		= PlayerDataManager.GetInstance();
		data.GetActiveProfile()._gameMode = _selected;
		data.GetActiveProfile().Save(true);
		_isCanceled = false;
	}

	/// <summary>
	/// Leaves _selected as it is, so the next Show displays the last mode toggled even though the
	/// profile keeps its earlier value.
	/// </summary>
	public void ClickedCancel()
	{
		Hide();
		InputManager.GetInstance().PopLayer(eInputLayers.CONFIRMATION_LAYER);
		_buttons["button_ok"].SetState(ButtonState.NORMAL);
		_buttons["button_cancel"].SetState(ButtonState.NORMAL);
		_isCanceled = true;
	}

	/// <summary>
	/// Each of the three handlers leaves exactly one toggle on, one zombie visible and only that
	/// zombie's animation shown.
	/// </summary>
	public void RelaxedTogge()
	{
		_relaxedToggle.SetValue(true);
		_normalToggle.SetValue(false);
		_locaToggle.SetValue(false);
		_selected	= GameMode.RELAXED;
		_zombieRelaxed.SetVisible(true);
		_zombieNormal.SetVisible(false);
		_zombieLoca.SetVisible(false);
		_zzz._gameObject.SetActive(true);
		_leftSmoke.SetVisible(false);
		_rightSmoke.SetVisible(false);
	}

	public void NormalToggle()
	{
		_relaxedToggle.SetValue(false);
		_normalToggle.SetValue(true);
		_locaToggle.SetValue(false);
		_selected	= GameMode.NORMAL;
		_zombieRelaxed.SetVisible(false);
		_zombieNormal.SetVisible(true);
		_zombieLoca.SetVisible(false);
		_zzz.SetVisible(false);
		_leftSmoke.SetVisible(false);
		_rightSmoke.SetVisible(false);
	}

	public void LocaToggle()
	{
		_relaxedToggle.SetValue(false);
		_normalToggle.SetValue(false);
		_locaToggle.SetValue(true);
		_selected	= GameMode.LOCA;
		_zombieRelaxed.SetVisible(false);
		_zombieNormal.SetVisible(false);
		_zombieLoca.SetVisible(true);
		_zzz.SetVisible(false);
		_leftSmoke._gameObject.SetActive(true);
		_rightSmoke._gameObject.SetActive(true);
	}

	/// <summary>
	/// Hides all art first and then enables only the set that matches _selected.
	/// </summary>
	public override void Show()
	{
		_gameObject.GetComponent<GMTween>().Show();
		_state					= WindowState.ENTERING;
		InputManager.GetInstance().PushLayer(eInputLayers.CONFIRMATION_LAYER, this, LayerControl.PROCESS_THIS_LAYER_ONLY);

		_zombieRelaxed.SetVisible(false);
		_zombieNormal.SetVisible(false);
		_zombieLoca.SetVisible(false);
		_zzz.SetVisible(false);
		_leftSmoke.SetVisible(false);
		_rightSmoke.SetVisible(false);

		switch (_selected)
		{
			case GameMode.RELAXED:
				_zombieRelaxed.SetVisible(true);
				_zzz.SetVisible(true);
				break;
			case GameMode.NORMAL:
				_zombieNormal.SetVisible(true);
				break;
			case GameMode.LOCA:
				_zombieLoca.SetVisible(true);
				_leftSmoke.SetVisible(true);
				_rightSmoke.SetVisible(true);
				break;
		}
	}
	
	public void Hide()
	{
		base.Hide();
		UIManager.GetInstance().HideBlackFade();
	}
	
	/// <summary>
	/// Runs when the show tween finishes. It resets the buttons to NORMAL and refreshes hit boxes
	/// for buttons, toggles and panels, so hit tests match the final on-screen positions.
	/// </summary>
	public void Shown()
	{
		foreach(string key in _buttons.Keys)
		{
			_buttons[key].SetState(ButtonState.NORMAL);
		}
		RefreshButtonHitboxes();
		_relaxedToggle._sprite.UpdateHitBox();
		_normalToggle._sprite.UpdateHitBox();
		_locaToggle._sprite.UpdateHitBox();
		_relaxedPanel.UpdateHitBox();
		_normalPanel.UpdateHitBox();
		_locaPanel.UpdateHitBox();
	}

	public void Hidden()
	{
		if (_confirmedEvent != null && !_isCanceled)
		{
			_confirmedEvent();
		}
		_confirmedEvent			= null;
	}
	
	public override void Destroy()
	{
		GameObject.Destroy(_gameObject);
	}

	public delegate void ConfirmedEvent();
}
