/*
 * For one collection, maps names to sprite IDs and to original sizes; both dictionaries start
 * null.
 */
using UnityEngine;
using System.Collections.Generic; // For Dictionary<> usage.

public struct SpriterFrameSpriteNames
{
	public string _collection;
	public Dictionary<string,int> _nameToSpriteIDs;
	public Dictionary<string,Vector2> _originalSpriteSizes;
}
