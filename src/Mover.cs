/*
 * Moves an object through a list of local positions at constant speed, one segment at a time,
 * keeping the z it had at Awake. StartMover jumps to that Awake position and heads for path point
 * 1, while StartMoverAt starts partway along the first segment. UpdateMovement lerps along the
 * current segment and GoToPathPoint sets up the next one, returning false past the last point. The
 * mover then stops, and with _loop set it restarts from path point 0. With
 * SetControlledUpdate(true), the frame Update does nothing and the owner calls Update(float)
 * instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class Mover : MonoBehaviour {
    public delegate void MoverEndedEvent();

    Vector3 _start;
    Vector3 _end;
    Vector3 _origPos;

    float _timer;
    float _ratio;

    bool _play;
	bool _loop;
	bool _controlledUpdate;

    float _speed = 1f;
    float _duration = 1f;

    int _pathPoint;

    List<Vector3> _path = new List<Vector3>();

    public MoverEndedEvent _moverEndEvent;

    void Awake() {
        _origPos = gameObject.transform.localPosition;
    }

    void Start() {

    }

    void Update() {
        if (!_play)
            return;
			
		if(_controlledUpdate)
			return;
		
		UpdateMovement();
    }

    public void SetSpeed(float speed) {
        _speed = speed;
    }

	public void SetLoop(bool loop)
	{
	    _loop = loop;
	}

	public void SetControlledUpdate(bool updateControl)
	{
		_controlledUpdate = updateControl;
	}
    public void SetPath(List<Vector3> path)
    {
        // The list reference is stored rather than copied, so later changes to that list change
        // the path.
        _path = path;
    }

    public int GetPathPoint() {
        return _pathPoint;
    }

    public bool Update(float delta) {
		
		Debug.Log("Updateing mover");
	
        bool disengage = false;

        if (!_play)
            return false;

        disengage = UpdateMovement();

        return disengage;
    }

    bool UpdateMovement() {
        _timer += Time.deltaTime;
        _ratio = _timer / _duration;
        bool disengage = false;

        if (_ratio >= 1f) {
            disengage = true;
            _ratio = 1f;
        }

        Vector3 pos = Vector3.Lerp(_start, _end, _ratio);
        gameObject.transform.localPosition = pos;


        if (disengage) {
            if (! GoToPathPoint(_pathPoint + 1)) {
                StopMover();

				if(_loop)
				{
					StartMoverAfterLoop();
				}
            }

            disengage = true;
        }

        return disengage;
    }

    bool GoToPathPoint(int p) {
        if (p >= _path.Count)
            return false;

        _timer = 0f;
        _pathPoint = p;
        // Each segment starts from where the object is now, not from the previous path point.
        _start = gameObject.transform.localPosition;
		_end = _path[_pathPoint];

		_start.z = _origPos.z;
		_end.z = _origPos.z;
        // Segment time is length over speed: 2 units at speed 4 take 0.5 seconds.
        _duration = Vector3.Distance(_start, _end) / _speed;

        return true;
    }

    public void Reset() {
        gameObject.transform.localPosition = this._origPos;
        _timer = 0f;
        _play = false;
        _pathPoint = 0;
		Debug.Log ("MOVER RESET HERE");
    }

    public void StartMover() {
        _play = true;
        _timer = 0f;
        _pathPoint = 0;
        gameObject.transform.localPosition = _origPos;
        GoToPathPoint(_pathPoint + 1);
    }

	public void StartMoverAt(float ratio) {
		
		if(ratio < 0f)
		{
			ratio = 0f;	
		}
		
		if(ratio > 1f)
		{
			ratio = 1f;	
		}
		 // This requires at least two path points.
		 _pathPoint = 1;
		_start = _path[0];
		_end = _path[1];
		
		_start.z = _origPos.z;
		_end.z = _origPos.z;
		
		_duration = Vector3.Distance(_start, _end)/_speed;

		_play = true;
		// Setting _timer to the same share of the segment time keeps UpdateMovement in step: ratio
		// 0.25 on a 2-second segment starts at 0.5 s.
		_timer = ratio*_duration;
		_ratio = ratio;
		
		Vector3 pos = Vector3.Lerp(_start, _end, _ratio);
		
		gameObject.transform.localPosition = pos;
	}

	public void StartMoverAfterLoop()
	{	
		_play = true;
        _timer = 0f;
        _pathPoint = 0;
        gameObject.transform.localPosition = _path[_pathPoint];
        GoToPathPoint(_pathPoint + 1);
	}
	
    public void StopMover() {
        _play = false;
    }

    public void StopAndReset() {
        StopMover();
        Reset();
    }
}
