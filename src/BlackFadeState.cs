/// <summary>
/// Black fade cycle phases: hidden, fading in, shown, fading out, numbered 0 to 3.
/// </summary>
public enum BlackFadeState
{
	HIDDEN,
	FADING_IN,
	SHOWN,
	FADING_OUT
}
