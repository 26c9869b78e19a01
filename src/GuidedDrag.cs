/*
 * Moves a draggable Button along a path through its GMDragTargets' positions as the pointer
 * advances. InitializePoints captures those positions and must run before Start or Reset, which
 * begin at the first segment. MouseMove projects the pointer onto the current segment: the node
 * follows between the segment's ends, passing the end moves on to the next segment, and reaching
 * the last point stops the drag.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuidedDrag
{
	public delegate void GuidedDragEvent();

	public GuidedDragEvent _OnFinalPointReached;

	public GuidedDragEvent _OnDragFailed;

	protected Button _dragNode;

	protected GMDragTarget[] _dragTargets;

	protected List<Vector2> _points;

	protected Vector2 _currentPoint;

	protected Vector2 _nextPoint;

	protected int _currentindex;

	protected bool _active;

	protected bool _currentFollowXVector;

	protected float _xIncrease;

	protected float _yIncrease;

	public GuidedDrag(Button dragNode, GMDragTarget[] dragTargets)
	{
		_dragNode = dragNode;
		_dragTargets = dragTargets;
		_points = new List<Vector2>();
		// Two points are needed so that the first segment, from point 0 to point 1, exists.
		Assertion.Assert(_dragTargets.Length >= 2, "GuidedDrag targets must have more than one target");
	}

	public void InitializePoints()
	{
		_points.Clear();
		for (int i = 0; i < _dragTargets.Length; i++)
		{
			_points.Add(_dragTargets[i].GetAbsolutePosition());
			_dragTargets[i].UpdateHitBox();
		}
		_dragNode.UpdateHitBox();
	}

	public void Start()
	{
		_currentindex = 0;
		MoveToPosition();
		_dragNode.SetPosition(_currentPoint);
		_dragNode.UpdateHitBox();
		_active = true;
	}

	/// <summary>
	/// Unlike Start, this leaves the node where it is and resets each target instead.
	/// </summary>
	public void Reset()
	{
		_currentindex = 0;
		MoveToPosition();
		_active = true;
		for (int i = 0; i < _dragTargets.Length; i++)
		{
			_dragTargets[i].Reset();
		}
	}

	protected virtual void MoveToPosition()
	{
		_currentPoint = _points[_currentindex];
		_nextPoint = _points[_currentindex + 1];
		_xIncrease = _nextPoint.x - _currentPoint.x;
		_yIncrease = _nextPoint.y - _currentPoint.y;
		// The axis the pointer drives comes from the target at the segment's start.
		_currentFollowXVector = _dragTargets[_currentindex]._followXVector;
	}

	protected void Next()
	{
		_currentindex++;
		// With 3 points, index 1 still has a segment to point 2, but index 2 has none, so End
		// runs.
		if (_currentindex + 1 >= _points.Count)
		{
			End();
		}
		else
		{
			MoveToPosition();
		}
	}

	protected void End()
	{
		_active = false;
		_dragNode.SetPosition(_points[_currentindex]);
		// Invoked without a null check, so it must be assigned before the last point can be
		// reached.
		_OnFinalPointReached();
	}

	public virtual void MouseMove(float x, float y)
	{
		if (!_active)
		{
			return;
		}
		float deltaX = x - _currentPoint.x;
		float deltaY = y - _currentPoint.y;
		// A segment that is axis-aligned gives a zero increase on one axis, so that axis takes the
		// ratio of the other axis.
		float ratioX = deltaX / _xIncrease;
		float ratioY = deltaY / _yIncrease;
		if (_xIncrease == 0f) ratioX = ratioY;
		if (_yIncrease == 0f) ratioY = ratioX;
		if (!(ratioX <= 0f) && !(ratioY <= 0f))
		{
			if (_currentFollowXVector)
			{
				UpdatePoint(ratioX, x, _currentPoint.y + _yIncrease * ratioX);
			}
			else
			{
				UpdatePoint(ratioY, _currentPoint.x + _xIncrease * ratioY, y);
			}
		}
	}

	private void UpdatePoint(float ratio, float x, float y)
	{
		// A ratio of 1 up to, but not including, 3 advances one segment, and a larger ratio is
		// ignored. For segment (0,0)-(100,0) following x, pointer x 50 gives 0.5 and places the
		// node at (50,0), x 150 advances, and x 400 does nothing.
		if (ratio >= 1f)
		{
			if (ratio < 3f)
			{
				Next();
			}
		}
		else if (ratio > -3f)
		{
			_dragNode.SetPosition(x, y);
		}
	}
}
