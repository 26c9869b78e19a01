/// <summary>
/// Crate phases: hidden, entering, idle, leaving, numbered 0 to 3.
/// </summary>
public enum CrateState
{
	HIDDEN,
	ENTERING,
	IDLE,
	LEAVING
}
