/*
 * Runs a rotating pointer dial that the user can drag within ±64 degrees around the z axis. Its
 * position is also exchanged with the world map as a ratio from 0 to 1. A press on the pointer's
 * button, or anywhere on the background, starts a drag. Each move then turns the touch point into
 * an angle measured from straight up, around the pointer's screen position captured in Awake.
 * SetAngleFromMap and GetAngleRatio convert between that angle and the map's scroll ratio.
 */
using UnityEngine;

public class Navigator : MonoBehaviour
{
    #region Public Constants
    #endregion
    #region Private Constants
    private const float _MAX_ANGLE = 64;
    private const float _MIN_ANGLE = -64;
    #endregion
    #region Public Variables
    #endregion
    #region Private Variables
    private Button _button;
    private GMSprite _bg;
    private GameObject _pointer;
    private bool _drag;
    private bool _inNavigator;

    private Vector2 _origPos;
    /// <summary>
    /// A point 10 screen units to the right of the pivot. It is the reference side of the triangle
    /// that UpdateAngle solves.
    /// </summary>
    private Vector2 _basePos;

    private float _angle;

    private Vector3 _angleAxis = new Vector3(0, 0, 1);  // the z axis
    #endregion

    void Awake()
    {
        Transform pointer = gameObject.transform.FindChild("pointer");
        Assertion.AssertNotNull(pointer, "navigator pointer");
        _pointer = pointer.gameObject;
        
        _origPos = ScreenUtils.WorldToScreen(_pointer.transform.position);
        _basePos = _origPos;
        _basePos.x += 10;

        _button = _pointer.GetComponentInChildren<Button>();
        _button.InitializeFromPrefab();
        _button.SetText(string.Empty);

        Transform bg = gameObject.transform.FindChild("bg");
        Assertion.AssertNotNull(bg, "navigator bg");
        _bg = bg.gameObject.GetComponent<GMSprite>();
        _bg.SetHitBox();

        // Starts at +64 degrees, which GetAngleRatio reports as ratio 0.
        SetAngle(_MAX_ANGLE);
        
        _drag = false;
    }

	void Start ()
    {

	}
	
	void Update ()
    {
        
	}

    #region Public Methods
    public bool MouseDown(float x, float y)
    {
        _drag = _button.MouseDown(x, y);
        _inNavigator = _bg.HitTest(x, y);
        // A press on the background but off the button moves the pointer to the touch right away
        // and then keeps dragging.
        if (!_drag && _inNavigator)
        {
            UpdateAngle(x, y);
            _drag = true;
        }

        return _drag;
    }

    public void MouseMove(float x, float y)
    {
        _button.MouseMove(x, y);
        if (_drag)
        {
            UpdateAngle(x, y);
        }
    }

    public bool MouseUp(float x, float y)
    {
        _button.MouseUp(x, y);
        if (_drag)
        {
            UpdateAngle(x, y);
        }

        // Reports whether a drag was in progress, then clears the drag and background-hit flags.
        bool ret = _drag;
        _drag = false;
        _inNavigator = false;
        return ret;
    }

    private void UpdateAngle(float x, float y)
    {
        Vector2 pos = new Vector2(x, y);
        float sideA = 10f;
        float sideB = Vector2.Distance(pos, _basePos); 
        float sideC = Vector2.Distance(_origPos, pos);
        // Applies the law of cosines to the pivot, the reference point and the touch, which gives
        // the angle at the pivot from the +x direction. Subtracting 90 makes straight up 0. A
        // touch directly above gives acos(0) = 90, so 0. A touch to the right gives 0 - 90,
        // clamped to -64. A touch to the left gives 180 - 90 = 90, clamped to 64.
        float angle = Mathf.Acos((sideA * sideA + sideC * sideC - sideB * sideB) / (2 * sideC * sideA)) * 180 / Mathf.PI;
        angle -= 90;

        SetAngle(angle);
    }

    private void SetAngle(float angle)
    {
        _angle = Mathf.Clamp(angle, _MIN_ANGLE, _MAX_ANGLE);
        _pointer.transform.localRotation = Quaternion.AngleAxis(_angle, _angleAxis);
        // Resets the button's world rotation after the parent pointer has turned, so the button
        // stays upright. Its hit box is then rebuilt for its new position.
        _button.transform.rotation = Quaternion.AngleAxis(0, _angleAxis);
        _button.UpdateHitBox();
    }

    public void SetAngleFromMap(float angleRatio)
    {
        // Linear map from ratio to angle, the inverse of GetAngleRatio: 0 gives 64, 0.5 gives 0, 1
        // gives -64.
        float angle = angleRatio * (_MAX_ANGLE - _MIN_ANGLE);
        SetAngle(_MAX_ANGLE - angle);
    }

    public float GetAngleRatio()
    {
        return (_MAX_ANGLE - _angle) / (_MAX_ANGLE - _MIN_ANGLE);
    }

    public bool IsDragged()
    {
        return _drag;
    }

    public bool InNavigator()
    {
        return _inNavigator;
    }
    #endregion
}
