/*
 * NORMAL is 0 and the default, followed by HIGH as 1 and LOW as 2.
 */
using UnityEngine;

public enum MatchThreeManiacState
{
	NORMAL,
	HIGH,
	LOW
}
