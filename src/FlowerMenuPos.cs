/*
 * Five menu slots ordered left to right, with CENTER as value 2.
 */
using UnityEngine;

public enum FlowerMenuPos
{
	LEFTMOST,
	LEFT,
	CENTER,
	RIGHT,
	RIGHTMOST
}
