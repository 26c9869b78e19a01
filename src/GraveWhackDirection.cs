/*
 * A draggable arrow used by the grave-whack helper. Setup rotates it, resets its drag targets and
 * starts a StraightDrag guide built around the child Button. Pointer input moves it through IDLE,
 * DOWN and DONE, and each state swaps the arrow sprite. Pressing in IDLE goes to DOWN, so that
 * moves drive the guide. Reaching the final point marks DONE, and a failed drag resets to IDLE. A
 * release in DONE hides the arrow and raises _OnEndReached; any other release returns to IDLE.
 * Initialize must run before Setup.
 */
using UnityEngine;

public class GraveWhackDirection : MonoBehaviour
{
    public delegate void GraveWhackDirectionEvent();

    private const string DEFAULT_NAME = "arrow_red";
    private const string DOWN_NAME = "arrow_active";
    private const string DONE_NAME = "arrow";

    /// <summary>
    /// Handed to the StraightDrag guide when Initialize creates it, so it must be assigned before
    /// then.
    /// </summary>
    public GMDragTarget[] _targets;

    public GraveWhackDirectionEvent _OnEndReached;

    private bool _active;
    private GMSprite _arrowSprite;
    private Button _buttonNode;
    private StraightDrag _dragGuide;

    /// <summary>
    /// Every GMDragTarget under this object, inactive ones included; all of them are reset on each
    /// Setup.
    /// </summary>
    private System.Collections.Generic.List<GMDragTarget> _targetMasterList;

    private GraveWhackDirectionState _state;

    public void Initialize()
    {
        //Setup the Arrow Sprite
        if (_arrowSprite == null)
        {
            // Each component is looked up only while its field is null, so a repeated Initialize
            // keeps the existing ones.
            _arrowSprite = gameObject.GetComponent<GMSprite>();
        }
        Assertion.AssertNotNull(_arrowSprite, "_arrowSprite");

        //Setup the Button Node
        if (_buttonNode == null)
        {
            _buttonNode = gameObject.GetComponentInChildren<Button>();
            _buttonNode.InitializeFromPrefab();
            _buttonNode.SetToDefault();
            _buttonNode.SetText(string.Empty);
        }
        Assertion.AssertNotNull(_buttonNode, "_buttonNode");

        //Setup Drag Guide
        if (_dragGuide == null)
        {
            // The guide's completion and failure callbacks are hooked up once, when it is created.
            _dragGuide = new StraightDrag(_buttonNode, _targets);

            _dragGuide._OnFinalPointReached = this.OnEndPoint;
            _dragGuide._OnDragFailed = this.OnFailed;
        }
        Assertion.AssertNotNull(_dragGuide, "_dragGuide");

        if (_targetMasterList == null)
        {
            _targetMasterList = new System.Collections.Generic.List<GMDragTarget>();
            foreach (GMDragTarget target in gameObject.GetComponentsInChildren<GMDragTarget>(true))
            {
                _targetMasterList.Add(target);
            }
        }

        _active = false;
    }

    public void Setup(float rotation)
    {
        SetVisible(true);
        _state = GraveWhackDirectionState.IDLE;

        _arrowSprite.SwitchSprite(DEFAULT_NAME);

        // Rotation is in degrees about z; GraveWhackHelper passes 0, 90, 180 or 270.
        this.gameObject.transform.localRotation = Quaternion.AngleAxis(rotation, new Vector3(0, 0, 1));

        // The rotation is applied before the guide's points are initialized and the guide starts.
        _dragGuide.InitializePoints();
        _dragGuide.Start();

        _buttonNode.UpdateHitBox();

        _active = true;

        foreach (GMDragTarget target in _targetMasterList)
        {
            target.Reset();
        }
    }

    public void SetVisible(bool show)
    {
        gameObject.SetActive(show);
    }

    public void SetState(GraveWhackDirectionState state)
    {
        // DONE is final for SetState; only Setup, which assigns _state directly, leaves it.
        if (state == _state || _state == GraveWhackDirectionState.DONE) {
            return;
        }

        _state = state;
        switch (_state) {
            case GraveWhackDirectionState.IDLE:
                _arrowSprite.SwitchSprite(DEFAULT_NAME);
                break;
            case GraveWhackDirectionState.DOWN:
                _arrowSprite.SwitchSprite(DOWN_NAME);
                break;
            case GraveWhackDirectionState.DONE:
                _arrowSprite.SwitchSprite(DONE_NAME);
                break;
        }
    }

    public void OnEndPoint()
    {
        SetState(GraveWhackDirectionState.DONE);
    }

    public void OnFailed()
    {
        SetState(GraveWhackDirectionState.IDLE);
        _dragGuide.Reset();
    }

    public void Close()
    {
        _active = false;
        SetVisible(false);
        _dragGuide.Close();
    }

    public void SetZLayer(float z)
    {
        Vector3 local = gameObject.transform.localPosition;        
        local.z = z;        
        gameObject.transform.localPosition = local;
    }

    public void SetPosition(Vector3 stationPosition)
    {
        // Only x and y come from the station; z keeps the depth set by SetZLayer.
        stationPosition.z = gameObject.transform.position.z;
        gameObject.transform.position = stationPosition;
    }

    public bool MouseDown(float x, float y)
    {
        // The button gets the press in any state, but only a press in IDLE switches to DOWN and
        // consumes it.
        if (_buttonNode.MouseDown(x, y) && _state == GraveWhackDirectionState.IDLE) {
            SetState(GraveWhackDirectionState.DOWN);
            return true;
        }

        return false;
    }

    public bool MouseUp(float x, float y)
    {
        if (!_active) {
            return false;
        }

        // While active, the button gets the release before the state decides the outcome.
        _buttonNode.MouseUp(x, y);

        if (_state == GraveWhackDirectionState.DONE) {
            _active = false;
            SetVisible(false);

            if (_OnEndReached != null) {
                _OnEndReached();
            }

            return true;
        } else {
            SetState(GraveWhackDirectionState.IDLE);
            return false;
        }
    }

    public void MouseMove(float x, float y)
    {
        // While DOWN, moves go to the drag guide instead of the button.
        if (_state == GraveWhackDirectionState.DOWN) {
            _dragGuide.MouseMove(x, y);
        } else if (_active) {
            _buttonNode.MouseMove(x, y);
        }
    }
}
