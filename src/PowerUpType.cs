/*
 * NONE is 0 and the default; three power-ups follow as 1 to 3.
 */
using UnityEngine;

public enum PowerUpType
{
	NONE,
	GRAMAPHONE,
	WEIGHT,
	CHAMOMILE
}
