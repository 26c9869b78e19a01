/*
 * Fades one or more GMSprite or GMText objects linearly over _maxtimer seconds after an optional
 * delay. The fade goes out when fading is true and in otherwise. When it completes and
 * _destroyAfter is set, it invokes a callback by method name through reflection and removes itself
 * at once. Text alpha is scaled by half, so fully shown text reaches 0.5.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

class Fadeout : MonoBehaviour
{
    public float _maxtimer = 1.0f;
    /// <summary>
    /// Seconds elapsed since the fade began, after the delay.
    /// </summary>
    public float _polled = 0;
    private float alpha;
    public bool fading = true;
    private float _delaybeforestart = 0;

    private GMSprite sprite;
    private List<GMSprite> sprites;
    private GMText gmText;
    private List<GMText> gmtexts;

    private object _parent;
    private string _callback;
    private object[] _param;
    public bool _destroyAfter = true;
    public void Initialize(GMSprite spr, float delay = 0)
    {
        sprite = spr;
        _polled = 0;
        _delaybeforestart = delay;

    }

    public void Initialize(List<GMSprite> sprlist, float delay = 0)
    {
        sprites = sprlist;
        _delaybeforestart = delay;
        _polled = 0;
        // With a delay, the list overload sets the sprites fully opaque so they stay visible while
        // waiting; the other overloads leave alpha alone.
        if (delay > 0)
        {
            alpha = 1;
            foreach (var spr in sprites)
            {
                spr.SetAlpha(alpha);
            }
        }
    }

    public void InitializeAText(GMText text)
    {
        gmText = text;
        _polled = 0;
    }

    public void InitializeAText(List<GMText> textlist)
    {
        gmtexts = textlist;
        _polled = 0;
    }

	public void ForceUpdate()
	{
		// Runs one frame step and then zeroes _polled, so the fade afterwards starts again from
		// the beginning.
		Update();
		_polled = 0;
	}
	
    void Update()
    {
        if (_delaybeforestart > 0)
        {
            _delaybeforestart -= Time.deltaTime;
            return;
        }

        if (_polled >= _maxtimer)
        {
            return;
        }
        _polled += Time.deltaTime;
        // With _maxtimer 1 and _polled 0.25 while fading, ratio is 0.25 and alpha is 0.75.
        float ratio = _polled / _maxtimer;
        if (ratio >= 1.0f)
        {
            ratio = 1;
        }
        if (fading)
        {
            alpha = 1 - ratio;
        }
        else
        {
            alpha = ratio;
        }

        if (sprite != null)
        {
            sprite.SetAlpha(alpha);
        }
        if (sprites != null)
        {
            foreach (var spr in sprites)
            {
                spr.SetAlpha(alpha);
            }
        }
        if (gmText != null)
        {
            Color c = gmText.color;
            c.a = alpha * 0.5f;
            gmText.color = c;
        }

        if (gmtexts != null)
        {
            foreach (var c1 in gmtexts)
            {
                Color c = c1.color;
                c.a = alpha * 0.5f;
                c1.color = c;
            }
        }

        // The clamp above makes ratio exactly 1 on the final frame, and the callback runs before
        // the component is destroyed.
        if (ratio == 1 && _destroyAfter)
        {
            ProcessCallBack();
            DestroyImmediate(this);
        }
    }

    /// <summary>
    /// Looks up a public method by name on the parent. _parent is cleared afterwards, so the
    /// callback runs at most once per SetCallback.
    /// </summary>
    public void ProcessCallBack()
    {
        if (_parent == null)
        {
            return;
        }
        MethodInfo methodInfo = _parent.GetType().GetMethod(_callback);
        if (methodInfo != null)
        {
            methodInfo.Invoke(_parent, _param);
        }
        _parent = null;
    }

    /// <summary>
    /// A null param invokes the method with no arguments.
    /// </summary>
    public void SetCallback(object parent, string callbackfunction, object[] param = null)
    {
        _param = param;
        _parent = parent;
        _callback = callbackfunction;
    }
}
