/*
 * Collects a new profile name through the device's on-screen keyboard and creates the profile once
 * a valid name is submitted. Show resets the name, opens the keyboard and hides the on-screen
 * create and cancel buttons. After the tween calls Shown and sets the state to NORMAL, Update
 * polls the keyboard every frame. Closing it without finishing cancels, finishing it tries to
 * create, and typing copies its text into _name, capped at MAX_PROFILE_CHARACTERS.
 * _keyboardUpdateLock stops Update from acting again after create or cancel until the keyboard is
 * reopened by a rejected create, a blocked cancel or a tap on the background.
 */
using UnityEngine;

public class CreateProfileWindow : Window
{
    private string _name;
    /// <summary>
    /// When false, cancelling reopens the keyboard instead of leaving; Show resets it to true and
    /// Show(bool) overrides it afterwards.
    /// </summary>
    private bool _cancelEnabled;
    private GMSprite _bgSprite;

    private TouchScreenKeyboard _keyboard;
    /// <summary>
    /// Set when Update hands off to create or cancel, and cleared each time the keyboard is
    /// reopened, so a closed or done keyboard is acted on once.
    /// </summary>
    private bool _keyboardUpdateLock;

    public CreateProfileWindow()
    {
        SetupWindow("CreateProfileWindow");
        GMTween tween = _gameObject.GetComponent<GMTween>();
        tween.SetupFromAbove(1.76f);
        tween._windowShowEvent = new GMTween.WindowShowEvent(Shown);
        tween._windowHideEvent = new GMTween.WindowHideEvent(Hidden);
        _name = GlobalVariables.BLANK_PROFILE;
        _texts["text_name"].SetText(_name);
        _state = WindowState.HIDDEN;
        _uiType = UI_Type.CREATE_PROFILE;
        _bgSprite = _sprites["bg"];
        // The background hitbox lets MouseUp reopen the keyboard when the player taps the window.
        _bgSprite.SetHitBox();
        AssignButtonFunctions();
        _cancelEnabled = true;
        _gameObject.SetActive(false);
    }

    public override void AssignButtonFunctions()
    {
    }

    public override void Show()
    {
        _gameObject.GetComponent<GMTween>().Show();
        _state = WindowState.ENTERING;
        _name = GlobalVariables.BLANK_PROFILE;
        _texts["text_name"].SetText(_name);

        //----------------------
        // Start iPhone specific
        //----------------------
        TouchScreenKeyboard.hideInput = true;
        _keyboard = TouchScreenKeyboard.Open("", TouchScreenKeyboardType.Default, false, false, false, false, _name);
        _keyboardUpdateLock = false;
        //--------------------
        // End iPhone specific
        //--------------------

        _buttons["button_create"].SetVisible(false);
        _buttons["button_cancel"].SetVisible(false);
        _cancelEnabled = true;
    }

    /// <summary>
    /// Show sets _cancelEnabled to true, so the caller's value must be assigned after it or it
    /// would be overwritten.
    /// </summary>
    public void Show(bool cancelEnabled)
    {
        Show();
        _cancelEnabled = cancelEnabled;
    }

    public void ClickedCreate()
    {
        if (!CheckCreateAllowed())
        {
            //--------------------------------------------------------
            // Start iPhone specific - This updates the keyboard when
            // the player cannot create a profile with the current
            // settings to prevent the keyboard from closing.
            //--------------------------------------------------------
            _keyboard = TouchScreenKeyboard.Open("", TouchScreenKeyboardType.Default, false, false, false, false, _name);
            _keyboardUpdateLock = false;
            //------------------------------------------------------
            // End iPhone specific
            //------------------------------------------------------
            return;
        }

        PlayerDataManager.GetInstance().AddPlayer(_name, true);

        // A count of exactly two after adding means the only other profile is the placeholder
        // named by PLAYER_NAME, so it is removed and the new one becomes active.
        if (PlayerDataManager.GetInstance().GetAllPlayers().Count == 2)
        {
            PlayerDataManager.GetInstance().RemoveProfile(Language.Get("PLAYER_NAME"));
            PlayerDataManager.GetInstance().SetActiveProfile(_name);
        }

        PlayerDataManager.GetInstance()._tempProfileAdded = false;
        LevelManager.GetInstance().SyncPlayerData();

        InputManager.GetInstance().PopLayer(eInputLayers.CREATE_PROFILE_LAYER);
        Hide();
        SelectProfileWindow profileSelect = UIManager.GetInstance().GetWindow(UI_Type.SELECT_PROFILE) as SelectProfileWindow;
        // The profile-select window's closed event runs once the new profile exists and this
        // window is hiding.
        profileSelect.RunClosedEvent();
        UIManager.GetInstance().HideBlackFade();
    }

