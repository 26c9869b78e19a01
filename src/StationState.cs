using UnityEngine;

/// <summary>
/// HIDDEN is zero and therefore the default.
/// </summary>
public enum StationState
{
	HIDDEN,
	ENTERING,
	IDLE,
	EXITING,
	VACANT = IDLE
}
