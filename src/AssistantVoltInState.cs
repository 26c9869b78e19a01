/// <summary>
/// Volt-in phases 0 to 3; NONE aliases HIDDEN, so both equal 0.
/// </summary>
public enum AssistantVoltInState
{
	HIDDEN,
	FADE_PARTS,
	FADE_WHOLE,
	END,
	NONE = HIDDEN
}
