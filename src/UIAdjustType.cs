/*
 * Eight anchoring choices numbered 0 to 7, with TOP as the default and NONE last.
 */
using UnityEngine;

public enum UIAdjustType
{
	TOP,
	BOTTOM,
	LEFT,
	RIGHT,
	CENTER,
	CENTER_X,
	CENTER_Y,
	NONE
}
