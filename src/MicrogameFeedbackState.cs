/*
 * Three feedback moods: NEUTRAL is 0 and the default, HAPPY is 1, ANGRY is 2.
 */
using UnityEngine;

public enum MicrogameFeedbackState
{
	NEUTRAL,
	HAPPY,
	ANGRY
}
