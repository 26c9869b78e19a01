/*
 * Builds the pause menu from a prefab, wires its five buttons, and runs it through a slide-in
 * tween whose show and hide callbacks are Shown and Hidden. Shown pushes the pause input layer and
 * moves the window to NORMAL. Each button handler asks UIManager to swap this window for another
 * and marks it LEAVING. The _resumeOnHide flag that the handler sets is read later by Hidden, so
 * only the resume path restarts the game once the slide-out ends.
 */
using UnityEngine;

public class PauseWindow : Window
{
    /// <summary>
    /// Set by every button handler and read in Hidden; it is true only after ClickedResume, so
    /// leaving for the options, menu or confirmation windows keeps the game paused.
    /// </summary>
    private bool _resumeOnHide;
    /// <summary>
    /// Chooses which replay routine ClickedRetry hands to the confirmation window.
    /// </summary>
    private bool _isMatchThree;

    public PauseWindow(bool isMatchThree = false)
    {
        _isMatchThree = isMatchThree;
        _gameObject = (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/UI/PauseWindow"));
        _gameObject.name = "PauseWindow";

        // SetupButtons fills _buttons, which AssignButtonFunctions then indexes by name, so the
        // prefab must contain all five named buttons or those lookups throw.
        Button[] buttons = _gameObject.GetComponentsInChildren<Button>();
        GMSprite[] sprites = _gameObject.GetComponentsInChildren<GMSprite>();
        GMText[] texts = _gameObject.GetComponentsInChildren<GMText>();

        SetupButtons(buttons);
        SetupSprites(sprites);
        SetupText(texts);

        GMTween tween = _gameObject.GetComponent<GMTween>();
        tween.SetupFromAbove(1.76f);
        // Shown and Hidden run when the tween finishes, so input is taken only after the slide-in
        // completes and the game resumes only after the slide-out.
        tween._windowShowEvent = new GMTween.WindowShowEvent(Shown);
        tween._windowHideEvent = new GMTween.WindowHideEvent(Hidden);

        _state = WindowState.HIDDEN;
        _uiType = UI_Type.PAUSE_MENU;

        AssignButtonFunctions();
        _gameObject.SetActive(false);
    }

    /// <summary>
    /// In debug mode any release closes the menu and pops its layer without testing buttons, and
    /// returns false; otherwise buttons are tested only while NORMAL, so releases during the
    /// slide-in or slide-out are ignored.
    /// </summary>
    public override bool MouseUp(float x, float y)
    {
        //Debug Mode
        if (UIManager.GetInstance().DebugMode)
        {
            Hide();
            InputManager.GetInstance().PopLayer(eInputLayers.PAUSE_MENU_LAYER);
            return false;
        }

        bool hit = false;
        //if state is normal
        if (_state == WindowState.NORMAL)
        {
            foreach (string key in _buttons.Keys)
            {
                // Short-circuit: once one button reports a hit, the remaining buttons' MouseUp is
                // not called, so at most one button reacts per release.
                hit = hit || _buttons[key].MouseUp(x, y);
            }
        }
        return hit;
    }

    /// <summary>
    /// Escape acts as the resume button and is reported as handled.
    /// </summary>
    public override bool ClickedButton(KeyCode keycode)
    {
        if (keycode == KeyCode.Escape)
        {
            ClickedResume();
            return true;
        }

        return false;
    }

    public override void AssignButtonFunctions()
    {
        _buttons["button_menu"]._buttonPressedEvent = new Button.ButtonPressEvent(ClickedMenu);
        _buttons["button_resume"]._buttonPressedEvent = new Button.ButtonPressEvent(ClickedResume);
        _buttons["button_options"]._buttonPressedEvent = new Button.ButtonPressEvent(ClickedOptions);
        _buttons["button_map"]._buttonPressedEvent = new Button.ButtonPressEvent(ClickedMap);
        _buttons["button_retry"]._buttonPressedEvent = new Button.ButtonPressEvent(ClickedRetry);
    }

    public virtual void ClickedMenu()
    {
        ConfirmationWindow window = (ConfirmationWindow)UIManager.GetInstance().GetWindow(UI_Type.CONFIRMATION);
        // Main-menu navigation is deferred until the player confirms; this window only hides and
        // shows the confirmation.
        window._confirmedEvent = new ConfirmationWindow.ConfirmedEvent(UIManager.GetInstance().GoToMainMenu);
        window._confirmType = ConfirmType.PAUSE_MAINMENU;
        window.SetTexts("CONFIRM_EXIT", "GAMELEAVE_PROMPT");

        UIManager.GetInstance().HideThenShow(UI_Type.PAUSE_MENU, UI_Type.CONFIRMATION);
        _resumeOnHide = false;
        _state = WindowState.LEAVING;
    }

    public virtual void ClickedResume()
    {
        // The pause layer is popped only when UIManager accepts the swap; the window is flagged
        // LEAVING either way.
        bool success = UIManager.GetInstance().HideThenShow(UI_Type.PAUSE_MENU, UI_Type.HUD);

        if (success)
        {
            InputManager.GetInstance().PopLayer(eInputLayers.PAUSE_MENU_LAYER);
        }

        _resumeOnHide = true;
        _state = WindowState.LEAVING;
    }

    public virtual void ClickedOptions()
    {
        bool success = UIManager.GetInstance().HideThenShow(UI_Type.PAUSE_MENU, UI_Type.OPTIONS_MENU);

        if (success)
        {
            InputManager.GetInstance().PopLayer(eInputLayers.PAUSE_MENU_LAYER);
        }

        _resumeOnHide = false;
        _state = WindowState.LEAVING;
    }

    public virtual void ClickedMap()
    {
        ConfirmationWindow window = (ConfirmationWindow)UIManager.GetInstance().GetWindow(UI_Type.CONFIRMATION);
        window._confirmedEvent = new ConfirmationWindow.ConfirmedEvent(UIManager.GetInstance().GoToMap);
        window._confirmType = ConfirmType.PAUSE_MAP;
        window.SetTexts("CONFIRM_EXIT", "GAMELEAVE_PROMPT");

        UIManager.GetInstance().HideThenShow(UI_Type.PAUSE_MENU, UI_Type.CONFIRMATION);
        _resumeOnHide = false;
        _state = WindowState.LEAVING;
    }

    public virtual void ClickedRetry()
    {
        ConfirmationWindow window = (ConfirmationWindow)UIManager.GetInstance().GetWindow(UI_Type.CONFIRMATION);
        // Match-three boards replay through MatchThreeManager; other levels restart through
        // UIManager.
        if (_isMatchThree)
        {
            window._confirmedEvent = new ConfirmationWindow.ConfirmedEvent(MatchThreeManager.GetInstance().Replay);    
        }
        else
        {
            window._confirmedEvent = new ConfirmationWindow.ConfirmedEvent(UIManager.GetInstance().RestartLevel);
        }

        window._confirmType = ConfirmType.RETRY_LEVEL;
        window.SetTexts("CONFIRM_RETRY", "RETRY_PROMPT");

        UIManager.GetInstance().HideThenShow(UI_Type.PAUSE_MENU, UI_Type.CONFIRMATION);
        _resumeOnHide = false;
        _state = WindowState.LEAVING;
    }

    public void Shown()
    {
        InputManager.GetInstance().PushLayer(eInputLayers.PAUSE_MENU_LAYER, this, LayerControl.PROCESS_THIS_LAYER_ONLY);
        // Hitboxes are refreshed after the tween, so they match the window's settled position.
        RefreshButtonHitboxes();
        _state = WindowState.NORMAL;
    }

    public void Hidden()
    {
        // Resuming is skipped in debug mode, where MouseUp already hides the menu. The black fade
        // is removed only when CheckPause reports false after GlobalResume.
        if (_resumeOnHide && !UIManager.GetInstance().DebugMode)
        {
            Singleton.GetInstance().GlobalResume();

            if (!Singleton.GetInstance().CheckPause())
            {
                UIManager.GetInstance().HideBlackFade();
            }
        }

        _state = WindowState.HIDDEN;
    }

    public override void Destroy()
    {
        GameObject.Destroy(_gameObject);
    }
}
