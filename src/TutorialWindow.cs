/*
 * Displays a tutorial message with spinning rays, an optional continue prompt and a skip button.
 * Setup fills the text, sets the continue state and places the window. Show activates the window
 * and pushes the tutorial input layer, and Hide stops the rays and pops that layer. A press
 * anywhere except the skip button pops the layer and calls _onContinueEvent when one is set.
 */
using System;
using UnityEngine;

public class TutorialWindow : Window
{
	public delegate void OnContinueEvent();

	public TutorialWindow.OnContinueEvent _onContinueEvent;

	private Rotation _rayRotation;

	public bool _hasCC;

	private Button _buttonSkip;

	private Vector3 _buttonOrigPos;

	public TutorialWindow()
	{
		base.SetupWindow("TutorialWindow");
		this._state = WindowState.HIDDEN;
		this._uiType = UI_Type.TUTORIAL_WINDOW;
		this._rayRotation = this._sprites["rays"].gameObject.AddComponent<Rotation>();
		this._onContinueEvent = null;
		this.AssignButtonFunctions();
		this._gameObject.SetActive(false);
	}

	public override void AssignButtonFunctions()
	{
		this._buttonSkip = this._buttons["button_skip"];
		this._buttonSkip._buttonPressedEvent = new Button.ButtonPressEvent(this.ClickedSkip);
		this._buttonOrigPos = this._buttonSkip.transform.localPosition;
	}

	public void Setup(string message, int x, int y, string cc)
	{
		this._texts["text_instructions"].WrapTextFromBounds(message);
		// An empty continue caption clears _onContinueEvent, so a continue handler must be
		// assigned after Setup. Through _hasCC, Show then hides the caption and its background.
		if (cc.Length == 0 || cc == string.Empty)
		{
			this._onContinueEvent = null;
			this._hasCC = false;
		}
		else
		{
			this._texts["text_continue"].SetTextScaled(cc);
			this._hasCC = true;
		}
		if (AppManager.GetInstance().IsPhone())
		{
			// On phones the skip button is first reset to its original position with no rotation,
			// then overridden for microgame tutorials.
			Vector3 localPosition = this._buttonOrigPos;
			float z = 0f;
			if (TutorialManager.GetInstance().IsMicrogameTutorial())
			{
				// Microgame tutorials ignore the given coordinates: x becomes 130 plus the
				// device's screen offset, and y becomes 70 percent of the screen height, for
				// example 448 for a height of 640.
				x = 130 + (int)AppManager.GetInstance().GetDeviceData().ScreenOffset.x;
				y = (int)(AppManager.GetInstance().GetDeviceResolution().y * 0.7f);
				if (AppManager.GetInstance().GetDeviceResolution().y < 700f)
				{
					Debug.Log("Resolution Y: " + AppManager.GetInstance().GetDeviceResolution().y);
					// Below 700 pixels of height, the skip button moves to a fixed local spot and
					// turns 90 degrees about z.
					localPosition = new Vector3(0.2170042f, 0.3852088f, 0f);
					z = 90f;
				}
			}
			this._buttonSkip.transform.localRotation = Quaternion.AngleAxis(z, new Vector3(0f, 0f, 1f));
			this._buttonSkip.transform.localPosition = localPosition;
			this._buttonSkip.UpdateHitBox();
		}
		this.SetPosition(x, y);
		this._rayRotation.ResetSpeed();
	}

	public void SetPosition(int x, int y)
	{
		Vector3 v = ScreenUtils.ScreenToWorld((float)x, (float)y);
		v.z = this._gameObject.transform.position.z;
		this._gameObject.transform.position = v;
	}

	public void SetWorldPosition(Vector3 pos)
	{
		Vector3 position = this._gameObject.transform.position;
		position.x = pos.x;
		position.y = pos.y;
		this._gameObject.transform.position = position;
		this._buttonSkip.UpdateHitBox();
	}

	public override void Show()
	{
		this._gameObject.SetActive(true);
		this._rayRotation.StartRotation();
		this._texts["text_continue"].SetVisible(this._hasCC);
		this._sprites["continuebg"].SetVisible(this._hasCC);
		this._state = WindowState.NORMAL;
		// With a continue handler the layer is pushed as the only one processed, so the next press
		// anywhere advances the tutorial. Otherwise the layer processes input only when hit.
		if (this._onContinueEvent != null)
		{
			InputManager.GetInstance().PushLayer(eInputLayers.TUTORIAL, this, LayerControl.PROCESS_THIS_LAYER_ONLY);
		}
		else
		{
			InputManager.GetInstance().PushLayer(eInputLayers.TUTORIAL, this, LayerControl.PROCESS_THIS_LAYER_IF_HIT);
		}
		base.RefreshButtonHitboxes();
	}

	public void Hide()
	{
		if (this._gameObject == null)
		{
			return;
		}
		this._rayRotation.Stop();
		this._gameObject.SetActive(false);
		this._state = WindowState.HIDDEN;
		InputManager.GetInstance().PopLayer(eInputLayers.TUTORIAL);
	}

	public void ClickedSkip()
	{
		if (UIManager.GetInstance().DebugMode)
		{
			this.Hide();
			UIManager.GetInstance().HideBlackFade();
		}
		else
		{
			TutorialManager.GetInstance().SkipTutorials();
		}
	}

	public override bool MouseDown(float x, float y)
	{
		if (Singleton.GetInstance().CheckGlobalPause())
		{
			return false;
		}
		if (this._state == WindowState.NORMAL)
		{
			bool skipPressed = this._buttonSkip.MouseDown(x, y);
			// Any press that is not on the skip button continues the tutorial. The layer is popped
			// before the callback, and the method always returns false.
			if (!skipPressed && this._onContinueEvent != null)
			{
				InputManager.GetInstance().PopLayer(eInputLayers.TUTORIAL);
				this._onContinueEvent();
			}
		}
		return false;
	}

	public override void Destroy()
	{
		UnityEngine.Object.Destroy(this._gameObject);
	}
}
