/*
 * Asks the player to rate the game. The window slides in from above, and once shown it takes the
 * options input layer and, when GlobalVariables.IS_IPAD is false, pauses ads through
 * LORVOZAFunctions. Rate stores "game_rated" = 1 in the saved player data, fires
 * _OnRateButtonClicked and closes the window; Back only closes it. Hidden restores the state, the
 * layer and the ads after the slide-out.
 */
using UnityEngine;

public class RateWindow : Window
{
    public delegate void RateWindowEvent();
    /// <summary>
    /// Optional listener, invoked after the rating flag is saved and before the window hides.
    /// </summary>
    public RateWindowEvent _OnRateButtonClicked;

    public RateWindow()
    {
        _gameObject = (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/UI/RateWindow"));
        _gameObject.name = "RateWindow";

        Button[] buttons = _gameObject.GetComponentsInChildren<Button>();
        GMSprite[] sprites = _gameObject.GetComponentsInChildren<GMSprite>();
        GMText[] texts = _gameObject.GetComponentsInChildren<GMText>();

        SetupButtons(buttons);
        SetupSprites(sprites);
        SetupText(texts);

        GMTween tween = _gameObject.GetComponent<GMTween>();
        tween.SetupFromAbove(1.86f);
        tween._windowShowEvent = new GMTween.WindowShowEvent(Shown);
        tween._windowHideEvent = new GMTween.WindowHideEvent(Hidden);

        _state = WindowState.HIDDEN;
        _uiType = UI_Type.RATE_WINDOW;

        AssignButtonFunctions();
        _gameObject.SetActive(false);
    }

    public override void AssignButtonFunctions()
    {
        _buttons["button_rate"]._buttonPressedEvent = new Button.ButtonPressEvent(ClickedRate);
        _buttons["button_back"]._buttonPressedEvent = new Button.ButtonPressEvent(ClickedBack);
    }

    public void ClickedRate()
    {
        LORVOZAFunctions.ActivateMainMenuRateTrigger();
        PlayerData.GetInstance().SetInt("game_rated", 1);
        // WriteToFile is called immediately, so the flag is persisted now rather than at a later
        // save.
        PlayerData.GetInstance().WriteToFile();

        if (_OnRateButtonClicked != null)
        {
            _OnRateButtonClicked();
        }

        Hide();
        InputManager.GetInstance().PopLayer(eInputLayers.OPTIONS_LAYER);
        UIManager.GetInstance().HideBlackFade();
    }

    public void ClickedBack()
    {
        Hide();
        InputManager.GetInstance().PopLayer(eInputLayers.OPTIONS_LAYER);
        UIManager.GetInstance().HideBlackFade();
    }

    public void Shown()
    {
        InputManager.GetInstance().PushLayer(eInputLayers.OPTIONS_LAYER, this, LayerControl.PROCESS_THIS_LAYER_ONLY);
        RefreshButtonHitboxes();

        // Ads are paused only when IS_IPAD is false; Hidden repeats the same check before resuming
        // them.
        if(!GlobalVariables.IS_IPAD)
        {
            LORVOZAFunctions.PauseAds();
        }
    }

    public void Hidden()
    {
        _state = WindowState.HIDDEN;
        InputManager.GetInstance().PopLayer(eInputLayers.OPTIONS_LAYER);
        if (!GlobalVariables.IS_IPAD)
        {
            LORVOZAFunctions.ResumeAds();
        }

        // Logged from the hide callback, which runs after each slide-out.
        LORVOZAFunctions.LogRateMainMenuCanceled();
    }

    public override void Destroy()
    {
        GameObject.Destroy(_gameObject);
    }
}
