/*
 * Two end kinds; DEFEAT_TARGET shares KILL's value 0, so the two compare equal.
 */
using UnityEngine;

public enum MatchThreeEndType
{
	KILL,
	FINISH_LINE,
	DEFEAT_TARGET = KILL
}
