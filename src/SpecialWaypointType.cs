/*
 * Twelve waypoint kinds numbered 0 to 11; COUNT, value 12, equals how many come before it.
 */
using UnityEngine;

public enum SpecialWaypointType
{
	EXIT,
	ENTRANCE,
	DOOROUT, //Incoming
	DOORIN, //Exiting
	MAINCHAR,
	LEVER,
	TOP,
	BOTTOM,
	LEFT,
	RIGHT,
	ASSISTANT,
	ASSISTANT_UPGRADE,
	COUNT,
}
