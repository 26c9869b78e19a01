/*
 * Five power kinds numbered 0 to 4; COUNT, value 5, equals how many come before it.
 */
using UnityEngine;

public enum PowerTypes
{
	BONUS_MONEY,
	BONUS_TIME,
	RANDOM_POWERUP,
	BONUS_SPEED,
	BONUS_DAMAGE,
	COUNT
}
