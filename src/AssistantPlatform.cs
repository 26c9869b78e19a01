/*
 * Drives one station platform sprite and its pulsing glow, and places assistants on it. Awake
 * wires up the two child sprites and a Cycler, and Update copies the Cycler's value into the glow
 * alpha each frame while Play is true; setting Play to false blanks the glow. Setting ID swaps the
 * platform sprite by name. SetPosition moves the platform and its hitbox from screen coordinates,
 * and HitTest answers only while the object is active.
 */
using UnityEngine;

public class AssistantPlatform : MonoBehaviour 
{
	public bool Play { 
		get { return _play;}
		set
		{ 			
			_play = value;

			if(!_play)
			{
				_glow.SetAlpha(0f);
			}
		}
 
	}
	private Cycler				_glowCycler;

	private int 				_ID;
	public int ID 
	{
		get
		{
			return _ID;
		}
		set
		{ 			
			_ID = value;
			SetStationType(_ID);
		}
	}
	private GMSprite			_glow;
	private GMSprite			_platform;
	/// <summary>
	/// Hitbox size in screen units, passed along with the screen point in SetPosition.
	/// </summary>
	private Vector2				_PLATFORM_SIZE	= new Vector2(50f,80f);
	private bool 				_play			= true;

	void Awake() 
	{
		// Awake needs children named glow and platform, each holding a GMSprite; if either child
		// is absent, the following GetComponent call throws.
		Transform glo		= this.gameObject.transform.FindChild("glow");
		Transform plat		= this.gameObject.transform.FindChild("platform");

		_glow				= glo.gameObject.GetComponent<GMSprite>();
		_platform			= plat.gameObject.GetComponent<GMSprite>();
		_platform.SetHitBox();
		_platform.SetHitIncrease();
		
		_glowCycler			= this.gameObject.AddComponent<Cycler>();
		_glowCycler.SetValues(1f,0.1f, 1f, 0.25f);
		_glowCycler.SetSpeed(0.9f);
		_glowCycler.StartCycle();
	}
	
	public void SetStationType(int id)
	{
		_ID						= id;
		// The sprite is looked up by name: for example, id 3 gives station3_platform, which also
		// becomes the object's name.
		string pstring			= "station" + id + "_platform";
		
		int spriteID			= _platform.GetSpriteIdByName(pstring);
		this.gameObject.name	= pstring;
		_platform.SwitchCollectionAndSprite(_platform.Collection, spriteID);
	}

	void Update() 
	{
		if(!_play)
		{
			return;
		}
			
		float currentGlow		= _glowCycler.GetValue();
		_glow.SetAlpha(currentGlow);
	}

	public void SetFocus()
	{
		this.gameObject.transform.localScale	= 
							new Vector3(	GlobalVariables.STATION_FOCUS_SCALE,
											GlobalVariables.STATION_FOCUS_SCALE,
											1f);

	}

	public void RemoveFocus()
	{
		this.gameObject.transform.localScale	= Vector3.one;
	}

	public void	SetPosition(float x, float y)
	{
		Vector3 worldPos				= ScreenUtils.ScreenToWorld(x,y);

		this.gameObject.transform.position	= worldPos;

		ScreenUtils.AdjustLayering(this.gameObject);

		_platform.SetHitBox(new Vector2(x,y), _PLATFORM_SIZE);
	}

	public void PositionAssistant(Assistant asst)
	{
		Vector3 pos				= this.gameObject.transform.position;
		// The assistant sits one unit lower in z than the platform, and its screen position is
		// then synced so its hitbox and arrow follow it.
		pos.z					-=1;
		asst._gameObject.transform.position	= pos;

		Vector2 screenpos 		= ScreenUtils.WorldToScreen(pos);
		asst._moveEntity._position = screenpos;
		asst.UpdateHitbox();
		asst.ShowArrow();
	}

	public void PositionAssistantSpriter(SpriterAnimatedSprite spriter)
	{
		Vector3 pos				= this.gameObject.transform.position;
		pos.z					-=1;
		spriter._gameObject.transform.position	= pos;
	}	

	public bool HitTest(float x, float y)
	{
		if(this.gameObject.activeSelf)
		{
			return _platform.HitTest(x, y);
		}
		else
		{
			return false;
		}
	}

	public void SetVisible(bool visible)
	{
		this.gameObject.SetActive(visible);
	}
}
