/*
 * Two whack boosts: SPEED_UP is 0 and the default, ATTACK_UP is 1.
 */
using UnityEngine;

public enum PowerWhackTypes
{
	SPEED_UP,
	ATTACK_UP
}
