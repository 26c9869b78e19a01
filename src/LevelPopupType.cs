/*
 * Three popup kinds, upgrade, start and end, numbered 0 to 2.
 */
using UnityEngine;

public enum LevelPopupType
{
	UPGRADE_POPUP,
	START_POPUP,
	END_POPUP
}
