/*
 * IDLE, DOWN and DONE in order as 0 to 2; IDLE is the default.
 */
using UnityEngine;

public enum ToothbrushDirectionState
{
	IDLE,
	DOWN,
	DONE
}
