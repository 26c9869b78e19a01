/// <summary>
/// Four button visual states, NORMAL through DISABLED, numbered 0 to 3.
/// </summary>
public enum ButtonState
{
	NORMAL,
	HOVER,
	CLICK,
	DISABLED
}
