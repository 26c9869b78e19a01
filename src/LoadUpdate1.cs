/*
 * Animates a multi-part loading scene from a frame index. Start indexes every child GMSprite by
 * its GameObject name, collects the four anchor transforms jh1 to jh4 and remembers where the
 * zombie starts. Each Update(i) then poses the evvadex hand, the eyes, the zombie and the bonnie
 * hand for that index. Hand, zombie and rotation poses are set outright from i, but the eyes
 * change only on some frames and otherwise keep their last sprite.
 */
using System.Collections.Generic;
using UnityEngine;

public class LoadUpdate1 : LoadUpdate
{
	public Loading _loading;

	private List<Transform> _evvadexHandPositions;

	private Dictionary<string, GMSprite> _sprites;

	private Vector3 _zombieOriginalPos;

	public void Start(GameObject loadObject)
	{
		GMSprite[] componentsInChildren = loadObject.GetComponentsInChildren<GMSprite>();
		_sprites = new Dictionary<string, GMSprite>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			// Dictionary.Add throws on a repeated name, so child sprites need distinct GameObject
			// names, and "zombie", "bonnie_eyes", "evvadex_eyes", "evvadex_hand" and "bonnie_hand"
			// must all be present.
			_sprites.Add(componentsInChildren[i].name, componentsInChildren[i]);
		}
		_evvadexHandPositions = new List<Transform>();
		for (int j = 1; j <= 4; j++)
		{
			string text = "jh" + j;
			Transform transform = loadObject.transform.FindChild(text);
			_evvadexHandPositions.Add(transform);
		}
		// Kept as a fixed base so UpdateZombie offsets from it instead of adding to the last
		// frame.
		_zombieOriginalPos = _sprites["zombie"].GetGameObject().transform.position;
	}

	public void SetLoadClass(Loading load)
	{
		_loading = load;
	}

	public void Update(int i)
	{
		UpdateEvvadexHand(i);
		UpdateEyes(i);
		UpdateZombie(i);
		UpdateHandRotations(i);
	}

	private void UpdateEyes(int i)
	{
		// Blink cycle of four: i = 3 or 7 switches bonnie to eyes02, i = 4 or 8 restores bonnie
		// and switches evvadex, and i = 5 or 9 restores evvadex.
		if ((i - 3) % 4 == 0)
		{
			int spriteIdByName = _sprites["bonnie_eyes"].GetSpriteIdByName("bonnie_eyes02");
			_sprites["bonnie_eyes"].SwitchCollectionAndSprite(_sprites["bonnie_eyes"].Collection, spriteIdByName);
		}
		else if ((i - 4) % 4 == 0)
		{
			int spriteIdByName2 = _sprites["bonnie_eyes"].GetSpriteIdByName("bonnie_eyes01");
			_sprites["bonnie_eyes"].SwitchCollectionAndSprite(_sprites["bonnie_eyes"].Collection, spriteIdByName2);
			int spriteIdByName3 = _sprites["evvadex_eyes"].GetSpriteIdByName("evvadex_eyes02");
			_sprites["evvadex_eyes"].SwitchCollectionAndSprite(_sprites["evvadex_eyes"].Collection, spriteIdByName3);
		}
		else if ((i - 5) % 4 == 0)
		{
			int spriteIdByName4 = _sprites["evvadex_eyes"].GetSpriteIdByName("evvadex_eyes01");
			_sprites["evvadex_eyes"].SwitchCollectionAndSprite(_sprites["evvadex_eyes"].Collection, spriteIdByName4);
		}
	}

	private void UpdateEvvadexHand(int i)
	{
		Transform transform = null;
		// Shifted to zero-based and clamped, so i = 0 and i = 1 both use jh1.
		i--;
		if (i < 0)
		{
			i = 0;
		}
		if (i < 4)
		{
			transform = _evvadexHandPositions[i];
		}
		else if (i < 7)
		{
			// Swings back: the next three shifted values 4, 5, 6 pick indices 2, 1, 3; values 7 to
			// 9 pick 1, 2, 0; and from 10 the pattern 2, 1, 3 repeats.
			int index = 3 - i % 3;
			transform = _evvadexHandPositions[index];
		}
		else if (i < 10)
		{
			int index2 = i % 3;
			transform = _evvadexHandPositions[index2];
		}
		else
		{
			int index3 = 3 - i % 3;
			transform = _evvadexHandPositions[index3];
		}
		// A missing jh child is stored as null by Start, and that frame leaves the hand where it
		// is.
		if (transform != null)
		{
			_sprites["evvadex_hand"].GetGameObject().transform.position = transform.position;
			_sprites["evvadex_hand"].GetGameObject().transform.localRotation = transform.localRotation;
		}
	}

	public void UpdateZombie(int i)
	{
		Vector3 position = _zombieOriginalPos;
		float bob = 0f;
		if (i < 6)
		{
			// Rises, then falls in equal steps: i = 3 lifts three steps, i = 8 gives 5 - 2 = 3
			// steps, and each later block of six counts down from five to zero.
			bob += 0.0066666664f * (i % 6);
		}
		else
		{
			bob += 0.0066666664f * (5 - i % 6);
		}
		position.y += bob;
		_sprites["zombie"].GetGameObject().transform.position = position;
	}

	public void UpdateHandRotations(int i)
	{
		float angle = 0f;
		// Degrees about z: 0 to -5 over i = 0 to 1, -5 to +5 over 2 to 6 (i = 4 gives 0), then 10
		// degrees down per four frames from 7, so i = 11 gives -5 and larger i keeps decreasing.
		if (i < 2)
		{
			angle = -5f * (i / 2f);
		}
		else if (i < 7)
		{
			angle = -5f + 10f * ((i - 2) / 4f);
		}
		else
		{
			angle = 5f - 10f * ((i - 7) / 4f);
		}
		_sprites["bonnie_hand"].GetGameObject().transform.localRotation = Quaternion.AngleAxis(angle, new Vector3(0f, 0f, 1f));
	}

	public void Destroy()
	{
		_evvadexHandPositions.Clear();
		_evvadexHandPositions = null;
		_sprites.Clear();
		_sprites = null;
		_loading = null;
	}
}
