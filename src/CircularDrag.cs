/*
 * Keeps a draggable button on a circle around a center target while the pointer moves it from a
 * start target toward an end target. InitializePoints must run once hit boxes exist: it caches the
 * three screen positions and the radius, which is the center-to-start distance. Start then places
 * the node on the start point and turns tracking on. Each MouseMove first checks for failure,
 * against fail-area sprites or, for the bounds constructor, against a screen rectangle that
 * SetBoundValues must have filled. It then snaps the node onto the circle and calls
 * _OnFinalPointReached when the node sits on the end sprite. CheckNodeFinalPos is a separate poll
 * that can also send the node back to the start.
 */
using UnityEngine;

public class CircularDrag
{
    /// <summary>
    /// Invoked from End without a null check, so it must be assigned before the node can reach the
    /// end sprite.
    /// </summary>
    public GuidedDragEvent _OnFinalPointReached;
    public GuidedDragEvent _OnDragFailed;

    public delegate void GuidedDragEvent();

    private Button _dragNode;
    private GMSprite[] _failAreas;
    private GMSprite[] _exeedAreas;
    private GMSprite[] _backtrackAreas;
    private GMDragTarget _center;
    private GMDragTarget _start;
    private GMDragTarget _end;

    private GameObject _upperLeftBoundObject;
    private GameObject _lowerLeftBoundObject;
    private GameObject _lowerRightBoundObject;
    private GameObject _upperRightBoundObject;

    /// <summary>
    /// Screen-space bounds; CheckFromBounds reads only x of the left and right corners and y of the
    /// upper and lower corners.
    /// </summary>
    private Vector2 _upperLeftBounds;
    private Vector2 _lowerLeftBounds;
    private Vector2 _upperRightBounds;

    Vector2 _centerPos;
    Vector2 _startPos;
    Vector2 _endPos;

    private float _radius;

    private bool _active;
    private bool _useFailAreas;

    public CircularDrag(Button dragNode, GMSprite[] failAreas, GMSprite[] exeedAreas, GMSprite[] backtrackAreas, GMDragTarget center, GMDragTarget start, GMDragTarget end)
    {
        _dragNode = dragNode;
        _failAreas = failAreas;
        _exeedAreas = exeedAreas;
        _backtrackAreas = backtrackAreas;
        _center = center;
        _start = start;
        _end = end;
        _upperLeftBounds = Vector2.zero;
        _lowerLeftBounds = Vector2.zero;
        _upperRightBounds = Vector2.zero;
        // This mode tests fail areas, and the bound objects stay null, so SetBoundValues must not
        // be called on an instance built this way.
        _useFailAreas = true;
    }

    public CircularDrag(Button dragNode, GMDragTarget center, GMDragTarget start, GMDragTarget end, GameObject upperLeft, 
        GameObject lowerLeft, GameObject lowerRight, GameObject upperRight)
    {
        _dragNode = dragNode;
        _center = center;
        _start = start;
        _end = end;
        // The empty array lets InitializePoints loop without a null check; exceed and backtrack
        // areas stay null, and CheckNodeFinalPos skips them.
        _failAreas = new GMSprite[0];

        _upperLeftBoundObject = upperLeft;
        _lowerLeftBoundObject = lowerLeft;
        _lowerRightBoundObject = lowerRight;
        _upperRightBoundObject = upperRight;

        _useFailAreas = false;
    }

    //Hit boxes cannot be applied in Awake
    public void InitializePoints()
    {
        foreach (GMSprite sprite in _failAreas)
        {
            sprite.UpdateHitBox();
            sprite.SetVisible(false);
        }

        _dragNode.UpdateHitBox();
        _start.UpdateHitBox();
        _end.UpdateHitBox();

        _center._sprite.SetVisible(false);
        _end._sprite.SetVisible(false);

        _centerPos = _center.GetAbsolutePosition();
        _startPos = _start.GetAbsolutePosition();
        _endPos = _end.GetAbsolutePosition();
        // The start point therefore lies on the circle; for example, center (100,100) and start
        // (100,160) give radius 60.
        _radius = Vector2.Distance(_centerPos, _startPos);
    }

    public void SetBoundValues(bool xFlip, bool yFlip)
    {
        // Each flip combination picks the object that ends up at each screen corner after
        // mirroring; with xFlip only, for example, the upper-right object supplies the upper-left
        // bound.
        if (!xFlip && !yFlip)
        {
            _upperLeftBounds = ScreenUtils.WorldToScreen(_upperLeftBoundObject.transform.position);
            _lowerLeftBounds = ScreenUtils.WorldToScreen(_lowerLeftBoundObject.transform.position);
            _upperRightBounds = ScreenUtils.WorldToScreen(_upperRightBoundObject.transform.position);
        }
        if (xFlip && !yFlip)
        {
            _upperLeftBounds = ScreenUtils.WorldToScreen(_upperRightBoundObject.transform.position);
            _lowerLeftBounds = ScreenUtils.WorldToScreen(_lowerRightBoundObject.transform.position);
            _upperRightBounds = ScreenUtils.WorldToScreen(_upperLeftBoundObject.transform.position);
        }
        if (!xFlip && yFlip)
        {
            _upperLeftBounds = ScreenUtils.WorldToScreen(_lowerLeftBoundObject.transform.position);
            _lowerLeftBounds = ScreenUtils.WorldToScreen(_upperLeftBoundObject.transform.position);
            _upperRightBounds = ScreenUtils.WorldToScreen(_lowerRightBoundObject.transform.position);
        }
        if (xFlip && yFlip)
        {
            _upperLeftBounds = ScreenUtils.WorldToScreen(_lowerRightBoundObject.transform.position);
            _lowerLeftBounds = ScreenUtils.WorldToScreen(_upperRightBoundObject.transform.position);
            _upperRightBounds = ScreenUtils.WorldToScreen(_lowerLeftBoundObject.transform.position);
        }
    }

