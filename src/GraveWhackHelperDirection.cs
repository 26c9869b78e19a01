/*
 * NONE is -1, so UP to RIGHT are 0 to 3 and the default value is UP, not NONE.
 */
using UnityEngine;

public enum GraveWhackHelperDirection
{
	NONE = -1,
	UP,
	DOWN,
	LEFT,
	RIGHT,
}
