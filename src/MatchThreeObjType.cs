/*
 * NONE is -1, so BOMB through ZOMBIE are 0 to 8 and the default value is BOMB.
 */
using UnityEngine;

public enum MatchThreeObjType
{
	NONE = -1,
	BOMB,
	CHAIR,
	COFFIN,
	FREEZER,
	PIANO,
	HAMMER,
	TABLE,
	TV,
	ZOMBIE
}
