/*
 * Shows the upgrade-phase overlay with the player's cash and back and continue buttons, sliding in
 * from above. Its tween callbacks drive input: Shown pushes the in-game HUD layer once the slide
 * finishes, and Hidden raises _endUpgradeEvent after the hide tween. Back tears down the upgrade
 * assets and ends the level; Continue hides the HUD and pops its input layers.
 */
using System;
using UnityEngine;

public class UpgradeHud : Window
{
    public delegate void EndUpgradeEvent();
    /// <summary>
    /// Optional subscriber raised from Hidden, after the hide tween finishes.
    /// </summary>
    public EndUpgradeEvent _endUpgradeEvent;

    public UpgradeHud() : base()
    {
        SetupWindow("UpgradeHud");

        GMTween tween = _gameObject.GetComponent<GMTween>();
        tween.SetupFromAbove(0.3f);
        tween._time = 0.3f;
        tween._windowShowEvent = new GMTween.WindowShowEvent(Shown);
        tween._windowHideEvent = new GMTween.WindowHideEvent(Hidden);

        _state = WindowState.HIDDEN;
        _uiType = UI_Type.UPGRADE_HUD;

        AssignButtonFunctions();

    }

    public override void AssignButtonFunctions()
    {
        _buttons["button_back"]._buttonPressedEvent = new Button.ButtonPressEvent(ClickedBack);
        _buttons["button_continue"]._buttonPressedEvent = new Button.ButtonPressEvent(ClickedContinue);
    }

    /// <summary>
    /// Because of the short-circuit ||, once a button reports a hit the later buttons' MouseUp is
    /// not called. Unlike the base version there is no null check on _buttons.
    /// </summary>
    public override bool MouseUp(float x, float y)
    {
        bool result = false;

        foreach (string key in _buttons.Keys)
        {
            result = result || _buttons[key].MouseUp(x, y);
        }

        return result;
    }

    public override bool ClickedButton(KeyCode keycode)
    {
        if (keycode == KeyCode.Escape)
        {
            ClickedBack();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Input is registered only after the slide-in ends, so clicks during the tween do not reach
    /// the buttons, and hit boxes are built at the final position.
    /// </summary>
    public void Shown()
    {
        InputManager.GetInstance().PushLayer(eInputLayers.INGAME_HUD, this, LayerControl.PROCESS_THIS_LAYER_IF_HIT);
        RefreshButtonHitboxes();
    }

    public void Hidden()
    {
        if (_endUpgradeEvent != null)
        {
            _endUpgradeEvent();
        }
    }

    /// <summary>
    /// Does not hide the HUD or pop its layer itself; it only destroys the upgrade visuals and
    /// reports the level as ended with false.
    /// </summary>
    public void ClickedBack()
    {
        AssistantManager.GetInstance().DestroyUpgradeAssets();
        StationManager.GetInstance().DestroyUpgradeIndicators();
        LevelManager.GetInstance().LevelEnded(false);
    }

    /// <summary>
    /// Hide only starts the tween; Hidden later fires _endUpgradeEvent once it completes.
    /// </summary>
    public void ClickedContinue()
    {
        AssistantManager.GetInstance().SkipButlerCompleteTutorial();
        Hide();
        InputManager.GetInstance().PopLayer(eInputLayers.INGAME_HUD);
        InputManager.GetInstance().PopLayer(eInputLayers.TUTORIAL);
    }

    public void SetMoney(int money)
    {
        // E.g. 12345 is shown as "$12,345".
        _texts["text_cash"].SetText(money.ToString("$#,0"));
    }

    public override void Destroy()
    {
        // Removes the layer pushed in Shown before the GameObject is destroyed.
        InputManager.GetInstance().PopLayer(eInputLayers.INGAME_HUD);
        UnityEngine.Object.Destroy(_gameObject);
    }
}
