/*
 * Holds one timed text line. process shows the text and starts a countdown that, after _timer
 * seconds, calls the parent's TriggerPause by reflection with this line's index. FadeMe fades the
 * text out and then calls the parent's NextText.
 */
using System;
using UnityEngine;
using System.Reflection;

class CutsceneText
{
	public GMText _text;
	public float _timer;
	public float _showAt;
	public bool _played;
	private int _index = -1;
	private System.Object _parent;

	public void process(System.Object parent,  int index)
	{
		_played = true;
		Debug.Log ("PROCESSING TEXT");
		_text.SetVisible (true);
		GameObject temp = new GameObject();
		temp.name = "text timer before fade";
		Countdowntimer countdown = temp.AddComponent<Countdowntimer>();
		countdown.Initialize(_timer, "ShowContinue", temp, this, null);
		countdown.StartTimer ();
		_index = index;
		_parent = parent;
	}

	public void ShowContinue()
	{
		// Looked up by name, so a parent without a public TriggerPause method is skipped without
		// error.
		MethodInfo info= _parent.GetType().GetMethod("TriggerPause");
		object[] args = new object[]{ _index};
		if (info != null)
		{
			info.Invoke(_parent, args);
		}
	}

	public void FadeMe()
	{
		Fadeout fade = _text.GetGameObject () .AddComponent<Fadeout>();
		fade.InitializeAText(_text);
		fade._maxtimer = .5f;
		if (_parent != null)
		{
			fade.SetCallback(_parent, "NextText", null);
		}
	}
}
