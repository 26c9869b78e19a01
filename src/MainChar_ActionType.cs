/*
 * PROCESSING is 0 and the default; NONE comes last as 2, not first.
 */
using UnityEngine;

public enum MainChar_ActionType
{
	PROCESSING,
	MICROGAME,
	NONE
}
