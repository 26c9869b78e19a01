/*
 * Four sprite states numbered 0 to 3, with IDLE first and the default.
 */
using UnityEngine;

public enum SpriteObjectState
{
	IDLE,
	ROTATING,
	TRANSLATING,
	SELECTED
}
