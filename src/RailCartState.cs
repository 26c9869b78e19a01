/*
 * Four cart states numbered 0 to 3, with NORMAL first and the default.
 */
using UnityEngine;

public enum RailCartState
{
	NORMAL,
	HOVERED,
	DRAGGED,
	MOVING
}
