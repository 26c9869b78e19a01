/*
 * Four track settings numbered 0 to 3, with DESERT as the default.
 */
using UnityEngine;

public enum MatchThreeTrackType
{
	DESERT,
	FOREST,
	SKY,
	SEA
}
