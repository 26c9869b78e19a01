/*
 * One selectable menu button in the flower game. Setup gives it a flower type, Shown wires its
 * background panel's hover and click callbacks, and a click sends the icon flying toward the
 * bouquet's current target. A matching type locks the bouquet's selection; when the flight ends,
 * the button reports the hit and then hides or returns to idle. A mismatch flies the icon to the
 * target and back. _state keeps a button from starting a second flight until the first one
 * finishes.
 */
using UnityEngine;

public class FlowerMenu : MonoBehaviour
{
    private enum State
    {
        IDLE,
        MOVING_TO_POSITION,
        RETURNING,
        HIDDEN
    }

    private const float IPAD_SPEED = 800f;
    private const float IPHONE_SPEED = 1600f;

    private const string MENU_BG_DEFAULT = "panel_tiny";
    private const string MENU_BG_HOVER = "panel_tiny_hover";
    private const string ITEM_ICON_HOVER = "_hover";

    /// <summary>
    /// Built lazily by InitializeStatic; the FlowerIcons getter triggers it on first use and
    /// FlowerItem reads it too.
    /// </summary>
    private static System.Collections.Generic.Dictionary<FlowerType, string> ICON_NAMES;
    /// <summary>
    /// Static and overwritten in Initialize, so every menu and FlowerItem reads whichever
    /// collection was set last.
    /// </summary>
    public static string FLOWER_COLLECTION = "SpriteCollections/microgames/flowerarrangement";

    public FlowerMenuPos _position;

    private FlowerBoquet _parentWindow;

    private GMSpriteObject _backgroundPanel;
    private GMSpriteObject _flowerIcon;
    private FlowerType _flowerType;
    private bool _hideOnCorrect;

    private State _state;

    public static System.Collections.Generic.Dictionary<FlowerType, string> FlowerIcons {
        get
        {
            if (ICON_NAMES == null) {
                InitializeStatic();
            }

            return ICON_NAMES;
        }
    }

    public void Initialize(FlowerBoquet parent)
    {
        FLOWER_COLLECTION = "SpriteCollections/microgames_phone/flower_phone";
        InitializeStatic();

        // Children are matched by object name: "bg" becomes the panel, "item" the icon, and any
        // others are ignored.
        GMSpriteObject[] sObjs = gameObject.GetComponentsInChildren<GMSpriteObject>();
        foreach (GMSpriteObject gObj in sObjs)
        {
            if (gObj.name == "bg") {
                _backgroundPanel = gObj;    
            } else if (gObj.name == "item") {
                _flowerIcon = gObj;
            }
        }

        _parentWindow = parent;                
    }

    public static void InitializeStatic()
    {
        if (ICON_NAMES == null) {
            ICON_NAMES = new System.Collections.Generic.Dictionary<FlowerType, string>
            {
                { FlowerType.NONE, System.String.Empty },
                { FlowerType.ROSE, "pieces-roses" },
                { FlowerType.DAISY, "pieces-daisy" },
                { FlowerType.CALLALILY, "pieces-callaliliy" },
                { FlowerType.DAFFODIL, "pieces-daffodil" },
                { FlowerType.SWEETPEA, "pieces-sweetpea" }
            };
        }
    }
    
    public void Setup(FlowerMenuItem data)
    {
        _hideOnCorrect = data.hideOnCorrect;
        UpdateSprites(data.type);
    }

    public void Show()
    {
        // A menu set to NONE is hidden; other menus keep their current visibility.
        if (_flowerType == FlowerType.NONE) {
            SetVisible(false);
        }
    }

    public void Shown()
    {
        _backgroundPanel.UpdateHitBox();
        // Callbacks are attached here after the hit box is refreshed. The state is also reset to
        // IDLE, so clicks start working from this point.
        _backgroundPanel._onHoverIn = new GMSpriteObject.SpriteEvent(SetHover);        
        _backgroundPanel._onHoverOut = new GMSpriteObject.SpriteEvent(ResetHover);
        _backgroundPanel._onClick = new GMSpriteObject.SpriteEvent(FlowerSelected);
        _flowerIcon.translationSpeed = IPHONE_SPEED;
        _state = State.IDLE;
    }

    private void UpdateSprites(FlowerType type)
    {
        _flowerType = type;

        // For NONE, the icon sprite is left unchanged, since the table maps NONE to an empty name.
        if (type != FlowerType.NONE) {
            _flowerIcon.SetSpriteDetails(FLOWER_COLLECTION, ICON_NAMES[_flowerType]); 
        }
    }

    public void SetVisible(bool show)
    {
        gameObject.SetActive(show);
    }
        
    public void FlowerSelected(GMSpriteObject obj)
    {
        if (_state != State.IDLE) {
            return;
        }

        // A NONE menu never counts as correct, even when the target type is also NONE.
        if (_flowerType != FlowerType.NONE && _flowerType == _parentWindow.GetCurrentTargetType()) {
            _flowerIcon._onIdle = new GMSpriteObject.SpriteEvent(CorrectItem);
            _parentWindow.SetTargetSelectionLock();
            AppManager.GetInstance().PlaySFX("add_flower_correct", false);
        } else {
            _flowerIcon._onIdle = new GMSpriteObject.SpriteEvent(TranslateBack);
            AppManager.GetInstance().PlaySFX("add_flower", false);
        }

        // Both branches fly to the current target; the _onIdle callback set above decides what
        // happens when the icon gets there.
        _flowerIcon.TranslateFromAbsolute(_parentWindow.GetCurrentTargetPosition());
        _state = State.MOVING_TO_POSITION;
    }

    /// <summary>
    /// Runs as the icon's _onIdle callback for a wrong pick. From MOVING_TO_POSITION it starts the
    /// trip home and switches to RETURNING; the next call returns the menu to IDLE.
    /// </summary>
    public void TranslateBack(GMSpriteObject obj)
    {
        if (_state == State.MOVING_TO_POSITION) {
            obj.TranslateFromAbsolute(obj.GetOriginalPosition());
            _state = State.RETURNING;
        } else if (_state == State.RETURNING) {
            _state = State.IDLE;
        }
    }

    public void CorrectItem(GMSpriteObject obj)
    {
        // The icon snaps straight back to its original spot instead of flying back.
        obj.SetPosition(obj.GetOriginalPosition());
        _parentWindow.CurrentTargetHit();

        // With hideOnCorrect, the menu stays HIDDEN, so FlowerSelected ignores it for the rest of
        // the round.
        if (_hideOnCorrect) {
            _state = State.HIDDEN;
            SetVisible(false);
        } else {
            _state = State.IDLE;
        }
    }
    
    public void SetHover(GMSpriteObject obj)
    {
        _backgroundPanel.SetSpriteDetails(FLOWER_COLLECTION, MENU_BG_HOVER);
        // The hover icon name is the base name plus "_hover".
        _flowerIcon.SetSpriteDetails(FLOWER_COLLECTION, ICON_NAMES[_flowerType] + ITEM_ICON_HOVER);
    }
    
    public void ResetHover(GMSpriteObject obj)
    {
        _backgroundPanel.SetSpriteDetails(FLOWER_COLLECTION, MENU_BG_DEFAULT);
        _flowerIcon.SetSpriteDetails(FLOWER_COLLECTION, ICON_NAMES[_flowerType]);
    }

    public bool MouseDown(float x, float y)
    {
        return _backgroundPanel.MouseDown(x, y);
    }

    public void MouseMove(float x, float y)
    {
        _backgroundPanel.MouseMove(x, y, false);
    }

    public bool MouseUp(float x, float y)
    {
        return _backgroundPanel.MouseUp(x, y);
    }
}
