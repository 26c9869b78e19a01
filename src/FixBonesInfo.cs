/*
 * Holds one bone's level data, which part, which way it is tilted and how many clicks it takes,
 * and converts part and tilt between enum values and the text labels used in the data.
 */
using UnityEngine;

public class FixBonesInfo
{
	private const string 		RIGHT_LEG = "Right leg";
	private const string 		LEFT_LEG = "Left leg";
	private const string 		RIGHT_ARM = "Right arm";
	private const string 		LEFT_ARM = "Left arm";
	private const string 		SKULL = "Skull";
	
	private const string		RIGHT = "right";
	private const string		LEFT = "left";
	private const string		CENTER = "center";
	
	private FixBonesPartType	_bonePart;
	private BoneTilt			_boneTilt;
	private int					_clicksToFix;
	
	public BoneTilt BoneTilt
	{
		set{ _boneTilt = value; }
		get{ return _boneTilt; }
	}

	public FixBonesPartType BonePart
	{
		set{ _bonePart = value; }
		get{ return _bonePart; }
	}

	public int ClicksToFix
	{
		get{ return _clicksToFix; }
		set{ _clicksToFix = value; }
	}

	public void SetBonePart(string strBonePart)
	{
		// Exact, case-sensitive match; any text other than the four limb labels, including null,
		// becomes SKULL, so "Torso" reads as a skull.
		if( strBonePart == RIGHT_LEG )
		{
			_bonePart = FixBonesPartType.R_LEG;
		}
		else if( strBonePart == LEFT_LEG )
		{
			_bonePart = FixBonesPartType.L_LEG;
		}
		else if( strBonePart == RIGHT_ARM )
		{
			_bonePart = FixBonesPartType.R_ARM;
		}
		else if( strBonePart == LEFT_ARM )
		{
			_bonePart = FixBonesPartType.L_ARM;
		}
		else // SKULL
		{
			_bonePart = FixBonesPartType.SKULL;
		}
	}



	public void SetBoneTilt(string strBoneTilt)
	{
		// Any text other than "left" or "right" becomes CENTER, which the part treats as already
		// fixed.
		if( strBoneTilt == LEFT )
		{
			_boneTilt = global::BoneTilt.LEFT;
		}
		else if( strBoneTilt == RIGHT )
		{
			_boneTilt = global::BoneTilt.RIGHT;
		}
		else // CENTER
		{
			_boneTilt = global::BoneTilt.CENTER;
		}
	}
	
	
	
	public string GetBonePartString()
	{
		switch( _bonePart )
		{
			// Labels round-trip with SetBonePart, e.g. L_ARM gives "Left arm" and back; an
			// unlisted value falls to the skull label.
			default:
			case FixBonesPartType.SKULL:
				return SKULL;
			case FixBonesPartType.L_ARM:
				return LEFT_ARM;
			case FixBonesPartType.R_ARM:
				return RIGHT_ARM;
			case FixBonesPartType.L_LEG:
				return LEFT_LEG;
			case FixBonesPartType.R_LEG:
				return RIGHT_LEG;
		}
	}
	
	public string GetBoneTiltString()
	{
		switch( _boneTilt )
		{
			default:
			case global::BoneTilt.CENTER:
				return CENTER;
			case global::BoneTilt.LEFT:
				return LEFT;
			case global::BoneTilt.RIGHT:
				return RIGHT;
		}
	}
}
