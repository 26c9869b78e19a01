using UnityEngine;

/// <summary>
/// HIDDEN is zero and therefore the default.
/// </summary>
public enum WindowState
{
	HIDDEN,
	ENTERING,
	NORMAL,
	LEAVING,
	NOT_ACTIVE
}
