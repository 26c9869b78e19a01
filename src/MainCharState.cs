/*
 * Three character states numbered 0 to 2; IDLE is the default.
 */
using UnityEngine;

public enum MainCharState
{
	IDLE,
	WALKING,
	ACTION
}
