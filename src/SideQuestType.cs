using UnityEngine;

/// <summary>
/// The MOVING_TARGET slot keeps PROTECT_VIP at 1, and COUNT equals 5.
/// </summary>
public enum SideQuestType
{
	MOVING_TARGET,		//not being used, this is here so we still have an enumeration slot in SideQuest.SideQuestType
	PROTECT_VIP,
	REPAIR_STATION,
	COLLECT_ITEMS,
	CLEAN_STATIONS,
	COUNT,
	MOVE_ITEMS = MOVING_TARGET
}
