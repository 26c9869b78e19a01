using UnityEngine;

/// <summary>
/// HIDDEN is zero and therefore the default. A free stretcher waits hidden off screen, so VACANT
/// (the state GetFreeStretcher looks for) is HIDDEN.
/// </summary>
public enum StationState
{
	HIDDEN,
	ENTERING,
	IDLE,
	EXITING,
	VACANT = HIDDEN
}
