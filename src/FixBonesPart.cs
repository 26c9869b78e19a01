/*
 * Represents one clickable bone sprite on a page: Setup loads its tilt and click count, the sprite
 * name is built from part and tilt, and each click cracks it until the count runs out, at which
 * point it snaps to center and tells its page it is fixed.
 */
using UnityEngine;

public class FixBonesPart : MonoBehaviour
{
	const string HEAD_PREFIX = "head_";
	const string PART_LEFT_PREFIX = "left_";
	const string PART_RIGHT_PREFIX = "right_";
	const string ARM_PREFIX = "arm_";
	const string LEG_PREFIX = "leg_";
	
	const string TILT_CENTER_SUFFIX = "center";
	const string TILT_LEFT_SUFFIX = "left";
	const string TILT_RIGHT_SUFFIX = "right";
	
	const string HOVER_SUFFIX = "_hover";

	public FixBonesPartType		_type;
				
	private FixBonesPage		_parentPage;
	private GMSpriteObject		_boneSprite;

	private BoneTilt			_tilt;
	private int					_clicks;
	
	private string				BONEFIX_COLLECTION_PATH = "SpriteCollections/microgames/fixbody";
	
	public bool IsFixed()
	{
		return _tilt == BoneTilt.CENTER;
	}
	
	private string GetCurrentSpriteName()
	{
		// Names are part prefix plus tilt suffix, e.g. L_ARM tilted LEFT gives "left_arm_left" and
		// SKULL at CENTER gives "head_center"; hover versions append "_hover".
		string sprName = string.Empty;
		
		switch( _type )
		{
			case FixBonesPartType.SKULL:
				sprName += HEAD_PREFIX;
				break;
			case FixBonesPartType.L_ARM:
				sprName += PART_LEFT_PREFIX + ARM_PREFIX;
				break;
			case FixBonesPartType.R_ARM:
				sprName += PART_RIGHT_PREFIX + ARM_PREFIX;
				break;
			case FixBonesPartType.L_LEG:
				sprName += PART_LEFT_PREFIX + LEG_PREFIX;
				break;
			case FixBonesPartType.R_LEG:
				sprName += PART_RIGHT_PREFIX + LEG_PREFIX;
				break;
		}
		
		switch( _tilt )
		{
			case BoneTilt.CENTER:
				sprName += TILT_CENTER_SUFFIX;
				break;
			case BoneTilt.LEFT:
				sprName += TILT_LEFT_SUFFIX;
				break;
			case BoneTilt.RIGHT:
				sprName += TILT_RIGHT_SUFFIX;
				break;
		}
		
		return sprName; 
	}
	
	public void Initialize(FixBonesPage parent)
	{
		_parentPage = parent;
		// The phone collection replaces the field's initial path before any sprite is loaded.
		BONEFIX_COLLECTION_PATH = "SpriteCollections/microgames_phone/fixbody_phone";

		_boneSprite = gameObject.GetComponent<GMSpriteObject>();
		Assertion.AssertNotNull( _boneSprite, "Missing bone sprite: " + _type.ToString() );
		
		// set functions
		_boneSprite._onHoverIn = HoverIn;
		_boneSprite._onHoverOut = HoverOut;
		_boneSprite._onClick = Click;
	}
	
	public void Setup( FixBonesInfo info )
	{
		_tilt = info.BoneTilt;
		_clicks = info.ClicksToFix;
		_boneSprite.SetSpriteDetails( BONEFIX_COLLECTION_PATH, GetCurrentSpriteName() );
		_boneSprite._sprite.SetHitBox();
	}

	public void HoverIn( GMSpriteObject sprObj )
	{
		_boneSprite.SetSpriteDetails( BONEFIX_COLLECTION_PATH, GetCurrentSpriteName() + HOVER_SUFFIX );
		_parentPage.SetCustomCursor(CursorType.BONE_FIX);
	}

	public void HoverOut( GMSpriteObject sprObj )
	{
		_boneSprite.SetSpriteDetails( BONEFIX_COLLECTION_PATH, GetCurrentSpriteName() );
		_parentPage.SetCustomCursor(CursorType.NORMAL);
	}

	public void Click( GMSpriteObject sprObj )
	{
		// Example: three clicks from RIGHT go to LEFT with 2 left, stay LEFT with 1 left, then
		// reach CENTER and report fixed; a count of 0 or less fixes on the first click.
		_clicks--;
		if( _clicks <= 0 )
		{
			_tilt = BoneTilt.CENTER;
			_boneSprite.SetSpriteDetails( BONEFIX_COLLECTION_PATH, GetCurrentSpriteName() );
			_parentPage.PartFixed(this);
		}
		else
		{
			// While unfixed the bone flips from CENTER to RIGHT, and from any other tilt to LEFT.
			if( _tilt == BoneTilt.CENTER )
			{
				_tilt = BoneTilt.RIGHT;
			}
			else
			{
				_tilt = BoneTilt.LEFT;
			}
			_boneSprite.SetSpriteDetails( BONEFIX_COLLECTION_PATH, GetCurrentSpriteName() + HOVER_SUFFIX );
			_boneSprite._sprite.SetHitBox();
		}
		// The crack sound plays on every click, including the fixing one.
		AppManager.GetInstance().PlaySFX("microgames/bone_crack", false);
	}

	public bool MouseUp( float x, float y )
	{
		return _boneSprite.MouseUp(x, y);
	}
	
	public bool MouseDown( float x, float y )
	{
		return _boneSprite.MouseDown(x, y);
	}
	
	public void MouseMove( float x, float y )
	{
		_boneSprite.MouseMove(x, y, true);
	}
}
