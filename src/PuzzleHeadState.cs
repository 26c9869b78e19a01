/*
 * Four head states numbered 0 to 3, with NORMAL first and the default.
 */
using UnityEngine;

public enum PuzzleHeadState
{
	NORMAL,
	MOVING,
	HOVERED,
	CLICKED
}
