/*
 * Counts down once started, subtracting frame time each Update. At zero it calls a named public
 * method on a parent object by reflection, then may destroy the timer's GameObject. Initialize
 * must precede StartTimer, and each timer joins a shared list on Start and leaves it when
 * destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

public class Countdowntimer : MonoBehaviour
{
	public float _countdown;
	private float _total;
	public bool _destroy = true;
	public bool _allowPause = true;

	private string _callbackFunction;
	private object _parent;
	private GameObject _gameobject;
	private bool _active = false;
	private object[] _parameters;

	private bool _pause;

	void Start ()
	{
		this.useGUILayout = false;
		
		Singleton.GetInstance()._countdowntimerList.Add(this);
	}


	public void Initialize (float time, string cback, GameObject timergameobject, object parent, object[] param=null)
	{
		_total = time;
		_countdown = time;
		_parameters = param;
		_callbackFunction = cback;
		_parent = parent;
		_gameobject = timergameobject;
	}

	public void StartTimer()
	{
		_active = true;
	}

	public bool IsActive()
	{
		return _active;
	}

	public void Pause (bool value)
	{
		if (_allowPause)
			_pause = value;
	}

	void Update()
	{
		if (!_active) return;
		// A pause freezes the remaining time, and Pause ignores requests when _allowPause is
		// false.
		if (_pause) return;
		

		_countdown -= Time.deltaTime;

		if (_countdown <= 0)
		{
			_active = false;
			InvokeCallBack();
		}
	}

	public void InvokeCallBack()
	{
		// GetMethod matches a public method by name only. If none is found the callback is
		// skipped, but destruction still follows.
		MethodInfo methodinfo = _parent.GetType().GetMethod(_callbackFunction);
		if(methodinfo != null)
			methodinfo.Invoke(_parent, _parameters);

		DestroyThis();
	}

	public void DestroyThis()
	{
		// With _destroy false, the timer stays in the shared list and its GameObject survives.
		if (!_destroy)
			return;
        Singleton.GetInstance()._countdowntimerList.Remove(this);
		UnityEngine.GameObject.DestroyImmediate(_gameobject);
	}

	public float GetTimeRatio()
	{
		// Falls from 1 at the start to 0 or slightly below at expiry, because the last frame's
		// delta can overshoot.
		return _countdown / _total;
	}
}
