/*
 * Names a sprite by collection and sprite name; both strings are null by default.
 */
using UnityEngine;

public struct SpriteDetails
{
	public string _collection;
	public string _name;
}
