////////////////////////////////////////////////////////////
//
// ToggleButton
//
// Toggle buttons handler
//
////////////////////////////////////////////////////////////

using UnityEngine;

public class ToggleButton
{
    public GMSprite _sprite;
    public ToggleEvent _toggleEvent;

    private bool _mouseDownHit;
    private bool _value = true;

    public ToggleButton(GMSprite spr)
    {
        spr.SetHitBox();
        _sprite = spr;
        _mouseDownHit = false;

        // _value is forced to true first, so that SetValue(false) passes its equality check and
        // actually shows the radio_off sprite.
        _value = true;
        SetValue( false );
    }

    public void SetValue(bool val)
    {
        // An unchanged value skips the sprite swap.
        if (_value == val) return;

        _value = val;

        int i = 0;

        if (_value)
        {
            i = _sprite.GetSpriteIdByName("radio_on");
            
        }
        else
        {
            i = _sprite.GetSpriteIdByName("radio_off");
        }

        _sprite.SwitchCollectionAndSprite(_sprite.Collection, i);
    }

    public bool GetValue()
    {
        return _value;
    }

    public void MouseDown(float x, float y)
    {
        _mouseDownHit = _sprite.HitTest(x, y);

        if (_mouseDownHit)
            AppManager.GetInstance().PlaySFX("button_click");
    }

    public bool MouseUp(float x, float y)
    {
        // A toggle needs both the press and the release on the sprite. The method returns false in
        // every path.
        if (!_mouseDownHit) return false;
        _mouseDownHit = false;

        if (_sprite.HitTest(x, y))
        {
            Toggle();
        }

        return false;
    }

    public void Toggle()
    {
        SetValue(!_value);

        // The event fires only through Toggle, not SetValue, so setting the value from code stays
        // silent.
        if (_toggleEvent != null)
            _toggleEvent();
    }

    public delegate void ToggleEvent();
}
