/*
 * Drives a one-sprite loading animation: Start caches the child named "sprite", and each Update(i)
 * switches it to the frame named "loading" plus i padded to two digits.
 */
using UnityEngine;

public class LoadUpdate0 : LoadUpdate
{
	public Loading _loading;

	private GMSprite _sprite;

	public void Start(GameObject loadObject)
	{
		Transform transform = loadObject.transform.FindChild("sprite");
		_sprite = transform.gameObject.GetComponent<GMSprite>();
	}

	public void SetLoadClass(Loading load)
	{
		_loading = load;
	}

	public void Update(int i)
	{
		// Pads to two digits, so 7 gives "loading07" while 12 stays "loading12".
		string text = "0" + i;
		if (i >= 10)
		{
			text = i.ToString();
		}
		int spriteIdByName = _sprite.GetSpriteIdByName("loading" + text);
		_sprite.SwitchCollectionAndSprite(_sprite.Collection, spriteIdByName);
	}

	public void Destroy()
	{
		_loading = null;
		_sprite = null;
	}
}
