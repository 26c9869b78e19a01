/*
 * Judges one straight-line drag from a pointer position. Initialize sets the axis, direction,
 * required length and corridor width, and Start records the starting point and the target. After
 * that, each MouseMove either fails the drag when the cross-axis position leaves the corridor or
 * succeeds once the main-axis position passes the target. Either outcome fires its callback if set
 * and calls Close, so later moves are ignored until Start runs again.
 */
using UnityEngine;

/// <summary>
/// Determines whether an object has dragged successfully or failed
/// </summary>
public class Drag
{
    public delegate void DragEvent();
    public DragEvent _OnDragSuccess;
    public DragEvent _OnDragFailed;

    /// <summary>
    /// Drag style options
    /// </summary>
    private DragStyle _type;
    /// <summary>
    /// Drag direction options
    /// </summary>
    private DragDirection _direction;
    /// <summary>
    /// Gets a value indicating whether player is dragging
    /// </summary>
    private bool _dragging;
    /// <summary>
    /// Length of the drag
    /// </summary>
    private float _distance;
    /// <summary>
    /// Deviation of the drag movement
    /// </summary>
    private float _allowance;
    /// <summary>
    /// Target for dragging
    /// </summary>
    private float _currentTarget;
    private float _startMainVector;
    private float _startOppositeVector;

    public Drag()
    {

    }

    public void Initialize(DragStyle type, DragDirection direction, float length, float width)
    {
        _type = type;
        _direction = direction;
        _distance = length;
        // Half the width applies on each side of the start line; for example, width 40 allows 20
        // either way.
        _allowance = width / 2;
    }

    public void MouseMove(float x, float y)
    {
        if (!_dragging)
            return;

        float currentMainVector = 0;
        float currentOppositeVector = 0;
        switch (_type)
        {
            case DragStyle.VERTICAL:
                currentMainVector = y;
                currentOppositeVector = x;
                break;
            case DragStyle.HORIZONTAL:
                currentMainVector = x;
                currentOppositeVector = y;
                break;
        }
        // The corridor is tested before the target, so a move that both leaves the corridor and
        // passes the target counts as failed.
        if (!WithinOppositeVectorAllowance(currentOppositeVector))
        {
            if (_OnDragFailed != null) _OnDragFailed();
            Close();
            return; 
        }
        if (HasReachedTarget(currentMainVector))
        {
            if (_OnDragSuccess != null) _OnDragSuccess();
            Close();
        }
    }

    private bool WithinOppositeVectorAllowance(float currentOppositeVector)
    {
        if (currentOppositeVector > _startOppositeVector + _allowance)
            return false;
        if (currentOppositeVector < _startOppositeVector - _allowance)
            return false;
        return true;
    }

    private bool HasReachedTarget(float currentMainVector)
    {
        switch (_direction)
        {
            case DragDirection.NEGATIVE:
                // Passing the target by any amount succeeds; an exact landing is not required.
                return currentMainVector <= _currentTarget;
            case DragDirection.POSITIVE:
                return currentMainVector >= _currentTarget;
        }
        return false;
    }

    public void Start(float x, float y)
    {
        switch (_type)
        {
            case DragStyle.VERTICAL:
                _startMainVector = y;
                _startOppositeVector = x;
                break;
            case DragStyle.HORIZONTAL:
                _startMainVector = x;
                _startOppositeVector = y;
                break;
        }
        switch (_direction)
        {
            case DragDirection.POSITIVE:
                // For example, HORIZONTAL and POSITIVE with start x 200 and length 80 give target
                // 280.
                _currentTarget = _startMainVector + _distance;
                break;
            case DragDirection.NEGATIVE:
                _currentTarget = _startMainVector - _distance;
                break;
        }
        _dragging = true;
    }

    public void Close()
    {
        _startMainVector = 0;
        _startOppositeVector = 0;

        _dragging = false;
    }
}
