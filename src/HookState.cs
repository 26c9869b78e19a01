/*
 * Four hook states, with HIDDEN first as 0 and therefore the default.
 */
using UnityEngine;

public enum HookState
{
	HIDDEN,
	ENTERING,
	TAKING,
	LEAVING
}
