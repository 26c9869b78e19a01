/*
 * Three horizontal placements, LEFT, CENTER and RIGHT, as 0 to 2.
 */
using UnityEngine;

public enum PostcardHorizontalPosition
{
	LEFT,
	CENTER,
	RIGHT
}
