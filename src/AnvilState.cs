/// <summary>
/// Four anvil phases: hidden, entering, hit, then leaving, numbered 0 to 3.
/// </summary>
public enum AnvilState
{
	HIDDEN,
	ENTERING,
	HIT,
	LEAVING
}
