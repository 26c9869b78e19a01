/*
 * Settings dialog with music and sound sliders, on/off toggles, and support and credits buttons.
 * Volume changes are held as temporary values: OK commits them, while Cancel and Escape clear
 * them. When built outside the main menu, OK and Cancel swap back to the pause menu; otherwise
 * they close the dialog and hide the black fade. Choosing credits only hides the dialog, and
 * Hidden performs the move to credits. The sliders are created in AssignButtonFunctions, so the
 * mouse handlers and SyncButtonSettings depend on the constructor having called it.
 */
using UnityEngine;

public class OptionsWindow : Window
{
    /// <summary>
    /// Fixed once at construction from the scene that is current then.
    /// </summary>
    public bool _ingame = false;

    public Slider _BGMslider;
    public Slider _SFXslider;

    bool _gotoCredits = false;
    
    public OptionsWindow() : base ()
    {
        // Builds itself from the prefab and collects its buttons, sprites and texts directly,
        // rather than calling SetupWindow.
        _gameObject = (GameObject)Object.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/UI/OptionsWindow"));
        _gameObject.name = "OptionsWindow";
        
        _ingame = (LevelManager.GetInstance()._currentScene != SceneType.MAINMENU);
        
        Button[] buttons = _gameObject.GetComponentsInChildren<Button>();
        GMSprite[] sprites = _gameObject.GetComponentsInChildren<GMSprite>();
        GMText[] texts = _gameObject.GetComponentsInChildren<GMText>();
        
        SetupButtons(buttons);
        SetupSprites(sprites);
        SetupText(texts);
        
        GMTween t = _gameObject.GetComponent<GMTween>();
        t.SetupFromAbove( 1.86f );
        t._windowShowEvent = Shown;
        t._windowHideEvent = Hidden;
        
        _state = WindowState.HIDDEN;
        _uiType = UI_Type.OPTIONS_MENU;
        
        AssignButtonFunctions();
        _gameObject.SetActive(false);


        // The version text is set once, at construction.
        _texts["text_version"].SetText(LORVOZAFunctions.GetVersionNumber());

    }

    /// <summary>
    /// In debug mode any press closes the dialog and pops its layer, and false is returned.
    /// </summary>
    public override bool MouseDown(float x, float y)
    {
        if (UIManager.GetInstance().DebugMode)
        {
            Hide();
            InputManager.GetInstance().PopLayer( eInputLayers.OPTIONS_LAYER );
            return false;
        }

        bool hit = false;

        if (_buttons == null)
        {
            return false;
        }

        // Both sliders receive every press, but only buttons affect the return value.
        foreach(string k in _buttons.Keys)
        {
            hit = hit || _buttons[k].MouseDown(x, y);
        }

        _BGMslider.MouseDown(x, y);
        _SFXslider.MouseDown(x, y);
        
        return hit;
    }
    
    public override bool MouseUp(float x, float y)
    {
        bool hit = false;
        
        foreach(string k in _buttons.Keys)
        {
            hit = hit || _buttons[k].MouseUp(x, y);
        }
        
        _BGMslider.MouseUp(x, y);
        _SFXslider.MouseUp(x, y);
        
        return hit;
    }
    
    public override void MouseMove(float x, float y)
    {
        if (_buttons == null)
        {
            return;
        }

        foreach(string k in _buttons.Keys)
        {
            _buttons[k].MouseMove(x, y);
        }
        
        _BGMslider.MouseMove(x, y);
        _SFXslider.MouseMove(x, y);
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
        _buttons["button_ok"]._buttonPressedEvent = ClickedOK;
        _buttons["button_cancel"]._buttonPressedEvent = ClickedCancel;
        _buttons["button_bgm"]._buttonPressedEvent = ClickedBGM;
        _buttons["button_sfx"]._buttonPressedEvent = ClickedSFX;
        _buttons["button_support"]._buttonPressedEvent = ClickedSupport;
        _buttons["button_credits"]._buttonPressedEvent = ClickedCredits;
        
        // Creates the sliders, loads the saved options and clears any leftover temporary volume,
        // then syncs the sliders so they start from the saved values.
        _BGMslider = new Slider(VolumeType.BGM);
        _SFXslider = new Slider(VolumeType.SFX);
        
        _BGMslider.SetSprites( _sprites["sprite_bgm_bar"], _sprites["sprite_bgm_ear"], 0.05f);
        _SFXslider.SetSprites( _sprites["sprite_sfx_bar"], _sprites["sprite_sfx_ear"], 0.05f);
        
        AppManager.GetInstance().LoadOptionsData();
        AppManager.GetInstance().ClearTempVolume();
        SyncButtonSettings();

        _buttons["button_support"].SetDefaultText(false, true);
        _buttons["button_credits"].SetDefaultText(false, true);
	}

