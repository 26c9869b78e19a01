/*
 * Two kinds: WALKING is 0 and the default, FLYING is 1.
 */
using UnityEngine;

public enum MatchThreeManiacType
{
	WALKING,
	FLYING
}
