/*
 * Popup that introduces a newly unlocked zombie type or a VIP. Setup and SetupVIP fill in the text
 * and art, show the window and pause the game, and Hidden resumes it. Closing with OK pops the
 * NEW_ZOMBIES_LAYER pushed in Shown and, outside debug mode, marks the zombie as seen in the
 * active profile.
 */
using UnityEngine;

public class NewZombieWindow : Window
{
    /// <summary>
    /// ID used for the text keys, the sprite name and the seen flag.
    /// </summary>
    int _numZombieID = 1;

    public NewZombieWindow() : base ()
    {
        SetupWindow("NewZombieWindow");

        GMTween t = _gameObject.GetComponent<GMTween>();
        t.SetupFromAbove( 1.8f );
        t._windowShowEvent = Shown;
        t._windowHideEvent = Hidden;

        _state = WindowState.HIDDEN;
        _uiType = UI_Type.NEW_ZOMBIE;

        AssignButtonFunctions();
        _gameObject.SetActive(false);
    }

    public void Setup(int zombieID)
    {
        _numZombieID = zombieID;
        // Keys are built from the ID, e.g. 3 gives "DESCTITLE_ZOMBIE3" and "DESC_ZOMBIE3".
        string title = "DESCTITLE_ZOMBIE" + _numZombieID;
        string desc = "DESC_ZOMBIE" + _numZombieID;
        _texts["text_title"].SetText( Language.Get(title) );
        _texts["text_description"].WrapText( Language.Get(desc), 400f);
        
        Show();

        // ID 1 keeps the prefab's group of four zombie sprites. Any other ID hides sprites 2 to 4
        // and reuses zombie_1 alone, switched to the sprite "z" plus the ID, moved to the rays
        // position with z lowered by 0.2 and scaled to 0.8.
        if (_numZombieID != 1)
        {
            _sprites["zombie_2"].SetVisible(false);
            _sprites["zombie_3"].SetVisible(false);
            _sprites["zombie_4"].SetVisible(false);

            int otherZombieID = _sprites["zombie_1"].GetSpriteIdByName( "z" + _numZombieID );
            _sprites["zombie_1"].SwitchCollectionAndSprite( _sprites["zombie_1"].Collection, otherZombieID );

            Vector3 pos = _sprites["rays"].GetGameObject().transform.localPosition;
            pos.z -= 0.2f;
            _sprites["zombie_1"].GetGameObject().transform.localPosition = pos;

            _sprites["zombie_1"].GetGameObject().transform.localScale = new Vector3(0.8f, 0.8f, 1f);

        }

        // Paused after Show; Hidden resumes the game.
        Singleton.GetInstance().GlobalPause();

        if (!UIManager.GetInstance().DebugMode)
        {
            // Passes the ID to the achievement trigger, which is skipped in debug mode.
            AchievementManager.GetInstance().CustomTrigger(AchievementTriggerType.ALL_ZOMBIES_UNLOCKED, zombieID);
        }
    }

    /// <summary>
    /// vipName is used as a language key for the description, and vipImage is a sprite name in
    /// zombie_1's collection. Unlike Setup, the sprite keeps its current scale.
    /// </summary>
    public void SetupVIP(string vipName, string vipImage)
    {
        _texts["text_title"].SetText(Language.Get("VIP_INTRO_TITLE"));
        _texts["text_description"].WrapText(Language.Get(vipName), 400f);
        
        Show();

        _texts["text_description"].SetVisible(true); 
        _sprites["zombie_2"].SetVisible(false);
        _sprites["zombie_3"].SetVisible(false);
        _sprites["zombie_4"].SetVisible(false);
        int vipID = _sprites["zombie_1"].GetSpriteIdByName(vipImage);
        _sprites["zombie_1"].SwitchCollectionAndSprite( _sprites["zombie_1"].Collection, vipID );
        Vector3 pos = _sprites["rays"].GetGameObject().transform.localPosition;
        pos.z -= 0.2f;
        _sprites["zombie_1"].GetGameObject().transform.localPosition = pos;

        Singleton.GetInstance().GlobalPause();
    }
    
    public override void AssignButtonFunctions()
    {
        _buttons["button_ok"]._buttonPressedEvent = ClickedOk;
    }
    
    public void ClickedOk()
    {
        Hide();
        InputManager.GetInstance().PopLayer(eInputLayers.NEW_ZOMBIES_LAYER);

        if (!UIManager.GetInstance().DebugMode)
        {
            PlayerDataManager.GetInstance().GetActiveProfile().SetNewZombieAsSeen( _numZombieID );
        }
        else
        {
            UIManager.GetInstance().HideBlackFade();
        }
    }

    public void Shown()
    {
        // Debug mode uses the if-hit layer mode; otherwise input is exclusive to this window.
        if (UIManager.GetInstance().DebugMode)
        {
            InputManager.GetInstance().PushLayer(eInputLayers.NEW_ZOMBIES_LAYER, this, LayerControl.PROCESS_THIS_LAYER_IF_HIT);
        }
        else
        {
            InputManager.GetInstance().PushLayer(eInputLayers.NEW_ZOMBIES_LAYER, this, LayerControl.PROCESS_THIS_LAYER_ONLY);
        }

        // Resets every button to NORMAL so no pressed look carries over from the last close.
        foreach (string k in _buttons.Keys)
        {
            _buttons[k].SetState(ButtonState.NORMAL);
        }

        RefreshButtonHitboxes();
    }

    public void Hidden()
    {
        _state = WindowState.HIDDEN;
        Singleton.GetInstance().GlobalResume();
    }
    
    public override void Destroy()
    {
        // Unregisters from UIManager before the game object is destroyed immediately.
        UIManager.GetInstance().RemoveWindow(this);
        Object.DestroyImmediate(_gameObject);
    }
}