    /// <summary>
    /// Rejects the placeholder name, an empty name, BLANK_PROFILE, DEFAULT_PROFILE (through
    /// HasExistingAccount) and any name an existing profile already uses.
    /// </summary>
    private bool CheckCreateAllowed()
    {
        if (_name == Language.Get("PLAYER_NAME"))
        {
            return false;
        }

        if (_name.Length < 1)
        {
            return false;
        }

        if (_name == GlobalVariables.BLANK_PROFILE)
        {
            return false;
        }

        if (HasExistingAccount())
        {
            return false;
        }

        if (PlayerDataManager.GetInstance().HasProfile(_name))
        {
            return false;
        }

        return true;
    }

    public void ClickedCancel()
    {
        if (!_cancelEnabled)
        {
            //--------------------------------------------------------
            // Start iPhone specific - This updates the keyboard when
            // the player cannot cancel profile creation to prevent
            // the keyboard from closing.
            //--------------------------------------------------------
            _keyboard = TouchScreenKeyboard.Open("", TouchScreenKeyboardType.Default, false, false, false, false, _name);
            _keyboardUpdateLock = false;
            //------------------------------------------------------
            // End iPhone specific
            //------------------------------------------------------
            return;
        }

        InputManager.GetInstance().PopLayer(eInputLayers.CREATE_PROFILE_LAYER);
        //------------------------------------------------------
        // Start iPhone specific - This activates the open
        // profile menu.
        //------------------------------------------------------
        UIManager.GetInstance().HideThenShow(UI_Type.CREATE_PROFILE, UI_Type.SELECT_PROFILE);
        //------------------------------------------------------
        // End iPhone specific
        //------------------------------------------------------
    }

    public override bool MouseUp(float x, float y)
    {
        if (_bgSprite.HitTest(x, y))
        {
            //--------------------------------------------------------
            // Start iPhone specific - This prevents the keyboard
            // from popping up immediately after being closed.
            //--------------------------------------------------------
            if (_keyboard == null ||
                !_keyboard.active)
            {
                _keyboard = TouchScreenKeyboard.Open("", TouchScreenKeyboardType.Default, false, false, false, false, _name);
                _keyboardUpdateLock = false;
            }
            //--------------------------------------------------------
            // End iPhone specific
            //--------------------------------------------------------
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

    public void Shown()
    {
        _state = WindowState.NORMAL;
        // Exclusive layer, so only this window receives input until create or cancel pops it.
        InputManager.GetInstance().PushLayer(eInputLayers.CREATE_PROFILE_LAYER, this, LayerControl.PROCESS_THIS_LAYER_ONLY);
        foreach (string s in _buttons.Keys)
        {
            _buttons[s].SetState(ButtonState.NORMAL);
        }

        _bgSprite.UpdateHitBox();
        RefreshButtonHitboxes();
        _sprites["panel"].UpdateHitBox();
    }

    public void Hidden()
    {
    }

    public void Update()
    {
        // Update does nothing until Shown sets NORMAL; by then Show has opened _keyboard, which
        // the branches below use without a null check.
        if (_state != WindowState.NORMAL)
        {
            return;
        }

        // Added with iPhone specific code
        if (_keyboardUpdateLock)
        {
            return;
        }

        // Closed without finishing counts as cancel and finished counts as create; each sets the
        // lock first so the next frame returns early.
        if (!_keyboard.active && !_keyboard.done)
        {
            _keyboardUpdateLock = true;
            ClickedCancel();
        }
        else if (_keyboard.done)
        {
            _keyboardUpdateLock = true;
            ClickedCreate();
        }
        else if (_keyboard.active)
        {
            if (_name == _keyboard.text)
            {
                return;
            }

            // Edits that would exceed MAX_PROFILE_CHARACTERS are undone by writing the current
            // _name back into the keyboard, so the last accepted text stays.
            if (_keyboard.text.Length > GlobalVariables.MAX_PROFILE_CHARACTERS)
            {
                _keyboard.text = _name;
                return;
            }

            _name = _keyboard.text;
        }

        // The label is refreshed only when it differs from _name, and each change plays the typing
        // sound.
        if (_texts["text_name"].text != _name)
        {
            _texts["text_name"].SetText(_name);
            AppManager.GetInstance().PlaySFX("type_char", false);
        }
    }

    /// <summary>
    /// Appends one character only while NORMAL and below the length cap; while the keyboard is
    /// active, Update may later replace _name with the keyboard text.
    /// </summary>
    public void AddKey(char character)
    {
        if (_state != WindowState.NORMAL)
        {
            return;
        }

        if (_name.Length < GlobalVariables.MAX_PROFILE_CHARACTERS)
        {
            _name += character.ToString();
        }
    }

    private bool HasExistingAccount()
    {
        // Treats the localized placeholder name and DEFAULT_PROFILE as already taken.
        if (_name == Language.Get("PLAYER_NAME") || _name == GlobalVariables.DEFAULT_PROFILE)
        {
            return true;
        }

        return false;
    }

    public override void Destroy()
    {
        Object.Destroy(_gameObject);
    }
}
