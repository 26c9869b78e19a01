/*
 * Moves a game object across the screen in straight timed segments, either to a single point or
 * through a route of waypoint IDs from Map. The logical position is kept in screen coordinates in
 * _position and converted to world space each frame. Each segment runs from _previousPoint to
 * _targetPoint over a time derived from distance and _speed. When a segment ends, ControlledUpdate
 * takes the next waypoint from _path, else a one-shot target after the path, else stops. Heading
 * changes and stops go out through _entityDirectionUpdated, and crossing the door lines opens or
 * closes the shared Door.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;
using System.Collections.Generic;

public class MoveableEntity : MonoBehaviour
{
    /// <summary>
    /// Takes no arguments; listeners read _direction for the new heading.
    /// </summary>
    public delegate void MoveableEntityDirectionUpdated();
    
    /// <summary>
    /// Screen units per second; a 600-unit segment at 300 takes 2 seconds.
    /// </summary>
    public float _speed = 300f;
    public Direction _direction;
    public MoveType _moveType;
    public bool _withLayerAdjust;
    /// <summary>
    /// Remaining waypoint IDs; the head is removed as its segment starts, so the point being walked
    /// to is no longer in the list.
    /// </summary>
    public List<int> _path;
    /// <summary>
    /// Index 0 is the waypoint most recently started toward and index 1 the one before; both are -1
    /// until a waypoint is taken.
    /// </summary>
    public List<int> _lastWaypointID;

	public bool _useWalkable = true;
	public bool _checkDoor;

    /// <summary>
    /// Screen-space position; set by ControlledUpdate and SetPosition(float, float) only, not by
    /// the Vector3 setters.
    /// </summary>
    public Vector2 _position;
    public MoveableEntityDirectionUpdated _entityDirectionUpdated;
    public MoveableEntity()
    {
    }

    private float _traveltime = 1;

    private Vector2 _targetPoint;
    private Vector2 _previousPoint;
    
    private bool _moving;
    
    private float _currenttime;

    private float _doorOut;
    private float _doorIn;

    /// <summary>
    /// While true, ControlledUpdate returns early and the segment timer stops advancing.
    /// </summary>
    public bool _paused;

    void Awake()
    {
        if (_path == null)
        {
            _path = new List<int>();
        }
        CreateLastList();
        _paused = false;
        
        // Each instance is added to the shared list on the singleton.
        Singleton.GetInstance()._allMoveableEntities.Add(this);

        // Door line y values in screen space, cached once here.
        _doorOut = LevelWaypointData.GetInstance().GetDoorOutY();
        _doorIn = LevelWaypointData.GetInstance().GetDoorInY();
    }

    void CreateLastList ()
    {
        if (_lastWaypointID == null || _lastWaypointID.Count <= 0)
        {
            _lastWaypointID = new List<int>();
            _lastWaypointID.Clear();
            _lastWaypointID.Add(-1);
            _lastWaypointID.Add(-1);

        }
    }

    public void GoToPoint(float screenX, float screenY)
    {
        Vector2 point = new Vector2(screenX, screenY);
        GoToPoint(point);
    }

    /// <summary>
    /// Starts from the object's transform position converted to screen space, not from _position,
    /// so a segment begins where the object is drawn.
    /// </summary>
    public void GoToPoint(Vector2 screenPosition)
    {
        _targetPoint = screenPosition;

        _moving = true;
        _previousPoint = ScreenUtils.WorldToScreen(transform.localPosition); 
        // A zero-length move gives zero travel time; the percent in ControlledUpdate then becomes
        // infinite, clamps to 1 and ends the segment on the next step.
        _traveltime = Vector2.Distance(_previousPoint, _targetPoint)/_speed;
        _currenttime = 0;

        UpdateDirection();
    }

    /// <summary>
    /// With the path cleared, reaching this point leads to the target after path if one is set, or
    /// to Stop.
    /// </summary>
    public void GoStraightToPoint(float x, float y)
    {
        _path.Clear();
        GoToPoint(x, y);
    }
    
    public void GoStraightToPoint(Vector3 worldPos)
    {
		Vector2 screenPos = ScreenUtils.WorldToScreen(worldPos);
        GoStraightToPoint(screenPos.x, screenPos.y);
    }

    /// <summary>
    /// Returns false only when the path is empty and no target after path is pending;
    /// ControlledUpdate then calls Stop.
    /// </summary>
    public bool GoToPathPoint()
    {
        if (_path.Count <= 0)
        {
            return GoToTargetAfterPath();
        }

        Vector2 p = Map.GetInstance().GetPositionFromID(_path[0]);
        if (_lastWaypointID == null || _lastWaypointID.Count <= 0)
        {
            CreateLastList();
        }
        // Shifts the history before recording the new head, keeping the last two waypoint IDs.
        _lastWaypointID[1] = _lastWaypointID[0];
        _lastWaypointID[0] = _path[0];
        _path.RemoveAt(0);
        GoToPoint(p);
        return true;
    }

    public int GetLastWaypoint()
    {
        if (_lastWaypointID.Count <= 0)
        {
            return -1;
        }

        return _lastWaypointID[0];
    }
    
    void Update()
    {
        // With controlled update on, movement advances only when other code calls ControlledUpdate
        // with its own delta.
        if (_useControlledUpdate)
        {
            return;
        }
        
        ControlledUpdate(Time.deltaTime);
    }
    
    public void ControlledUpdate(float delta)
    {
        if (!_moving || _paused)
        {
            return;
        }
        
        Vector2 lastPos = _position;
        
        _currenttime += delta;
        // Clamping stops the entity overshooting the target when the elapsed time runs past the
        // travel time.
        float movePercent = Mathf.Clamp(_currenttime/_traveltime, 0f, 1f);
        _position = Vector2.Lerp(_previousPoint, _targetPoint, movePercent);
        
        Vector3 posWorld = ScreenUtils.ScreenToWorld(_position);
        SetPosition(posWorld);

		// Open/close door
		if (_checkDoor && lastPos.y != _position.y)
		{
			// Crossing _doorOut toward lower y or _doorIn toward higher y opens the door at the
			// current y; this test runs first, so a step that opens never also closes.
			if ((lastPos.y > _doorOut && _position.y <= _doorOut) ||
			    (lastPos.y < _doorIn && _position.y >= _doorIn))
			{
				Door.GetInstance().OpenDoor(_position.y);
			}
			else if ((lastPos.y > _doorIn && _position.y <= _doorIn) ||
			         (lastPos.y < _doorOut && _position.y >= _doorOut))
			{
				// Crossing the other way, _doorIn toward lower y or _doorOut toward higher y,
				// closes the door.
				Door.GetInstance().CloseDoor();
			}
		}

        // The next segment is seeded at once and starts moving on the following step.
        if (movePercent >= 1)
        {
            if (!GoToPathPoint())
            {
                Stop();
            }
            
        }
    }
    
    public void SetPosition(Vector3 posWorld)
    {
        if (_withLayerAdjust)
        {
            // With layer adjustment z is derived from the position through ScreenUtils; otherwise
            // the object's current world-space z is reused.
            posWorld.z = ScreenUtils.GetAdjustedLayer_VectorWorld(posWorld, 0);
        }
        else
        {
            posWorld.z = gameObject.transform.position.z;
        }
        
        gameObject.transform.localPosition = posWorld;
    }

    /// <summary>
    /// Sets world position directly, with no z change and no update of _position.
    /// </summary>
    public void SetExactPosition(Vector3 posWorld)
    {
        gameObject.transform.position = posWorld;
    }

    public void SetZLayer(float z)
    {
        Vector3 posWorld = gameObject.transform.localPosition;
        posWorld.z = z;
        gameObject.transform.localPosition = posWorld;
    }

    public void SetPosition(float x, float y)
    {
        _position.x = x;
        _position.y = y;
        
        Vector3 posWorld = ScreenUtils.ScreenToWorld(x, y);
        SetPosition(posWorld);
    }
    
    public Vector2 GetPosition()
    {
        return _position;
    }

    public void UpdateDirection()
    {
        float dx = _targetPoint.x - _previousPoint.x;
        float dy = _targetPoint.y - _previousPoint.y;

        Direction tempDir = _direction;
        
        // The larger axis wins and ties go vertical: dx 3, dy -3 gives DOWN; dx 4, dy 3 gives
        // RIGHT.
        if (Mathf.Abs(dy) >= Mathf.Abs(dx))
        {
            if (dy > 0)
            {
                _direction = Direction.UP;
            }
            else
            {
                _direction = Direction.DOWN;
            }
        }
        else
        {
            if (dx > 0)
            {
                _direction = Direction.RIGHT;
            }
            else
            {
                _direction = Direction.LEFT;
            }
        }

        // Listeners hear only real changes here, whereas Stop always notifies.
        if (_entityDirectionUpdated != null && tempDir != _direction)
        {
            _entityDirectionUpdated();
        }
    }

    public void Stop()
    {   
        _moving = false;
        _direction = Direction.STOP;
        // Stopping also drops any pending target after path.
        _hasTargetAfterPath = false;

        if (_entityDirectionUpdated != null)
        {
            _entityDirectionUpdated();
        }
    }

    public bool IsMoving()
    {
        return _moving;
    }

    private bool _useControlledUpdate;
    public void SetControlledUpdate(bool newControl)
    {
        _useControlledUpdate = newControl;
    }
    
    public void SetPath(float goalX, float goalY)
    {
        Vector2 p = GetPosition();
        // Routes from the truncated screen position, cancels any target after path and starts the
        // first waypoint, replacing the current segment.
        _path = Map.GetInstance().CreateRoute((int) p.x, (int) p.y,
                                              (int) goalX, (int) goalY,
                                              _useWalkable);
        _hasTargetAfterPath = false;
        GoToPathPoint();
    }

    public void UpdatePath(int goalX, int goalY)
    {
        Vector2 p = GetPosition();
        List<int> newPath = Map.GetInstance().CreateRoute((int) p.x, (int) p.y,
                                                          goalX, goalY,
                                                          _useWalkable);
        // An empty new route leaves the current movement as it is.
        if (newPath.Count == 0)
        {
            return;
        }

        _hasTargetAfterPath = false;

        // Idle with nothing queued: adopt the route straight away.
        if (_path.Count == 0 && !_moving)
        {
            _path = newPath;
            GoToPathPoint();
            return;
        }

        bool isSame = false;
        if (_path.Count > 0 && newPath.Count > 0 )
        {
            // A matching final waypoint means the queued route already ends there, so it is kept.
            isSame = (newPath[newPath.Count-1] == _path[_path.Count-1]);
        }
        else if (_path.Count == 0 && _moving)
        {
            // On the last segment with nothing queued, compare the new route's end with the point
            // being walked to.
            Vector2 lastPathDest = Map.GetInstance().GetPositionFromID(newPath[newPath.Count-1]);
            isSame = (lastPathDest == _targetPoint);
        }

        if (isSame)
        {
            return;
        }

        // Keeps the current plan if its immediate target is nearer the goal than the new route's
        // first waypoint; squared distances order the same as real ones.
        float distCurrent = GameUtils.GetSquaredDistance(_targetPoint, new Vector2(goalX, goalY));
        float distNew = GameUtils.GetSquaredDistance(Map.GetInstance().GetPositionFromID(newPath[0]), new Vector2(goalX, goalY));
        if (distCurrent < distNew)
        {
            return;
        }

        // While moving, the new route is taken up only when the current segment ends.
        _path = newPath;

        if (!_moving)
        {
            GoToPathPoint();
        }
    }

    public void UpdatePath(GameObject targetGameojbect)
    {
        // The target's world position is converted to screen space and truncated to ints for the
        // route search.
        Vector2 screenTarget = ScreenUtils.WorldToScreen(targetGameojbect.transform.position);
        
        UpdatePath((int)screenTarget.x, (int)screenTarget.y);
    }
    
    public void SetPath(int waypointID)
    {
        Vector2 p = GetPosition();
        Vector2 p2 = Map.GetInstance().GetPositionFromID(waypointID);
        _path = Map.GetInstance().CreateRoute((int) p.x, (int) p.y,
                                              (int) p2.x, (int) p2.y,
                                              _useWalkable);
        _hasTargetAfterPath = false;
        GoToPathPoint();
    }

    public void PrintPath()
    {
        Debug.Log("Path Size" + _path.Count);
        string temp = "path: ";

        for (int i = 0; i < _path.Count; ++i)
        {
            temp += _path[i] + ", ";
        }

        Debug.Log(temp);
    }

    public void SetRandomPath()
    {
        Vector2 p = GetPosition();
        // Unlike SetPath, this leaves any pending target after path in place.
        _path = Map.GetInstance().RandomRoute((int) p.x, (int) p.y);
        GoToPathPoint();
    }
    
    // target post after path
    private Vector2 _targetAfterPath;
    /// <summary>
    /// Cleared when consumed, by Stop, by SetPath and by UpdatePath when it gets a non-empty route.
    /// </summary>
    private bool _hasTargetAfterPath;
    public void SetTargetAfterPath(float x, float y)
    {
        _targetAfterPath.x = x;
        _targetAfterPath.y = y;
        
        _hasTargetAfterPath = true;
    }
    
    public void SetTargetAfterPath(GameObject targetObject)
    {
        if (targetObject != null)
        {
            _targetAfterPath = ScreenUtils.WorldToScreen(targetObject.transform.position);
            _hasTargetAfterPath = true;
        }
        else
        {
            _hasTargetAfterPath = false;
        }
    }

    public void RemoveTargetAfterPath()
    {
        _hasTargetAfterPath = false;
    }
    
    public bool GoToTargetAfterPath()
    {
        if (_hasTargetAfterPath)
        {
            // Cleared before moving, so the straight move, which empties the path, ends in Stop
            // instead of repeating.
            _hasTargetAfterPath = false;
            GoStraightToPoint(_targetAfterPath.x, _targetAfterPath.y);
            
            return true;
        }
        else
        {
            return false;
        }
    }
}
