/*
 * NORMAL is 0 and the default; TC_NONE comes last as 2.
 */
using UnityEngine;

public enum TutorialControl
{
	NORMAL,
	HANDLING_ZOMBIE,
	TC_NONE
}
