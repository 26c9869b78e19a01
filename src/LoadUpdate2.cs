/*
 * Animates a second loading scene by frame index: Start indexes child GMSprites by GameObject
 * name, and Update(i) tilts the zombie and moves two munch sprites.
 */
using System.Collections.Generic;
using UnityEngine;

public class LoadUpdate2 : LoadUpdate
{
	public Loading _loading;

	private Dictionary<string, GMSprite> _sprites;

	public void Start(GameObject loadObject)
	{
		GMSprite[] componentsInChildren = loadObject.GetComponentsInChildren<GMSprite>();
		_sprites = new Dictionary<string, GMSprite>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			_sprites.Add(componentsInChildren[i].name, componentsInChildren[i]);
		}
	}

	public void SetLoadClass(Loading load)
	{
		_loading = load;
	}

	public void Update(int i)
	{
		UpdateZombie(i);
		UpdateMunches(i);
	}

	private void UpdateZombie(int i)
	{
		// The tilt is set outright: 30 degrees at i = 2 or 6, 20 at 3 or 7, upright for any other
		// index.
		float z = 0f;
		if (i == 2 || i == 6)
		{
			z = 30f;
		}
		else if (i == 3 || i == 7)
		{
			z = 20f;
		}
		_sprites["zombie"].GetGameObject().transform.localRotation = Quaternion.AngleAxis(z, new Vector3(0f, 0f, 1f));
	}

	private void UpdateMunches(int i)
	{
		if (i > 2 && i <= 6)
		{
			// Moves are relative to the current position, so each index must be applied only once:
			// munch1 goes up 0.08 at i = 3 and 4, down 0.04 at 5 and 6, left 0.14 every time, and
			// is hidden at 6.
			Vector3 position = _sprites["munch1"].GetGameObject().transform.position;
			if (i < 5)
			{
				position.y += 0.08f;
			}
			else
			{
				position.y -= 0.04f;
			}
			position.x -= 0.14f;
			_sprites["munch1"].GetGameObject().transform.position = position;
			if (i == 6)
			{
				_sprites["munch1"].SetVisible(false);
			}
		}
		if (i > 6)
		{
			// From i = 7 munch2 moves up and right on every call and is hidden from i = 9.
			Vector3 position2 = _sprites["munch2"].GetGameObject().transform.position;
			position2.y += 0.08f;
			position2.x += 0.15f;
			_sprites["munch2"].GetGameObject().transform.position = position2;
			if (i >= 9)
			{
				_sprites["munch2"].SetVisible(false);
			}
		}
	}

	public void Destroy()
	{
		_sprites.Clear();
		_sprites = null;
		_loading = null;
	}
}
