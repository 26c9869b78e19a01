/*
 * Six board states numbered 0 to 5; INITIALIZING is the default.
 */
using UnityEngine;

public enum MatchThreeState
{
 	INITIALIZING,
	IDLE,
	SWAPPING,
	SWAPPINGBACK,
	DISPLAYINGMATCHES,
	REFILLING
}
