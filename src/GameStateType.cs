/*
 * Seven states with the upgrade pair first and NONE last as value 6.
 */
using UnityEngine;

public enum GameStateType
{
	UPGRADE_LOADING,
	UPGRADE,
	LOADING,
	ENTRY,
	PLAY,
	END,
	NONE
}
