/*
 * Moves a GMSprite along a straight line from start to end over totaltime seconds, shifted by a
 * random offset and _offset, and fades its alpha within configurable ratio windows. At the end of
 * a run it either loops, optionally swapping the ends and flipping the sprite, or bounces a set
 * number of times, or it stops and invokes a callback by name through reflection. It registers
 * itself in Singleton's _interpolationList on Start.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

public class PointInterpolate : MonoBehaviour,Interpolate {
    private float totaltime = 1.0f;
    private object _parent;
    private string _callback;
    private object[] _param;

    private GMSprite sprcopy;
    private Vector2 startpt;
    private Vector2 endpt;
    private Vector2 currentPosition;
    private float polled = 0;
    public bool _update = false;
    public bool toCenter = false;

    /// <summary>
    /// Fade-in window in ratio units: alpha rises from 0 to 1 while the ratio lies strictly between
    /// fadeInAt and fadeInAtTill. The equal defaults leave it inactive.
    /// </summary>
    public float fadeInAt = 0;
    public float fadeInAtTill = 0;


    /// <summary>
    /// Fade-out window in the same units, where alpha falls from 1 to 0. The defaults of 1 and 1
    /// leave it inactive.
    /// </summary>
    public float fadeOutAt = 1.0f;
    public float fadeOutAtTill = 1.0f;

    /// <summary>
    /// Set when SetCallback receives the same parent again, so the next callback keeps _parent
    /// instead of clearing it.
    /// </summary>
    private bool reused = false;

    public bool _loop = false;
    public int _bounceCount = 0;
    public bool _keepVisible = false;
    public bool _reverseAfterLoop = false;
    /// <summary>
    /// Bounds for the random _randomize values, drawn anew on each reversed loop or bounce.
    /// </summary>
    public Vector2 _randomizeRange;
    public Vector2 _randomize;
    public bool _flipNeeded = false;
    public bool _layeringNeeded = false;

    private bool _stopfade = false;

    private Vector2 _interpolatingStart;
    private Vector2 _interpolatingEnd;
    private Vector2 returnVec = new Vector2(0, 0);

    public Vector2 _offset = new Vector2(0,0);
    void Start()
    {
        useGUILayout = false;
        Singleton.GetInstance()._interpolationList.Add(this);
    }

  

    /// <summary>
    /// Reuses the sprite from an earlier Initialize; sprcopy must already be set.
    /// </summary>
    public void ReInitialize(Vector2 start, Vector2 end, float time)
    {
        polled = 0;
        _update = true;
        totaltime = time;
        startpt = start;
        endpt = end;
        sprcopy.SetVisible(true);
        _offset = new Vector2(0, 0);
    }
    public void Initialize(Vector2 start, Vector2 end, float time, GMSprite p)
    {
        polled = 0;
        _update = true;
        totaltime = time;
        startpt = start;
        endpt = end;
        sprcopy = p;
        sprcopy.SetVisible(true);
        _offset = new Vector2(0, 0);
    }

    public void Reset()
    {
        _update = true;
        polled = 0;
        sprcopy.SetVisible(true);
    }

    /// <summary>
    /// The next Update adds deltaTime on top of totaltime, so the end-of-run branch runs: loop,
    /// bounce or callback.
    /// </summary>
    public void Finish()
    {
        polled = totaltime;
    }
    
	public void ForceUpdate()
	{
		Update();
	}
	
	public float GetRatio()
	{
		float ratio = polled / totaltime;
		return ratio;		
	}
	
    void Update()
    {
        if (!_update)
        {
            return;
        }
        polled += Time.deltaTime;

        float ratio = polled / totaltime;
        if (ratio >= 1.0f)
        {
            if(sprcopy != null)
            {
                sprcopy.SetVisible(_keepVisible);
            }


            if (_loop)
            {
                Reset();
                if (_reverseAfterLoop)
                {
                    var temp = startpt;
                    startpt = endpt;
                    endpt = temp;

                    FlipHorizontally();
                    _randomize.y = Random.Range(-_randomizeRange.y, _randomizeRange.y);
                    _randomize.x = Random.Range(-_randomizeRange.x, _randomizeRange.x);
                }
                return;
            }
            else if (_bounceCount > 0)
            {
                _bounceCount--;
                // Stops the fade-in from replaying on every bounce. Nothing here resets it.
                _stopfade = true;
                Reset();

                if (_reverseAfterLoop)
                {
                    // With start y 0 and end y 100, the first bounce swaps the ends to 100 and 0.
                    // At the next end, d is 60; after the swap the start is below the end, so that
                    // leg uses 40% of the time and ends at y 60.
                    float d = -1 * (endpt.y - startpt.y) * 0.6f;
                    var temp = startpt;
                    startpt = endpt;
                    endpt = temp;
                    if (startpt.y < endpt.y)
                    {
                        totaltime *= 0.4f;
                        endpt.y = startpt.y + d;
                    }
                    _randomize.y = Random.Range(-_randomizeRange.y, _randomizeRange.y);
                    _randomize.x = Random.Range(-_randomizeRange.x, _randomizeRange.x);
                }
                return;
            }

            // Clamping the ratio to 1 puts the sprite exactly on the end point before the
            // callback.
            _update = false;
            ratio = 1;

        
            ProcessCallBack();
        }

        if (!_stopfade)
        {
            if ((ratio > fadeInAt) && (ratio < fadeInAtTill))
            {
                float fadeintime = fadeInAtTill - fadeInAt;
                float fadeinpolled = ratio - fadeInAt;
                float faderatio = fadeinpolled / fadeintime;
                sprcopy.SetAlpha(faderatio);
            }
        }

        if (!_keepVisible)
        {
            if ((ratio > fadeOutAt) && (ratio < fadeOutAtTill))
            {
                float fadeintime = fadeOutAtTill - fadeOutAt;
                float fadeinpolled = ratio - fadeOutAt;
                float faderatio = fadeinpolled / fadeintime;
                sprcopy.SetAlpha(1 - faderatio);
            }
        }

        this.Interpolate(ratio, sprcopy);
    }

    public void FlipHorizontally()
    {
        if (_flipNeeded)
        {
            sprcopy.FlipX();
        }
    }

    public void Interpolate(float ratio,GMSprite spr)
    {

        // The random offset shifts both ends equally, so the path keeps its direction and length.
        _interpolatingStart.x = startpt.x + _randomize.x;
        _interpolatingStart.y = startpt.y + _randomize.y;

        _interpolatingEnd.x = endpt.x + _randomize.x;
        _interpolatingEnd.y = endpt.y + _randomize.y;
        currentPosition = Vector2.Lerp(_interpolatingStart, _interpolatingEnd, ratio);

        spr.SetPosition(currentPosition.x + _offset.x, currentPosition.y + _offset.y);
        returnVec.x = currentPosition.x+_offset.x;
        returnVec.y = currentPosition.y + _offset.y;
    }

    public void ProcessCallBack()
    {
        if (_parent == null)
        {
            return;
        }
        sprcopy.SetVisible(_keepVisible);
        MethodInfo methodInfo = _parent.GetType().GetMethod(_callback);
        if (methodInfo != null)
        {
            methodInfo.Invoke(_parent, _param);
        }
        if (!reused)
        {
            _parent = null;
        }
        reused = false;
    }

    public void SetCallback(object parent, string callbackfunction, object[] param)
    {
        if (_parent == parent)
        {
            reused = true;
        }
        _param = param;
        _parent = parent;
        _callback = callbackfunction;
    }

    /// <summary>
    /// Adds to the stored endpoints rather than to _offset, so repeated calls accumulate.
    /// </summary>
    public void SetOffset(float x, float y)
    {
        Vector2 temp = new Vector2(x, y);
        startpt += temp;
        endpt += temp;
        currentPosition += temp;
    }


    public Vector2 GetStart()
    {
        return startpt;
    }

    void OnDisable()
    {
        // Unregisters only when the GameObject itself is inactive, not when just this component is
        // disabled.
        if (!gameObject.activeSelf)
            Singleton.GetInstance()._interpolationList.Remove(this);
    }

}
