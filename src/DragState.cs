/// <summary>
/// Drag progress states: INACTIVE, ACTIVE and DONE, numbered 0 to 2.
/// </summary>
public enum DragState
{
	INACTIVE,
	ACTIVE,
	DONE
}
