using UnityEngine;

/// <summary>
/// Values are explicitly fixed at 0 to 2; SUE_MAX (3) is their count.
/// </summary>
public enum StationUpgradeEffect {
	SLOW_PATIENCE = 0,
	PLUS_PATIENCE = 1,
	SPEED_UP = 2,
	SUE_MAX = 3
};