    // Start checking for mouse events
    public void Start()
    {
        _active = true;
        _dragNode.SetPosition(_startPos);
    }

    public void Reset()
    {
        _dragNode.SetPosition(_startPos);
    }

    // Stop checking for mouse events, invokes end of drag event
    private void End()
    {
        _active = false;
        _OnFinalPointReached();
    }

    public void MouseMove(float x, float y)
    {
        // Failure is checked before the hit test, so leaving the allowed region stops tracking
        // even while the pointer is over the node.
        if (CheckFail(x, y))
        {
            _active = false;
            return;
        }
        
        // Touching the node turns tracking back on after a failure or an out-of-range snap.
        if (_dragNode.HitTest(x, y))
            _active = true;

        if (!_active)
            return;

        Vector2 mousePos;
        mousePos.x = x;
        mousePos.y = y;

        SnapNodePosition(mousePos);

        Vector2 pos = _dragNode.GetAbsolutePosition();
        if (_end._sprite.HitTest(pos.x, pos.y)) // Just in case end point is not exactly on the node hit box
            End();
    }

    public bool CheckNodeFinalPos()
    {
        // Reaching the end point or any exceed area counts as done; exceed areas are checked
        // first, so a node over both an exceed and a backtrack area is reported done.
        if (_dragNode.HitTest(_endPos.x, _endPos.y))
            return true;

        if (_exeedAreas != null)
        {
            Vector2 nodePos = _dragNode.GetAbsolutePosition();
            foreach (GMSprite gmspr in _exeedAreas)
            { 
                if (gmspr.HitTest(nodePos.x, nodePos.y))
                    return true;
            }
        }

        // A node in a backtrack area is sent back to the start point and reported as not done.
        if (_backtrackAreas != null)
        {
            Vector2 nodePos = _dragNode.GetAbsolutePosition();
            foreach (GMSprite gmspr in _backtrackAreas)
            {
                if (gmspr.HitTest(nodePos.x, nodePos.y))
                {
                    Reset();
                    return false;
                }
            }
        }

        return false;
    }

    private bool CheckFail(float x, float y)
    {
        if (_useFailAreas)
            return CheckFromFailAreas(x, y);
        else
            return CheckFromBounds(x, y);
    }

    private bool CheckFromFailAreas(float x, float y)
    {
        bool fail = false;
        foreach (GMSprite gmspr in _failAreas)
        {
            if (gmspr.HitTest(x, y))
            {
                fail = true;
                break;
            }
        }
        return fail;
    }

    private bool CheckFromBounds(float x, float y)
    {
        // Only points with x in [upperLeft.x, upperRight.x] and y in [lowerLeft.y, upperLeft.y]
        // pass.
        if (x < _upperLeftBounds.x)
            return true;
        if (x > _upperRightBounds.x)
            return true;
        if (y < _lowerLeftBounds.y)
            return true;
        if (y > _upperLeftBounds.y)
            return true;

        return false;
    }

    private void SnapNodePosition(Vector2 mousePos)
    {
        Vector2 projectedPos = mousePos -_centerPos ;

        // A pointer farther than twice or nearer than half the radius from the center drops the
        // drag; for example, radius 60 keeps distances from 30 to 120.
        if (projectedPos.magnitude > _radius * 2 || projectedPos.magnitude < _radius * 0.5f)
        {
            _active = false;
            return;
        }

        // The math works in the first quadrant and restores the signs afterwards, so the
        // correction below pushes outward from the center.
        Vector2 sign = Vector2.one;
        if (projectedPos.x < 0)
        {
            sign.x = -1;
            projectedPos.x *= -1;
        }
        if (projectedPos.y < 0)
        {
            sign.y = -1;
            projectedPos.y *= -1;
        }

        // Points beyond the radius are pulled onto the circle along their own direction.
        projectedPos = Vector2.ClampMagnitude(projectedPos, _radius);

        // Points inside the radius are pushed outward on both axes, with the magnitude recomputed
        // after x changes. For example, radius 60 and (0,30): x becomes 30, the magnitude is then
        // about 42.4, so y becomes about 47.6, leaving the point about 56 from the center.
        if (projectedPos.magnitude < _radius)
        {
            projectedPos.x += _radius - projectedPos.magnitude;
            projectedPos.y += _radius - projectedPos.magnitude;
        }
        projectedPos.x *= sign.x;
        projectedPos.y *= sign.y;

        _dragNode.SetPosition(_centerPos + projectedPos);
    }
}
