/*
 * Fades a sprite from opaque to invisible over _FADE_SPEED seconds, then deactivates its
 * GameObject. SetSpriteName can queue a sprite to switch to when StartFade runs. StartFade also
 * moves the object to the effects layer depth.
 */
using UnityEngine;

public class HiddenObjectFade : MonoBehaviour
{
	const float _FADE_SPEED = 0.75f;
	
	GMSprite _sprite;
	float _timer;
	float _ratio;
	bool _changeSpriteOnStart;
	string _nextSpriteName = string.Empty;

	bool _play;
	
	// Use this for initialization
	void Awake ()
	{
		_play = false;

		_sprite = gameObject.GetComponent<GMSprite>();
		Assertion.AssertNotNull(_sprite, "HiddenObjectFade - " + gameObject.name);
	}
	
	public void SetSpriteName(string name)
	{
		// An empty name means no sprite switch on the next fade.
		_changeSpriteOnStart = (name.Length > 0);
		_nextSpriteName = name;
	}
	
	public void StartFade()
	{
		_timer = _FADE_SPEED;
		_ratio = 1f;
		_play = true;
	
		if(_changeSpriteOnStart)
		{
			_sprite.SwitchSprite(_nextSpriteName);
		}
		
		//	Reset Depth
		Vector3 pos = gameObject.transform.position;
		pos.z = -GlobalVariables.EFFECTS_LAYER;
		gameObject.transform.position = pos;
	}
	
	void Start () {
	
	}
	
	void Update()
	{
		if(! _play)
			return;
		
		_timer -= Time.deltaTime;
		_ratio = _timer/_FADE_SPEED;
		
		// The final frame skips setting alpha to 0; deactivating the object hides it instead.
		if(_ratio < 0f)
		{
			_ratio = 0f;
			_play = false;
			gameObject.SetActive(false);
		}
		else
		{
			_sprite.SetAlpha(_ratio);
		}
	}
}
