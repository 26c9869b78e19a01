/// <summary>
/// Four pipe channel sides in clockwise order starting from TOP, numbered 0 to 3.
/// </summary>
public enum ChemicalPipeChannel
{
	TOP,
	LEFT,
	BOTTOM,
	RIGHT
};
