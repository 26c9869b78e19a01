/*
 * A single-button message box. SetTexts fills in the localized title and the wrapped body. Show
 * slides the box in and pushes the prompt input layer. OK hides the box, pops that layer, clears
 * the black fade and then runs _confirmedEvent if it is set.
 */
using UnityEngine;

public class PromptWindow : Window
{
    public delegate void ConfirmedEvent();
    /// <summary>
    /// Invoked last in ClickedOK, after the hide, the layer pop and the fade removal.
    /// </summary>
    public ConfirmedEvent _confirmedEvent;

    public PromptWindow()
    {
        SetupWindow("PromptWindow");

        GMTween tween = _gameObject.GetComponent<GMTween>();
        tween.SetupFromAbove(1.76f);
        tween._windowShowEvent = new GMTween.WindowShowEvent(Shown);

        _state = WindowState.HIDDEN;
        _uiType = UI_Type.PROMPT;

        AssignButtonFunctions();
        _gameObject.SetActive(false);
    }

    public override bool MouseUp(float x, float y)
    {
        bool hit = false;
        foreach (string key in _buttons.Keys)
        {
            // Short-circuit stops at the first button that reports a hit.
            hit = hit || _buttons[key].MouseUp(x, y);
        }

        return hit;
    }

    public override void AssignButtonFunctions()
    {
        _buttons["button_ok"]._buttonPressedEvent = new Button.ButtonPressEvent(ClickedOK);
    }

    public void ClickedOK()
    {
        Hide();
        InputManager.GetInstance().PopLayer(eInputLayers.PROMPT_LAYER);
        // Resetting the button means the next showing starts from NORMAL; Shown resets all buttons
        // again after the slide-in.
        _buttons["button_ok"].SetState(ButtonState.NORMAL);
        UIManager.GetInstance().HideBlackFade();

        if (!ReferenceEquals(_confirmedEvent, null))
        {
            _confirmedEvent();
        }
    }

    public override void Show()
    {
        _gameObject.GetComponent<GMTween>().Show();
        _state = WindowState.ENTERING;

        // The layer is pushed as soon as the slide-in starts, not when it ends.
        InputManager.GetInstance().PushLayer(eInputLayers.PROMPT_LAYER, this, LayerControl.PROCESS_THIS_LAYER_ONLY);
    }

    public void Shown()
    {
        foreach (string key in _buttons.Keys)
        {
            _buttons[key].SetState(ButtonState.NORMAL);
        }

        // Hitboxes are refreshed once the tween has placed the window.
        RefreshButtonHitboxes();
    }

    public void SetTexts(string titleTag, string bodyTag)
    {
        string body = Language.Get(bodyTag);
        _texts["text_title"].SetText(Language.Get(titleTag));
        _texts["text_body"].WrapTextFromBounds(body);
    }

    public override void Destroy()
    {
        GameObject.Destroy(_gameObject);
    }
}
