using UnityEngine;

/// <summary>
/// Values are 0 to 8, with each TO_ member followed by its FINISHED_ member.
/// </summary>
public enum TutorialZombieTriggers
{
	TO_CHEMICALZ,
	FINISHED_CHEMICALZ,
	TO_BONEFIX,
	FINISHED_BONEFIX,
	TO_CASKET,
	FINISHED_CASKET,
	ZOMBIE_WHACKED,
	MICROGAME,
	ZOMBIE_CRY_LAUGH_DONE
}
