using UnityEngine;

public class GMDragTarget : GMSpriteObject {
	
	/// <summary>
	/// The idle image name ends with a trailing space, so it must match the collection entry
	/// exactly.
	/// </summary>
	private const string IDLE_ARROW      = "mini-arrow-yellow ";
	private const string DONE_ARROW      = "mini-arrow-hover_";
	private const string IDLE_ARROW_SMALL = "mini-arrow-yellow";
	private const string DONE_ARROW_SMALL = "mini-arrow-green";
	public bool _followXVector;
	public bool _isSmallVersion;
	
	/// <summary>
	/// Switches the arrow to its done image; the small version uses its own image set.
	/// </summary>
	public void SetDone()
	{
		if(_isSmallVersion)
		{
			_sprite.SwitchSprite(DONE_ARROW_SMALL);
		}
		else
		{
			_sprite.SwitchSprite(DONE_ARROW);
		}
	}
	
	/// <summary>
	/// Restores the idle arrow image; the small version uses its own image set.
	/// </summary>
	public void Reset()
	{
		if(_isSmallVersion)
		{
			_sprite.SwitchSprite(IDLE_ARROW_SMALL);
		}
		else
		{
			_sprite.SwitchSprite(IDLE_ARROW);	
		}
	}
}
