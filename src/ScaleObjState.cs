/*
 * Four scale states; SCALEUP is 1, while SCALED_UP is a separate value, 3.
 */
using UnityEngine;

public enum ScaleObjState
{
	NORMAL,
	SCALEUP,
	SCALEDOWN,
	SCALED_UP
}
