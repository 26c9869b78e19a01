// Stand-in for iTween's iTweenEvent component (iTween Visual Editor): moves or scales its object.
using System;
using System.Collections.Generic;
using UnityEngine;

// Play() waits delay, then eases linearly over Values["time"] (default 1 s): MoveTo to
// Values["position"] or to "x"/"y"/"z" in world space, ScaleTo to "scale" or "x"/"y"/"z", PunchScale
// by "amount" or "x"/"y"/"z" and back. At the end it sends Values["oncomplete"] to the
// "oncompletetarget" GameObject, else to its own object. A new Play replaces a running tween.
public class iTweenEvent : MonoBehaviour
{
	public enum TweenType
	{
		MoveTo,
		ScaleTo,
		PunchScale
	}

	public TweenType type = TweenType.MoveTo;
	public float delay;
	public Dictionary<string, object> Values = new Dictionary<string, object>();

	private Dictionary<string, object> _args;
	private TweenType _type;
	private float _wait;
	private float _time;
	private float _elapsed;
	private bool _started;
	private Vector3 _from;
	private Vector3 _to;

	public void Play()
	{
		_args = new Dictionary<string, object>(Values);
		_type = type;
		_wait = delay;
		_time = Number("time", 1f);
		_elapsed = 0f;
		_started = false;
	}

	void Update()
	{
		if (_args == null) return;
		if (!_started)
		{
			_wait -= Time.deltaTime;
			if (_wait > 0f) return;
			Begin();
		}
		_elapsed += Time.deltaTime;
		float t = _time <= 0f ? 1f : Mathf.Clamp01(_elapsed / _time);
		switch (_type)
		{
		case TweenType.MoveTo:
			transform.position = Vector3.Lerp(_from, _to, t);
			break;
		case TweenType.ScaleTo:
			transform.localScale = Vector3.Lerp(_from, _to, t);
			break;
		case TweenType.PunchScale:
			// One shake that dies away, back at the start scale when t is 1.
			transform.localScale = _from + _to * (Mathf.Sin(t * Mathf.PI * 4f) * (1f - t));
			break;
		}
		if (t >= 1f) Complete();
	}

	private void Begin()
	{
		_started = true;
		switch (_type)
		{
		case TweenType.MoveTo:
			_from = transform.position;
			_to = Target("position", _from);
			break;
		case TweenType.ScaleTo:
			_from = transform.localScale;
			_to = Target("scale", _from);
			break;
		case TweenType.PunchScale:
			_from = transform.localScale;
			_to = Target("amount", Vector3.zero);
			break;
		}
	}

	private void Complete()
	{
		Dictionary<string, object> args = _args;
		_args = null;
		object method;
		if (!args.TryGetValue("oncomplete", out method) || method == null) return;
		object target;
		GameObject receiver = args.TryGetValue("oncompletetarget", out target) && target is GameObject ? (GameObject)target : gameObject;
		receiver.SendMessage((string)method, SendMessageOptions.DontRequireReceiver);
	}

	// The vector named by key, else the start value with "x"/"y"/"z" put in.
	private Vector3 Target(string key, Vector3 start)
	{
		object value;
		if (_args.TryGetValue(key, out value) && value is Vector3) return (Vector3)value;
		return new Vector3(Number("x", start.x), Number("y", start.y), Number("z", start.z));
	}

	private float Number(string key, float fallback)
	{
		object value;
		if (_args.TryGetValue(key, out value) && value != null && !(value is string)) return Convert.ToSingle(value);
		return fallback;
	}
}
