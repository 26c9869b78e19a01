/*
 * Four icon states numbered 0 to 3, with HIDDEN first and the default.
 */
using UnityEngine;

public enum PowerIconState
{
	HIDDEN,
	ENTRY,
	BOBBING,
	FADEOUT
}
