/*
 * A pop-up bar of three power-up slots. Each slot has a highlight sprite that serves as its
 * hitbox, and a power icon that is dimmed when PowerUpManager reports the power-up unavailable. A
 * press on an available slot highlights it and opens PowerDescWindow for that type. A press
 * outside the background closes both windows unless the description window takes it. Mouse up and
 * mouse move go straight to the description window, whose OK or Cancel hides it and, through the
 * _selectedEvent wired in the constructor, hides this bar too.
 */
using UnityEngine;
using System.Collections.Generic;

public class PowerupsWindow : Window
{
    /// <summary>
    /// Slots are looked up as the sprites "bg1" to "bg3"; list index i maps to PowerUpType i+1 in
    /// MouseDown.
    /// </summary>
    const int _POWERUP_COUNT = 3;

    const float _SHOW_APLHA = 1.0f;
    /// <summary>
    /// Alpha for icons of power-ups that are not currently available.
    /// </summary>
    const float _HIDE_ALPHA = 0.10f;

    GMSprite _bg;
    List<GMSprite> _powerHighlights = new List<GMSprite>();
    PowerUpType _selectedPowerup;

    public PowerupsWindow()
    {
        SetupWindow("PowerupsWindow");
        _state = WindowState.HIDDEN;
        _uiType = UI_Type.POWERUP_WINDOW;

        AssignButtonFunctions();
        _gameObject.SetActive(false);

        // The description window must already be registered with UIManager when this constructor
        // runs, because it is fetched here and given this window's Hide.
        PowerDescWindow p = (PowerDescWindow)UIManager.GetInstance().GetWindow(UI_Type.POWERDESC_WINDOW);
        p._selectedEvent = new PowerDescWindow.PowerSelectedEvent(Hide);
    }

    /// <summary>
    /// Set hitboxes
    /// </summary>
    public override void AssignButtonFunctions()
    {
        _bg = _sprites["bg"];
        _bg.SetHitBox();

        for (int i = 1; i <= _POWERUP_COUNT; ++i)
        {
            string name = "bg" + i.ToString();
            // A missing slot sprite is logged and skipped, which shifts later slots to lower list
            // indexes and therefore to different PowerUpType values.
            if (_sprites.ContainsKey(name))
            {
                GMSprite sprite = _sprites[name];
                sprite.SetHitBox();
                _powerHighlights.Add(sprite);
            }
            else
            {
                Debug.LogError("Cannot find " + name);
            }
        }

        // Highlights start fully transparent, so no slot looks selected.
        ResetPowerHighlights();
    }

    public override void Show()
    {
        ResetPowerHighlights();
        // Clearing the selection lets the first press on any slot open its description, even if
        // that slot was chosen last time.
        _selectedPowerup = PowerUpType.NONE;

        //Flip the map
        if(LevelManager.GetInstance()._flippedTown)
        {
            Vector3 position = _gameObject.transform.position;
            if(position.x < 0)
            {
                position.x *= -1;
            }
            _gameObject.transform.position = position;
        }

        // Hitboxes are refreshed after any mirroring so they follow the moved window.
        _bg.UpdateHitBox();

        for (int i = 0; i < _powerHighlights.Count; ++i)
        {
            GMSprite sprite = _powerHighlights[i];
            sprite.UpdateHitBox();
        }

        // The icons power1, power2 and power3 correspond to pill, weight and chamomile. This order
        // differs from the PowerUpType order used for the slots.
        if (PowerUpManager.GetInstance().ShowPill)
        {
            _sprites["power1"].SetAlpha(_SHOW_APLHA);
        }
        else
        {
            _sprites["power1"].SetAlpha(_HIDE_ALPHA);
        }

        if (PowerUpManager.GetInstance().ShowWeight)
        {
            _sprites["power2"].SetAlpha(_SHOW_APLHA);
        }
        else
        {
            _sprites["power2"].SetAlpha(_HIDE_ALPHA);
        }

        if (PowerUpManager.GetInstance().ShowChamomile)
        {
            _sprites["power3"].SetAlpha(_SHOW_APLHA);
        }
        else
        {
            _sprites["power3"].SetAlpha(_HIDE_ALPHA);
        }

        _gameObject.SetActive(true);
        _state = WindowState.NORMAL;
        InputManager.GetInstance().PushLayer(eInputLayers.POWERUPS_LAYER, this, LayerControl.PROCESS_THIS_LAYER_IF_HIT);
    }

