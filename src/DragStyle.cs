/*
 * Two drag orientations: VERTICAL is 0 and the default, HORIZONTAL is 1.
 */
using UnityEngine;

public enum DragStyle
{
	VERTICAL,
	HORIZONTAL
}
