/*
 * UNSET is 0 and the default, and BUY_VIEW is another name for that same value.
 */
using UnityEngine;

public enum GameMode
{
	UNSET,
	RELAXED,
	NORMAL,
	LOCA,
	BUY_VIEW = UNSET
}
