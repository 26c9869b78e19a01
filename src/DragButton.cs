/*
 * Wraps an arrow sprite and a Drag so the player can swipe it in one direction, switching among
 * the INACTIVE, ACTIVE and DONE sprites as the drag progresses. MouseDown starts the Drag only
 * when the press hits the sprite's collider, and MouseMove forwards moves to it. MouseUp closes
 * the Drag and fires _buttonDragEvent only if the state reached DONE; otherwise it returns to
 * INACTIVE. Setup must run before use, because it sizes the Drag from the sprite and resets the
 * state.
 */
using UnityEngine;

public class DragButton
{
    public delegate void ButtonDragEvent();
    public ButtonDragEvent _buttonDragEvent;

    private const string SPRITE_COLLECTIONPATH = "SpriteCollections/buttons";
    private const string INACTIVE = "arrow_red";
    private const string ACTIVE = "arrow_yellow";
    private const string DONE = "arrow_green";

    private string _inactiveSpriteName;
    private string _activeSpriteName;
    private string _doneSpriteName;

    /// <summary>
    /// Active state
    /// </summary>
    private DragState _state;
    /// <summary>
    /// Gets the game object of DragButton
    /// </summary>
    private GameObject _gameObject;
    /// <summary>
    /// Gets the GMSprite compnent of DragButton
    /// </summary>
    private GMSprite _baseSprite;
    /// <summary>
    /// Gets the Drag object of DragButton
    /// </summary>
    private Drag _drag;
    /// <summary>
    /// Gets the current rotation
    /// </summary>
    private float _currentRotation;
    private float _hitboxScaleOffset;

    public DragButton(Transform parent, string spriteName, float offset = 1)
    {
        // Multiplier applied to the sprite size when Setup sizes the Drag.
        _hitboxScaleOffset = offset;
        _gameObject = new GameObject();
        _gameObject.transform.parent = parent;
        _gameObject.name = "dragbutton_" + spriteName;

        _baseSprite = _gameObject.AddComponent<GMSprite>();
        _baseSprite.SetSpriteDetails(SPRITE_COLLECTIONPATH, INACTIVE);
        _baseSprite.SetHitBox();

        _drag = new Drag();
        _drag._OnDragSuccess = DragSuccess;
        _drag._OnDragFailed = DragFailed;
    }

    public void Setup(DragStyle dragStyle, DragDirection dragDirection, float rotation)
    {
        // The required drag length is the sprite width and the corridor is the sprite height, both
        // times the offset; for example, a 64x32 sprite with offset 1.5 needs a 96-pixel drag
        // within 24 either side.
        _drag.Initialize(dragStyle, dragDirection, _baseSprite.GetSize().x * _hitboxScaleOffset, _baseSprite.GetSize().y * _hitboxScaleOffset);
        _currentRotation = rotation;
        _baseSprite.SetRotation(_currentRotation);
        // Assigned directly rather than through SetState, which ignores changes once DONE; this is
        // what makes a finished button usable again.
        _state = DragState.INACTIVE;
        _baseSprite.SetSpriteDetails(SPRITE_COLLECTIONPATH, INACTIVE);
        SetVisible(true);
    }

    public void DragSuccess()
    {
        SetState(DragState.DONE);
    }

    public void DragFailed()
    {
        SetState(DragState.INACTIVE);
    }

    public void Close()
    {
        _drag.Close();
        SetVisible(false);
    }

    public void SetVisible(bool show)
    { 
        _gameObject.SetActive(show);
    }

    public void SetZLayer(float z)
    {
        _baseSprite.SetZLayer(z);
    }

    private void SetState(DragState state)
    {
        // DONE is final: later success, failure or release resets are ignored until Setup assigns
        // the state directly.
        if (_state == DragState.DONE)
            return;
        switch (state)
        {
            case DragState.INACTIVE:
                _baseSprite.SetSpriteDetails(SPRITE_COLLECTIONPATH, INACTIVE);
                break;
            case DragState.ACTIVE:
                _baseSprite.SetSpriteDetails(SPRITE_COLLECTIONPATH, ACTIVE);
                break;
            case DragState.DONE:
                _baseSprite.SetSpriteDetails(SPRITE_COLLECTIONPATH, DONE);
                break;
        }
        _baseSprite.SetRotation(_currentRotation);
        _state = state;
    }

    /// <summary>
    /// Sets the current position of DragButton
    /// </summary>
    public void SetPosition(Vector3 stationPosition)
    {
        // Keeps the sprite's current depth, so only x and y of the given position are used.
        stationPosition.z = _baseSprite.transform.position.z;
        _baseSprite.transform.position = stationPosition;
    }

    public bool MouseDown(float x, float y)
    {
        // Presses on a hidden button are ignored.
        if (_gameObject.activeSelf && _baseSprite.ColliderHitTest(x, y))
        {
            _drag.Start(x, y);
            SetState(DragState.ACTIVE);
            return true;
        }
        return false;
    }

    public void MouseUp(float x, float y)
    {
        if (_gameObject.activeSelf)
        {
            //Closes drag
            _drag.Close();
            // A completed drag fires the event on release, not at the moment the target is
            // crossed.
            if (_state == DragState.DONE)
            {
                if (_buttonDragEvent != null)
                    _buttonDragEvent();
                return;
            }
            else
            {
                SetState(DragState.INACTIVE);
            }
        }
    }

    public void MouseMove(float x, float y)
    {
        if (_gameObject.active)
        {
            _drag.MouseMove(x, y);
        }
    }
}
