/*
 * Runs one step of a cutscene frame on a sprite. MOVE interpolates between the two positions,
 * STILL places the sprite and changes its alpha after _timer seconds, and FADE fades it over
 * _timer seconds. Each type ends by calling DoCallBack, which clears _inPlay and has the parent
 * frame Play again.
 */
using System;
using UnityEngine;

class CutsceneTransition
{
	public cutsceneTransitions _type;
	public Vector2 _startposition;
	public Vector2 _endposition;
	public Vector2 _alphastart;
	public float _timer;
	public bool _loop;
	public GMSprite _spr;
	private CutSceneFrame _parent;
	public bool _inPlay;

	public void process(CutSceneFrame parent)
	{
		_parent = parent;
		_inPlay = true;
		switch (_type)
		{
		case cutsceneTransitions.MOVE:
			processMove ();
			break;
		case cutsceneTransitions.STILL:
			processStill();
			break;
		case cutsceneTransitions.FADE:
			processFade ();
			break;
		}

	}

	private void processMove()
	{
		Assertion.AssertNotNull (_spr, "expecting image");
		PointInterpolate temp = _spr.GetGameObject().GetComponent<PointInterpolate>();
		UnityEngine.Object.Destroy (temp);

		temp = _spr.GetGameObject ().AddComponent<PointInterpolate>();
		temp.Initialize(_startposition, _endposition, _timer, _spr); 
		temp.SetCallback (this, "DoCallBack", null);
	}
	private void processStill()
	{
		Assertion.AssertNotNull (_spr, "sprite null");
		_spr.SetPosition(_startposition.x, _startposition.y);
		_spr.SetVisible(true);
		// _alphastart packs two alphas: x is applied now and y after _timer seconds. For example,
		// (1, 0) shows the sprite and then hides it.
		_spr.SetAlpha(_alphastart.x);
		GameObject temp = new GameObject();
		temp.name = "timer still image";
		Countdowntimer com = temp.AddComponent<Countdowntimer>();
		com.Initialize( _timer, "SetAlpha", temp, _spr, new object[]{ _alphastart.y});
		com.StartTimer ();

		GameObject temp2 = new GameObject();
		temp2.name = "timer still image callback timer";
		Countdowntimer com2 = temp2.AddComponent<Countdowntimer>();
		// A second countdown of the same length triggers the callback.
		com2.Initialize( _timer, "DoCallBack", temp2, this, null);
		com2.StartTimer ();

	}
	private void processFade()
	{
		Assertion.AssertNotNull (_spr, "expecting image");
		_spr.SetVisible(true);
		_spr.SetAlpha(_alphastart.x);
		Fadeout fade = _spr.GetGameObject().AddComponent<Fadeout>();
		fade.Initialize(_spr, 0);
		// Only the starting alpha picks the value of fading: any start above 0 sets it true, and 0
		// sets it false.
		fade.fading = _alphastart.x > 0 ? true : false;
		fade._maxtimer = _timer;
		fade.SetCallback (this, "DoCallBack", null);
	}

	public void DoCallBack()
	{
		_inPlay = false;
		_parent.Play ();
	}
}
