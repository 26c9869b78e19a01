/*
 * Represents one selectable name slot. It finds its background sprite and text child by _index,
 * scales up while the pointer is over it, and swaps its background among three sprites depending
 * on whether it holds data and is selected. Initialize must run after _index is set and before any
 * other method, because the others use _sprite, _text and _scaling.
 */
using UnityEngine;

public class NamePanel : MonoBehaviour
{
	/// <summary>
	/// Sprite names looked up in the background's current collection: highlighted for a selected
	/// slot with data, normal for an unselected slot with data, and gray for an empty slot.
	/// </summary>
	const string HIGHLIGHTED_PANEL = "fillbox_active";
	const string NORMAL_PANEL = "panel2";
	const string GRAY_PANEL = "panel";
	
	public int _index;
	
	public GMSprite _sprite;
	
	public GMText _text;
	
	public bool _selected;
	
	public Scaling _scaling; 

	public bool _withData;

	public void Initialize()
	{
		_selected = false;
		_withData = false;

		// Children are found by index, e.g. index 2 gives "bg2" and "text_name2".
		_sprite = transform.FindChild("bg"+_index).gameObject.GetComponent<GMSprite>();
        _sprite.SetHitBox();
		_text = transform.FindChild("text_name"+_index).gameObject.GetComponent<GMText>();
		
		_scaling = this.gameObject.AddComponent<Scaling>();
		_scaling._maxScale = 1.05f;
	}

	void Start ()
	{
	}

	void Update ()
	{
	}
	
	/// <summary>
	/// Only reports the hit and scales up; selection is left to the caller.
	/// </summary>
	public bool MouseDown(float x, float y)
	{
		if (_sprite.HitTest(x, y))
		{
			_scaling.ScaleUp();
			return true;
		}
		
		return false;
	}
	
	public void MouseUp(float x, float y)
	{
		if (_sprite.HitTest(x, y))
		{
			_scaling.ScaleUp();
		}
	}
	
	public void MouseMove(float x, float y)
	{
		if (_sprite.HitTest(x, y))
		{
			_scaling.ScaleUp();
		}
		else
		{
			_scaling.ScaleDown();
		}
	}
	
	public void SetSelected(bool val)
	{	
		// Returns early when the value is unchanged, so no sprite swap happens.
		if (_selected == val)
		{
			return;
		}
		
		_selected = val;

		// Empty slots record the selection but keep the gray background.
		if (!_withData)
		{
			return;
		}

		if (_selected)
		{
			int panelID = _sprite.Collection.GetSpriteIdByName(HIGHLIGHTED_PANEL);
			_sprite.SwitchCollectionAndSprite(_sprite.Collection, panelID);
		}
		else
		{
			int panelID = _sprite.Collection.GetSpriteIdByName(NORMAL_PANEL);
			_sprite.SwitchCollectionAndSprite(_sprite.Collection, panelID);
		}
	}

	public void SetWithData(bool data)
	{
		_withData = data;

		if (_withData)
		{
			int panelID = _sprite.Collection.GetSpriteIdByName(NORMAL_PANEL);
			_sprite.SwitchCollectionAndSprite(_sprite.Collection, panelID);
		}
		else
		{
			int panelID = _sprite.Collection.GetSpriteIdByName(GRAY_PANEL);
			_sprite.SwitchCollectionAndSprite(_sprite.Collection, panelID);
		}
	}
	
	public string GetName()
	{
		return _text.text;
	}
	
	public void SetName(string name)
	{
		_text.SetTextScaled(name);
	}
}
