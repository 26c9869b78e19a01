/*
 * FULL is 0 and the default; two halfway variants follow as 1 and 2.
 */
using UnityEngine;

public enum MatchThreeDistanceType
{
	FULL,
	END_HALFWAY,
	START_HALFWAY
}
