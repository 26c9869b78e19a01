/*
 * Four directions, UP, DOWN, LEFT and RIGHT, as 0 to 3.
 */
using UnityEngine;

public enum MatchThreeDirection
{
	UP,
	DOWN,
	LEFT,
	RIGHT,
}
