/*
 * Eight character states numbered 0 to 7, with LOADING first and the default.
 */
using UnityEngine;

public enum MatchThreeCharacterState
{
	LOADING,
	INTRO,
	POST_INTRO,
	IDLE,
	WIN,
	LOSE,
	HIT,
	DODGE
}