    public void ClickedOK()
    {
        // In-game, the options layer is popped only if the swap to the pause menu succeeded.
        if (_ingame)
        {
            bool hidden = UIManager.GetInstance().HideThenShow(UI_Type.OPTIONS_MENU, UI_Type.PAUSE_MENU);

            if (hidden)
            {
                InputManager.GetInstance().PopLayer( eInputLayers.OPTIONS_LAYER );
            }
        }
        else
        {
            Hide();
            InputManager.GetInstance().PopLayer( eInputLayers.OPTIONS_LAYER );
            UIManager.GetInstance().HideBlackFade();
        }

        // Committed after either branch, even when the in-game swap failed.
        AppManager.GetInstance().CommitTempVolume();
    }
    
    public void ClickedCancel()
    {
        if (_ingame)
        {
            bool hidden = UIManager.GetInstance().HideThenShow(UI_Type.OPTIONS_MENU, UI_Type.PAUSE_MENU);

            if (hidden)
            {
                InputManager.GetInstance().PopLayer( eInputLayers.OPTIONS_LAYER );
            }
        }
        else
        {
            Hide();
            InputManager.GetInstance().PopLayer( eInputLayers.OPTIONS_LAYER );
            UIManager.GetInstance().HideBlackFade();
        }
        
        // Discards unsaved slider changes, whichever branch ran.
        AppManager.GetInstance().ClearTempVolume();
    }
    
    public void ClickedBGM()
    {
        // Flips the current flag, so repeated clicks alternate on and off.
        AppManager.GetInstance().ToggleBGM( !AppManager.GetInstance().UseBGM );
    }
    
    public void ClickedSFX()
    {
        AppManager.GetInstance().ToggleSFX( !AppManager.GetInstance().UseSFX );
    }

    public void ClickedSupport()
    {
        Application.OpenURL("https://support.example/android");
    }

    public void ClickedPrivacy()
    {
        LORVOZAFunctions.ShowPrivacyPolicy();
    }

    public void ClickedTermsOfUse()
    {
        LORVOZAFunctions.ShowTermsAndConditions();
    }

    public void ClickedCredits()
    {
        // Only flags the request; Hidden goes to credits once the hide tween ends.
        _gotoCredits = true;
        Hide();
    }
    
    void Update()
    {
    }
    
    public override void Show()
    {
        _gameObject.GetComponent<GMTween>().Show();
        _state = WindowState.ENTERING;
        // Sliders are resynced on every show, so discarded changes don't reappear.
        SyncButtonSettings();

        // Compares the scene's underlying enum value; the credits button is hidden in any scene
        // other than 0.
        if ((int)LevelManager.GetInstance()._currentScene != 0)
        {
            _buttons["button_credits"].SetVisible(false);
        }

        LORVOZAFunctions.LogOptionsShown();
    }
    
    public void SyncButtonSettings()
    {
        _BGMslider.SetValue( AppManager.GetInstance().BGMVolume );
        _SFXslider.SetValue( AppManager.GetInstance().SFXVolume );
    }

    public void Shown()
    {
        InputManager.GetInstance().PushLayer(eInputLayers.OPTIONS_LAYER, this, LayerControl.PROCESS_THIS_LAYER_ONLY);
        UpdatedHitboxes();

        // Clears any credits request left from an earlier opening.
        _gotoCredits = false;
    }

    public void Hidden()
    {
        _state = WindowState.HIDDEN;
        InputManager.GetInstance().PopLayer(eInputLayers.OPTIONS_LAYER);

        // Goes to credits only if it was requested and the scene is still 0 when the hide ends.
        if (_gotoCredits && (int)LevelManager.GetInstance()._currentScene == 0)
        {
            LevelManager.GetInstance().GotoCredits();
        }

        _gotoCredits = false;
    }

    void UpdatedHitboxes()
    {
        RefreshButtonHitboxes();
        // Knob hitboxes are refreshed together with the buttons after the show tween completes.
        _BGMslider._knob.UpdateHitBox();
        _SFXslider._knob.UpdateHitBox();
    }
    
    public override void Destroy()
    {
        Object.Destroy ( _gameObject );
    }
}
