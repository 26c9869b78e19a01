/*
 * Three power-up states: HIDDEN is 0 and the default, NORMAL is 1, SPARKLE is 2.
 */
using UnityEngine;

public enum PowerUpState
{
	HIDDEN,
	NORMAL,
	SPARKLE
}
