/*
 * Maps a knob sprite's horizontal world position along a background bar to a 0–1 volume for music
 * or sound effects. SetSprites must run before anything else, because it records the bar center
 * and width. The mouse handlers then drag the knob, and each move recomputes the value and pushes
 * it to the app manager as a temporary volume.
 */
using UnityEngine;

////////////////////////////////////////////////////////////
//
// Slider
//
// Slider control handler
//
////////////////////////////////////////////////////////////

public class Slider
{
	public Vector3 _bgPos;
	public GMSprite _knob;
	public float _value;
	public float _width;
	public VolumeType _type;
	public bool _held;

	public Slider (VolumeType type)
	{
		_type = type;
		_value = 0.33f;
		_held = false;
	}

	public void SetSprites (GMSprite bg, GMSprite knob, float offset = 0)
	{
		_bgPos = bg.transform.position;
		
		_knob = knob;
		_knob.SetHitBox();
		bg.SetHitBox ();
		
		_width = ScreenUtils.ScreenDistanceToWorld (bg._pixelSize.x);		
		// The offset trims both ends, so the usable track is narrower than the bar image by twice
		// the offset.
		_width -= 2 * offset;
		
		UpdateValue ();
	}

	public void UpdateValue ()
	{
		Vector3 pos = _knob.transform.position;
		// For example, with the bar centered at 0 and width 4, a knob at x 1 gives (1 - (-2)) / 4
		// = 0.75, and positions outside the track clamp to 0 or 1.
		_value = (pos.x - (_bgPos.x - _width / 2)) / _width;
		_value = Mathf.Clamp (_value, 0, 1);

		if (_type == VolumeType.MUSIC)
			AppManager.GetInstance ().SetTemporaryBGMVolume (_value);
		else 
			AppManager.GetInstance ().SetTemporarySFXVolume (_value);
	}

	public void SetValue (float val)
	{
		val = Mathf.Clamp (val, 0, 1);
		_value = val;

		Vector3 pos = _knob.transform.position;
		// Unlike UpdateValue, this moves the knob but sends no volume to the app manager.
		pos.x = _bgPos.x - _width / 2 + val * _width;
		_knob.transform.position = pos;
		_knob.UpdateHitBox ();	
	}

	public void SetPosition (float x)
	{
		float wx = ScreenUtils.ScreenToWorldX (x);

		float bgMin = _bgPos.x - _width / 2;
		float bgMax = _bgPos.x + _width / 2;

		wx = Mathf.Clamp (wx, bgMin, bgMax);

		Vector3 pos = _knob.transform.position;
		pos.x = wx;
		_knob.transform.position = pos;
		_knob.UpdateHitBox ();	
		
		UpdateValue ();
	}

	public void MouseDown (float x, float y)
	{		
		// Only a press on the knob itself starts a drag. Presses elsewhere on the bar are ignored.
		if (_knob.HitTest (x, y))
		{
			_held = true;
			SetPosition (x);
			AppManager.GetInstance().PlaySFX("button_click");
		}
	}

	public void MouseMove (float x, float y)
	{
		if (_held)
		{
			SetPosition (x);
		}
	}

	public void MouseUp (float x, float y)
	{
		// Do a final update position if released.
		if (_held)
		{
			SetPosition (x);
		}
		_held = false;
	}
}
