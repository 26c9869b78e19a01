/// <summary>
/// Three activity kinds, PROCESSING, MICROGAME and OTHER, numbered 0 to 2.
/// </summary>
public enum ActivityType
{
	PROCESSING,
	MICROGAME,
	OTHER,
}
