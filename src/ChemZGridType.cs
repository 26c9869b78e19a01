/// <summary>
/// Two grid layouts; NORMAL aliases GRID_3x3, so both equal 0.
/// </summary>
public enum ChemZGridType
{
	GRID_3x3,
	GRID_2x2,
	NORMAL = GRID_3x3
}
