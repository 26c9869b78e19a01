/*
 * Four move kinds numbered 0 to 3 with NONE last as 4, so ENTERING is the default.
 */
using UnityEngine;

public enum MainChar_MoveType
{
	ENTERING,
	WALK_TO_STATION,
	WALK_ATTACK,
	WALK_ATTACK_ASST,
	NONE
}
