/*
 * Three vertical menu slots: TOP is 0, MID is 1 and BOT is 2.
 */
using UnityEngine;

public enum MakeupMenuPos
{
	TOP,
	MID,
	BOT
}
