using UnityEngine;

/// <summary>
/// HIDDEN is zero and therefore the default; NOT_ACTIVE is another name for it.
/// </summary>
public enum WindowState
{
	HIDDEN,
	ENTERING,
	NORMAL,
	LEAVING,
	NOT_ACTIVE = HIDDEN
}
