using UnityEngine;

/// <summary>
/// COUNT is the number of scene types, so keep it last.
/// </summary>
public enum SceneType
{
	MAINMENU,
	MAP,
	FUNERARIA,
	MATCH3,
	WHACK_ZOMBIE,
	STONE_DEFENSE,
	WHACK_ZOMBIE_PATTERN,
	PUZZLE,
	RAIL_DEFENSE,
	CUTSCENE,
	END_SURVEY,
	HELP,
	ACHIEVEMENT,
	TEST_UI,
	LOAD,
	NONE,
	SPLASH,
	COUNT
}
