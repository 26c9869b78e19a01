/*
 * Six graveyard kinds numbered 0 to 5, with MATCH3 as the default.
 */
using UnityEngine;

public enum GraveyardType
{
	MATCH3,
	WHACK_ZOMBIE,
	TRAIN_DEFENSE,
	STONE_DEFENSE,
	WHACK_ZOMBIE_PATTERN,
	PUZZLE
}
