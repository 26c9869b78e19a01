/*
 * Two vertical placements: TOP is 0 and the default, BOTTOM is 1.
 */
using UnityEngine;

public enum PostcardVerticalPosition
{
	TOP,
	BOTTOM
}