    public override void Destroy()
    {
        _powerHighlights.Clear();
        _bg = null;
        GameObject.Destroy(_gameObject);
    }

    public void Hide()
    {
        ResetPowerHighlights();
        base.Hide();
        _state = WindowState.HIDDEN;
        InputManager.GetInstance().PopLayer(eInputLayers.POWERUPS_LAYER);
    }

    public override bool MouseDown(float x, float y)
    {
        // Outside the background, the description window gets the press first, and both windows
        // are hidden only if it declines. This branch always returns false.
        if (!_bg.HitTest(x, y))
        {
            PowerDescWindow window = (PowerDescWindow)UIManager.GetInstance().GetWindow(UI_Type.POWERDESC_WINDOW);
            if (!window.MouseDown(x, y))
            {
                Hide();
                window.Hide();
            }

            return false;
        }

        for (int i = 0; i < _powerHighlights.Count; ++i)
        {
            GMSprite sprite = _powerHighlights[i];
            if (sprite.HitTest(x, y))
            {
                // The slot at index 0 gives (PowerUpType)1, and the loop stops at the first
                // highlight that is hit.
                SetSelectedPowerup(sprite, (PowerUpType)(i + 1));
                break;
            }
        }

        return true;
    }

    public override bool MouseUp(float x, float y)
    {
        PowerDescWindow window = (PowerDescWindow)UIManager.GetInstance().GetWindow(UI_Type.POWERDESC_WINDOW);
        return window.MouseUp(x, y);
    }

    public override void MouseMove(float x, float y)
    {
        PowerDescWindow window = (PowerDescWindow)UIManager.GetInstance().GetWindow(UI_Type.POWERDESC_WINDOW);
        window.MouseMove(x, y);
    }

    void SetSelectedPowerup(GMSprite sprHighlight, PowerUpType newType)
    {
        if (newType == PowerUpType.NONE)
        {
            return;
        }

        bool power = false;
        switch (newType)
        {
            case PowerUpType.CHAMOMILE:
                power = PowerUpManager.GetInstance().ShowChamomile;
                break;
            case PowerUpType.GRAMAPHONE:
                power = PowerUpManager.GetInstance().ShowPill;
                break;
            case PowerUpType.WEIGHT:
                power = PowerUpManager.GetInstance().ShowWeight;
                break;
            default:
                break;
        }

        // Presses on slots whose power-up is unavailable change nothing.
        if (!power)
        {
            return;
        }

        // Pressing the selected slot again neither reopens nor moves the description.
        if (_selectedPowerup != newType)
        {
            _selectedPowerup = newType;
            ResetPowerHighlights();
            sprHighlight.SetAlpha(_SHOW_APLHA);
            sprHighlight.SetVisible(true);

            PowerDescWindow window = (PowerDescWindow)UIManager.GetInstance().GetWindow(UI_Type.POWERDESC_WINDOW);
            window.SetPowerUpDisplay(newType, _gameObject.transform.position);
        }
    }

    void ResetPowerHighlights()
    {
        for (int i = 0; i < _powerHighlights.Count; ++i)
        {
            GMSprite sprite = _powerHighlights[i];
            // Alpha 0 hides the highlights, but they stay in the list and are still hit-tested in
            // MouseDown.
            sprite.SetAlpha(0.0f);
        }
    }
}
