/*
 * Four vehicle kinds numbered 0 to 3, with WAGON as the default.
 */
using UnityEngine;

public enum MatchThreeWagonType
{
	WAGON,
	TRAIN,
	PLANE,
	BOAT
}
