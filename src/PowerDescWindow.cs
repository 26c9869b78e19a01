/*
 * Shows the title and description of one power-up beside the powerups bar and reports the player's
 * choice. SetPowerUpDisplay fills the texts, aligns the window's x with the caller's position, and
 * shows it. OK or Cancel hide it, and Hide fires _selectedEvent, which PowerupsWindow uses to
 * close itself. OK then forwards the stored type to PowerUpManager.
 */
using UnityEngine;

public class PowerDescWindow : Window
{
    public delegate void PowerSelectedEvent();
    /// <summary>
    /// Raised from Hide whenever a visible window is hidden, whether by OK, Cancel or an outside
    /// caller.
    /// </summary>
    public PowerSelectedEvent _selectedEvent;

    PowerUpType _selectedPowerup;

    public PowerDescWindow()
    {
        SetupWindow("PowerDescWindow");
        _state = WindowState.HIDDEN;
        _uiType = UI_Type.POWERDESC_WINDOW;

        AssignButtonFunctions();
        _gameObject.SetActive(false);
    }

    public override void AssignButtonFunctions()
    {
        _buttons["button_cancel"]._buttonPressedEvent = new Button.ButtonPressEvent(ClickedCancel);
        _buttons["button_ok"]._buttonPressedEvent = new Button.ButtonPressEvent(ClickedOk);
    }

    public override void Show()
    {
        RefreshButtonHitboxes();
        _gameObject.SetActive(true);
        _state = WindowState.NORMAL;
        InputManager.GetInstance().PushLayer(eInputLayers.POWERUPS_LAYER, this, LayerControl.PROCESS_THIS_LAYER_IF_HIT);
    }

    public override void Destroy()
    {
        GameObject.Destroy(_gameObject);
    }

    public void Hide()
    {
        // Calling Hide on an already hidden window does nothing, so _selectedEvent fires once for
        // each showing.
        if (_state == WindowState.HIDDEN)
        {
            return;
        }

        base.Hide();
        _state = WindowState.HIDDEN;

        if (_selectedEvent != null)
        {
            _selectedEvent();
        }
    }

    public void SetPowerUpDisplay(PowerUpType type, Vector3 parentPos)
    {
        // NONE returns before anything changes, so the window is neither updated nor shown.
        if (type == PowerUpType.NONE)
        {
            return;
        }

        _selectedPowerup = type;

        if (type == PowerUpType.CHAMOMILE)
        {
            _texts["text_title"].SetText(Language.Get("BUTTON_CHAMOMILE"));
            _texts["text_body"].WrapText(Language.Get("CHAMOMILE_HOVER"), 280);
        }
        else if (type == PowerUpType.GRAMAPHONE)
        {
            _texts["text_title"].SetText(Language.Get("BUTTON_GRAMOPHONE"));
            _texts["text_body"].WrapText(Language.Get("PILL_HOVER"), 280);
        }
        else if (type == PowerUpType.WEIGHT)
        {
            _texts["text_title"].SetText(Language.Get("BUTTON_WEIGHTS"));
            _texts["text_body"].WrapText(Language.Get("WEIGHT_HOVER"), 280);
        }

        // Only x follows the caller, so the panel lines up horizontally with the bar and keeps its
        // own height.
        Vector3 pos = _gameObject.transform.position;
        pos.x = parentPos.x;
        _gameObject.transform.position = pos;

        Show();
    }

    public void ClickedCancel()
    {
        Hide();
    }

    public void ClickedOk()
    {
        // Hide runs first, so _selectedEvent closes the powerups bar before PowerUpManager acts;
        // _selectedPowerup still holds the type because Hide does not clear it.
        Hide();

        //Tell the power up manager that we picked a power up
        if (_selectedPowerup == PowerUpType.CHAMOMILE)
        {
            PowerUpManager.GetInstance().ClickedChamomile();
        }
        else if (_selectedPowerup == PowerUpType.WEIGHT)
        {
            PowerUpManager.GetInstance().ClickedWeight();
        }
        else if (_selectedPowerup == PowerUpType.GRAMAPHONE)
        {
            // GRAMAPHONE maps to ClickedPill, which matches the ShowPill flag that PowerupsWindow
            // checks for that type.
            PowerUpManager.GetInstance().ClickedPill();
        }
    }
}
