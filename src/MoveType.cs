/*
 * Two move targets: OBJECT is 0 and the default, CHARACTER is 1.
 */
using UnityEngine;

public enum MoveType
{
	OBJECT,
	CHARACTER
}
