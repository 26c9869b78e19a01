/*
 * Animates a crate through a life cycle driven by CrateState. StartCrate flies it along a
 * five-point arc, it wobbles in place while idle, and OpenCover lifts its cover before the object
 * is hidden. Update passes each frame to one of three per-state routines. These share _timer,
 * _duration, _ratio, _start and _end as the current interpolation, so each state change re-seeds
 * those fields. The shadow is shown only while idle, and clicks register on the body only while
 * idle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Crate : MonoBehaviour
{      
    public CrateState _state;

    public GMSprite _shadow;

    private GMSprite _cover;
    private GMSprite _box;
    
    // enter movement
    private float _speed = 1.5f;
    
    /// <summary>
    /// Seconds elapsed in the current interpolation; reset when a path segment, idle phase or cover
    /// lift begins.
    /// </summary>
    private float _timer;

    private List<Vector3> _path = new List<Vector3>();
    private int _pathPoint;

    private float _ratio;
    
    private Vector3 _start;
    private Vector3 _end;
    /// <summary>
    /// Local position captured in Awake; the idle bob rises from and returns to this point, not the
    /// end of the entry path.
    /// </summary>
    private Vector3 _origPos;

    /// <summary>
    /// Length in seconds of the current interpolation; for path segments it is distance divided by
    /// _speed, so a 0.3-unit segment takes 0.2 seconds.
    /// </summary>
    private float _duration = 1f;
    
    // idle rotation
    private float _rotDuration = 1f;
    private float _rotTimer;
    /// <summary>
    /// Idle phase: 0 waits, 1 to 3 are the three rotation swings during the rise, 4 is the drop
    /// back; see StartRotations.
    /// </summary>
    private int _idleState;
    
    private float _rotStart;
    private float _rotEnd;

    private Vector3 _origBoxPos;
    private Vector3 _origCoverPos;
    
    // Use this for initialization
    void Awake ()
    {
        Transform t = gameObject.transform.FindChild("crate_cover");
        Transform t2 = gameObject.transform.FindChild("crate_body");

        if (t == null || t2 == null)
        {
            Debug.LogError("Cannot find crate_cover or crate_body");
        }

        _cover = t.gameObject.GetComponent<GMSprite>();
        _box = t2.gameObject.GetComponent<GMSprite>();

        _box.SetHitIncrease(1);

        // Saved so SetState(ENTERING) can put the cover back after an earlier OpenCover lifted it.
        _origBoxPos = _box.GetGameObject().transform.localPosition;
        _origCoverPos = _cover.GetGameObject().transform.localPosition;

        _origPos = gameObject.transform.localPosition;

        // HIDDEN deactivates the object, so Update does not run until StartCrate activates it
        // through the ENTERING state.
        SetState(CrateState.HIDDEN);
    }
    
	void Start () 
    {
	}

    void Update()
    {   
        if (_state == CrateState.ENTERING)
        {
            UpdateMovement();
        }
        else if (_state == CrateState.IDLE)
        {
            UpdateIdle();
        }
        else
        {
            // Handles LEAVING and HIDDEN alike; once HIDDEN the object is deactivated, which stops
            // Unity calling Update.
            UpdateCover();
        }
    }

    void UpdateMovement()
    {
        _timer += Time.deltaTime;

        // The first segment from StartCrate has zero length and zero duration, so this division
        // gives infinity, which clamps to 1 and advances at once.
        _ratio = _timer / _duration;
        if(_ratio > 1f)
        {
            _ratio = 1f;
        }

        Vector3 pos = Vector3.Lerp(_start, _end, _ratio);
        gameObject.transform.localPosition = pos;
        
        if (_ratio >= 1f)
        {
            // Chains into the next path point from the current position; past the last point
            // GoToPathPoint returns false and the crate goes idle.
            if(!GoToPathPoint(_pathPoint + 1))
            {
                SetState(CrateState.IDLE);
            }
        }

        // Refreshes the body sprite's hit box after the move, since MouseDown tests against it.
        _box.UpdateHitBox();
    }

    void UpdateIdle()
    {
        _timer += Time.deltaTime;
        if (_idleState == 0)
        {
            // Phase 0 only waits out the random pause set by the default branch of StartRotations.
            if (_timer >= _duration)
            {
                _idleState++;
                StartRotations();
            }
        }
        else
        {
            // During phases 1 to 3 the crate rises 0.025 over 0.35 seconds; in phase 4 it falls
            // back over 0.2 seconds.
            _ratio = _timer / _duration;
            if (_ratio > 1f)
            {
                _ratio = 1f;
            }
            Vector3 pos = Vector3.Lerp(_start, _end, _ratio);
            gameObject.transform.localPosition = pos;

            if (_idleState < 4)
            {
                _rotTimer += Time.deltaTime;

                // Each swing has its own timer: 0.0875, 0.175 and 0.0875 seconds for phases 1, 2
                // and 3, together the 0.35-second rise.
                float rotPer = _rotTimer / _rotDuration;
                if (rotPer > 1f)
                {
                    rotPer = 1f;
                }

                float rot = Mathf.Lerp(_rotStart, _rotEnd, rotPer);
                gameObject.transform.localRotation = Quaternion.AngleAxis(rot, new Vector3(0, 0, 1));

                if (rotPer >= 1f)
                {
                    _idleState++;
                    StartRotations();
                }
            }
            else
            {
                // Resetting to phase 0 sends StartRotations to its default branch, which picks a
                // fresh random pause.
                if (_ratio >= 1)
                {
                    _idleState = 0;
                    StartRotations();
                }
            }
        }

        _box.UpdateHitBox();
    }

    void UpdateCover()
    {
        _timer += Time.deltaTime;
        _ratio = _timer / _duration;
        if(_ratio > 1f)
        {
            _ratio = 1f;

            // The lerp below still runs this frame with ratio 1, leaving the cover at its raised
            // end.
            SetState(CrateState.HIDDEN);
        }

        Vector3 pos = Vector3.Lerp(_start, _end, _ratio);
        _cover.GetGameObject().transform.localPosition = pos;
    }

    void StartRotations()
    {
        // Tilt in degrees around z and bob height in local units.
        float rotMag = 20;
        float yMag = 0.025f;

        _rotTimer = 0f;

        if (_idleState == 1)
        {
            _rotStart = 0;
            _rotEnd = rotMag;
            _start = _origPos;
            _end = _origPos;
            _end.y += yMag;
            _duration = 0.35f;
            // Swings take 0.25, 0.5 and 0.25 of the rise duration, so all three fit inside it.
            _rotDuration = 0.25f * _duration;
            _timer = 0;
        }
        else if (_idleState == 2)
        {
            _rotStart = rotMag;
            _rotEnd = -rotMag;
            _rotDuration = 0.5f * _duration;
        }
        else if (_idleState == 3)
        {
            _rotStart = -rotMag;
            _rotEnd = 0f;
            _rotDuration = 0.25f * _duration;
        }
        else if (_idleState == 4)
        {
            // Starts the drop from where the rise ended back to _origPos; rotation is already back
            // at zero after phase 3.
            _timer = 0;

            _rotStart = 0f;
            _rotEnd = 0f;
            _start = _end;
            _end = _origPos;
            _duration = 0.2f;
        }
        else
        {
            _timer = 0f;
            gameObject.transform.localRotation = Quaternion.AngleAxis(0f, new Vector3(0, 0, 1));
            _idleState = 0;
            _rotStart = 0f;
            _rotEnd = 0f;
            _start = _origPos;
            _end = _origPos;
            // Random.value lies in [0, 1], so the pause before the next wobble lasts 0.25 to 1.25
            // seconds.
            _duration = 0.25f + UnityEngine.Random.value;
        }
    }

    public void StartCrate(Vector3 startPos, Vector3 endPos)
    {
        // Both ends sit on z -0.2, and GoToPathPoint copies the end's z onto the start, so the
        // crate stays on that plane.
        startPos.z = -0.2f;
        endPos.z = -0.2f;
        
        gameObject.transform.localPosition = startPos;

        // Four straight segments through quarter points of a triangle whose apex is 0.2 above the
        // midpoint; from (0,0) to (1,0) the points are (0,0), (0.25,0.1), (0.5,0.2), (0.75,0.1),
        // (1,0).
        Vector3 peak = (startPos + endPos)/2;
        peak.y += 0.2f;

        _path.Clear();
        _path.Add(startPos);        
        _path.Add((startPos + peak)/2);
        _path.Add(peak);
        _path.Add((peak + endPos)/2);
        _path.Add(endPos);

        _pathPoint = 0;
        _ratio = 0;
        // Point 0 equals the start position, so this first segment is empty and the crate moves on
        // to point 1 on its first update.
        GoToPathPoint(_pathPoint);

        // ENTERING also restores body and cover to their saved positions and activates the object.
        SetState(CrateState.ENTERING);

        if (_shadow != null)
        {   
            _shadow.SetVisible(false);
        }

    }

    /// <summary>
    /// Returns false without changing state when p is past the end; otherwise starts from the
    /// current position so segments chain without jumps.
    /// </summary>
    bool GoToPathPoint(int p)
    {
        if (p >= _path.Count)
        {
            return false;
        }

        _timer = 0f;

        _pathPoint = p;
        _start = gameObject.transform.localPosition;
        _end = _path[_pathPoint];
        _start.z = _end.z;
        _duration = Vector3.Distance(_start, _end)/_speed;
        return true;
    }

    public void SetState(CrateState newState)
    {
        _state = newState;

        switch(newState)
        {
        case CrateState.ENTERING:
            _box.GetGameObject().transform.localPosition = _origBoxPos;
            _cover.GetGameObject().transform.localPosition = _origCoverPos;
            gameObject.SetActive(true);
            break;
        case CrateState.IDLE:
            // Entering IDLE restarts the wobble cycle with a random pause.
            _timer = 0;
            _idleState = 0;
            StartRotations();

            if (_shadow != null)
            {
                _shadow.SetVisible(true);
            }
            break;
        // No setup here; OpenCover seeds the cover-lift interpolation after this call.
        case CrateState.LEAVING:
            break;
        default:
            gameObject.SetActive(false);

            if (_shadow != null)
            {
                _shadow.SetVisible(false);
            }
            break;
        }
    }

    /// <summary>
    /// Only an idle crate can be hit, so one still flying in or already opening is ignored.
    /// </summary>
    public bool MouseDown(float x, float y)
    {
        if (_state != CrateState.IDLE)
        {
            return false;
        }

        return _box.HitTest(x, y);
    }

    /// <summary>
    /// Ignored unless idle, so repeated calls during the lift do not replay the sound or trigger
    /// the achievement.
    /// </summary>
    public void OpenCover()
    {
        if (_state != CrateState.IDLE)
        {
            return;
        }
        AppManager.GetInstance().PlaySFX("crate_pick", false);

        AchievementManager.GetInstance().Trigger(AchievementTriggerType.POW_CRATE_OPEN);

        SetState(CrateState.LEAVING);

        _timer = 0;
        _duration = 0.25f;
        // The cover rises 0.2 above its current local position over 0.25 seconds, after which
        // UpdateCover hides the crate.
        _start = _cover.GetGameObject().transform.localPosition;
        _end = _start;
        _end.y += 0.2f;
    }
}
