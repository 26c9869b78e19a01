using UnityEngine;

/// <summary>
/// Values are 0 to 19 in declaration order, and LEVEL_START is the default. The names after
/// ACHIEVEMENTS are other names of earlier triggers, as TutorialManager tests them: the butler
/// part's (24, and 14-16 outdoors), the mystery crate's (22), the speed bonus's (21), the
/// microgames' and the complete butler's.
/// </summary>
public enum TutorialTriggerDisplay
{
	LEVEL_START,
	UPGRADE_START,
	ZOMBIE_ENTRY,
	ZOMBIE_WAKEUP,
	ZOMBIES_ON_STATIONS,
	MICROGAME_START,
	STATION_MESSY,
	WORLD_MAP,
	SPEED_BONUS,
	MYSTERY_CRATE,
	INFECTED,
	PILL_UNLOCKED,
	CHAMOMILE_UNLOCKED,
	WEIGHT_UNLOCKED,
	BUTLER_BUTTON,
	BUTLER_AVAILABLE,
	BUTLER_PART,
	COMPASS,
	SIDEQUEST,
	ACHIEVEMENTS,
	CHEMICAL_TUTORIAL = BUTLER_PART,
	WHACK_TUTORIAL = MYSTERY_CRATE,
	CLEAN_TUTORIAL = SPEED_BONUS,
	MICROGAME = MICROGAME_START,
	ROMERO_BUTTON = BUTLER_AVAILABLE
}
