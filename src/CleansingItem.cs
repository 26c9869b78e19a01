/*
 * Makes one filth sprite clickable. It owns a burst particle object placed beside it, makes its
 * box collider larger, and turns a sprite click into a callback that passes the item itself.
 * Static helpers map filth type names to enum values and back.
 */
using UnityEngine;

public class CleansingItem : GMSpriteObject {

	public delegate void CleansingItemEvent(CleansingItem item);
	
	public CleansingItemEvent _onDirtClicked;
	
	public CleansingItemType _itemType;
	
	public GMParticles _burstParticles;
	
	private bool _initialized;
	
	public void Initialize(){
		if(_burstParticles == null){
			// Particles are created only once. They are parented to the item's parent so both
			// share one local space, and SetParticlePosition can copy localPosition directly.
			_burstParticles = new GMParticles("micro_cleansing_burst");
			_burstParticles._gameObject.name = this.gameObject.name+"_particles";
			_burstParticles._gameObject.transform.parent = this.gameObject.transform.parent;
			SetParticlePosition();
		}
		
		if(!_initialized){
			BoxCollider collider = this.gameObject.GetComponent<BoxCollider>();
			if(collider != null){
				Vector3 size = collider.size;
				// The hit area grows by half in x and y, so a 2 by 2 collider becomes 3 by 3. Its
				// depth is unchanged.
				size.x *= 1.5f;
				size.y *= 1.5f;
				collider.size = size;
			}
		}
	}
	
	public void SetParticlePosition(){
		_burstParticles._gameObject.transform.localPosition = this.gameObject.transform.localPosition;
		Vector3 p = _burstParticles._gameObject.transform.localPosition;
		// The particles take the item's x and y but a fixed z of -0.5, whatever depth the item
		// has.
		p.z = -0.5f;
		_burstParticles._gameObject.transform.localPosition = p;
	}
	
	public void SetupClick(CleansingItemEvent clickEvent){
		// The base click handler is routed through OnDirtClicked, which passes this item to the
		// stored callback.
		_onClick = new GMSpriteObject.SpriteEvent(OnDirtClicked);
		_onDirtClicked = clickEvent;
	}
	
	public void HideParticle(){
		_burstParticles.Stop();
		_burstParticles._gameObject.SetActive(false);
	}
	
	public void OnDirtClicked (GMSpriteObject obj)
	{
		if(_onDirtClicked != null){
			_onDirtClicked(this);
		}
	}
	
	public static CleansingItemType GetFilthType(string _type)
	{
		// Any string not listed, including null, maps to BUG.
		if (_type == "bug")
			return CleansingItemType.BUG;
		else if (_type == "razor_blade")
			return CleansingItemType.RAZOR;
		else if (_type == "cobweb")
			return CleansingItemType.COBWEB;
		else if (_type == "needle")
			return CleansingItemType.NEEDLE;
		else if (_type == "screw")
			return CleansingItemType.SCREW;
		else if (_type == "glass_shards")
			return CleansingItemType.SHARDS;
		else if (_type == "bloodstain")
			return CleansingItemType.BLOOD;
		else if (_type == "goo")
			return CleansingItemType.GOO;
		else
			return CleansingItemType.BUG;
	}
	
	public static string GetFilthType(CleansingItemType _type)
	{
		// The default branch covers SCREW and any other value, so both give "screw".
		switch(_type){
			case CleansingItemType.BUG:
				return "bug";
			case CleansingItemType.RAZOR:
				return "razor_blade";
			case CleansingItemType.COBWEB:
				return "cobweb";
			case CleansingItemType.NEEDLE:
				return "needle";
			case CleansingItemType.SHARDS:
				return "glass_shards";
			case CleansingItemType.BLOOD:
				return "bloodstain";
			case CleansingItemType.GOO:
				return "goo";
			default:
				return "screw";
		}
	}
}
