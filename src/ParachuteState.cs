/*
 * Four states numbered 0 to 3; NONE is another name for HIDDEN, value 0.
 */
using UnityEngine;

public enum ParachuteState
{
	HIDDEN,
	OPEN,
	LANDED,
	DESTROYED,
	NONE = HIDDEN
}
