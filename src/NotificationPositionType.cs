/*
 * Two screen corners: UPPER_RIGHT is 0 and the default, LOWER_RIGHT is 1.
 */
using UnityEngine;

public enum NotificationPositionType
{
	UPPER_RIGHT,
	LOWER_RIGHT,
}
