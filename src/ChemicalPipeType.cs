/// <summary>
/// Three pipe shapes, STRAIGHT, ELBOW and CROSS, numbered 0 to 2.
/// </summary>
public enum ChemicalPipeType
{
	STRAIGHT,
	ELBOW,
	CROSS
}
