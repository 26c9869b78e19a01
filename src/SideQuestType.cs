using UnityEngine;

/// <summary>
/// Values are 0 to 5: MOVING_TARGET (also named MOVE_ITEMS) is 0, PROTECT_VIP 1, and COUNT equals 5.
/// </summary>
public enum SideQuestType
{
	MOVING_TARGET,		// the moving target quest (MovingSideQuest), reached as MOVE_ITEMS
	PROTECT_VIP,
	REPAIR_STATION,
	COLLECT_ITEMS,
	CLEAN_STATIONS,
	COUNT,
	MOVE_ITEMS = MOVING_TARGET
}
