/*
 * Nine zombie states numbered 0 to 8, with WAIT_TIME first and the default.
 */
using UnityEngine;

public enum ZombieStateType
{
	WAIT_TIME,
	ENTERING,
	INGAME_IDLE,
	INGAME_PROCESSING,
	INGAME_WALKING,
	CHASING,
	HELD,
	FINISHED,
	ESCAPED,
}
