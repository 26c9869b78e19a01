/// <summary>
/// Cage phases: hidden, entering, fading out, numbered 0 to 2.
/// </summary>
public enum CageState
{
	HIDDEN,
	ENTERING,
	FADEOUT
}
