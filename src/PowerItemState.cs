/*
 * Four item states numbered 0 to 3, with HIDDEN first and the default.
 */
using UnityEngine;

public enum PowerItemState
{
	HIDDEN,
	ENTERING,
	IDLE,
	LEAVING
}
