/*
 * Three grave states; OPEN is 0 and therefore the default.
 */
using UnityEngine;

public enum GraveState
{
	OPEN,
	CLOSED,
	WITHSOIL
}
