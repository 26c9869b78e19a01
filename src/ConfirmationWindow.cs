/*
 * Shows a modal OK/Cancel prompt whose text and follow-up behaviour are set by the caller. Callers
 * fill _confirmedEvent, _cancelledEvent, _confirmType and the texts, then call Show, which pushes
 * an input layer that takes all input. OK hides the window and marks it confirmed, so Hidden, the
 * tween's hide event, fires the confirmed callback once the hide ends. Cancel fires its callback
 * right away. It either routes back to the pause or profile menu or just hides, depending on
 * _confirmType. Both callbacks are cleared after use, so each must be set again before the next
 * prompt.
 */
using UnityEngine;

public class ConfirmationWindow : Window
{
    public ConfirmedEvent _confirmedEvent;
    public CancelledEvent _cancelledEvent;
    /// <summary>
    /// True only after OK; Hidden reads it to decide whether to run _confirmedEvent, and Cancel
    /// resets it.
    /// </summary>
    private bool _hideAfterConfirmed;
    public ConfirmType _confirmType;

    public ConfirmationWindow()
    {
        SetupWindow("ConfirmationWindow");
        GMTween tween = _gameObject.GetComponent<GMTween>();
        tween.SetupFromAbove(1.76f);
        tween._windowShowEvent = new GMTween.WindowShowEvent(Shown);
        tween._windowHideEvent = new GMTween.WindowHideEvent(Hidden);
        _state = WindowState.HIDDEN;
        _uiType = UI_Type.CONFIRMATION;
        AssignButtonFunctions();
        _gameObject.SetActive(false);
        _confirmType = ConfirmType.NONE;
    }

    void Start()
    {

    }

    void Update()
    {
    }

    public override bool MouseUp(float x, float y)
    {
        // In debug mode any click closes the prompt without running any button.
        if (UIManager.GetInstance().DebugMode)
        {
            Hide();
            InputManager.GetInstance().PopLayer(eInputLayers.CONFIRMATION_LAYER);
            return false;
        }

        bool cancelInput = false;

        foreach (var key in _buttons.Keys)
        {
            cancelInput = cancelInput || _buttons[key].MouseUp(x, y);
        }

        return cancelInput;
    }

    public override bool ClickedButton(KeyCode keycode)
    {
        if (keycode == KeyCode.Escape)
        {
            ClickedCancel();
            return true;
        }

        return false;
    }

    public override void AssignButtonFunctions()
    {
        _buttons["button_ok"]._buttonPressedEvent = new Button.ButtonPressEvent(ClickedOK);
        _buttons["button_cancel"]._buttonPressedEvent = new Button.ButtonPressEvent(ClickedCancel);
    }

    public void ClickedOK()
    {
        Hide();
        InputManager.GetInstance().PopLayer(eInputLayers.CONFIRMATION_LAYER);
        _buttons["button_ok"].SetState(ButtonState.NORMAL);
        _buttons["button_cancel"].SetState(ButtonState.NORMAL);

        _hideAfterConfirmed = true;
    }

    public void ClickedCancel()
    {
        _hideAfterConfirmed = false;

        // Pause, quit and retry prompts go back to the pause menu; a delete-profile prompt goes
        // back to profile selection; every other type just hides.
        if (_confirmType == ConfirmType.PAUSE_MAP ||
            _confirmType == ConfirmType.QUIT_LEVEL ||
            _confirmType == ConfirmType.RETRY_LEVEL)
        {
            UIManager.GetInstance().HideThenShow(UI_Type.CONFIRMATION, UI_Type.PAUSE_MENU);
        }
        else if (_confirmType == ConfirmType.DELETE_PROFILE)
        {
            UIManager.GetInstance().HideThenShow(UI_Type.CONFIRMATION, UI_Type.SELECT_PROFILE);
        }
        else
        {
            Hide();
        }
        InputManager.GetInstance().PopLayer(eInputLayers.CONFIRMATION_LAYER);
        _buttons["button_ok"].SetState(ButtonState.NORMAL);
        _buttons["button_cancel"].SetState(ButtonState.NORMAL);

        if (_cancelledEvent != null)
        {
            _cancelledEvent();
        }

        // Cleared after running so a later prompt cannot fire a stale cancel callback.
        _cancelledEvent = null;
    }

    public override void Show()
    {
        _gameObject.GetComponent<GMTween>().Show();
        _state = WindowState.ENTERING;
        // Exclusive layer blocks input to everything underneath until OK, Cancel or debug click
        // pops it.
        InputManager.GetInstance().PushLayer(eInputLayers.CONFIRMATION_LAYER, this, LayerControl.PROCESS_THIS_LAYER_ONLY);

    }

    public void Hide()
    {
        base.Hide();

        // Only prompts of type NONE or MAINMENU_EXIT clear the black fade; other types leave it up
        // for the screen they return to.
        if (_confirmType == ConfirmType.NONE || _confirmType == ConfirmType.MAINMENU_EXIT)
        {
            UIManager.GetInstance().HideBlackFade();
        }
    }

    public void Shown()
    {
        foreach (string s in _buttons.Keys)
        {
            _buttons[s].SetState(ButtonState.NORMAL);
        }

        RefreshButtonHitboxes();
    }

    public void Hidden()
    {
        if (_hideAfterConfirmed)
        {
            if (_confirmedEvent != null)
            {
                _confirmedEvent();
            }
            // Cleared after the call so the callback runs at most once per confirmation.
            _confirmedEvent = null;
        }
    }

    public void SetTexts(string titleTag, string bodyTag)
    {
        _texts["text_title"].SetText(Language.Get(titleTag));
        // Body text is wrapped to a width of 450.
        _texts["text_body"].WrapText(Language.Get(bodyTag), 450);
    }

    public override void Destroy()
    {
        Object.Destroy(_gameObject);
    }

    public delegate void ConfirmedEvent();
    public delegate void CancelledEvent();
}
