/*
 * Four popup states: HIDDEN is 0 and the default, then START, NORMAL and LEAVE.
 */
using UnityEngine;

public enum LevelPopupStates
{
	HIDDEN,
	START,
	NORMAL,
	LEAVE
}
