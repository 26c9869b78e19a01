/*
 * Three end-state choices; CLEAN_STATION_SPARKLE is 0 and so the default.
 */
using UnityEngine;

public enum EndStateType
{
	CLEAN_STATION_SPARKLE,
	SHOW_POPUP,
	SHOW_SUMMARY
}
