/*
 * Four main-menu buttons numbered 0 to 3, with PLAY first and the default.
 */
using UnityEngine;

public enum MenuButtonType
{
	PLAY,
	OPTIONS,
	HOW_TO_PLAY,
	QUIT
}
