/// <summary>
/// Nine grid cells in row-major order, TOP_LEFT equals 0 through BOT_RIGHT equals 8.
/// </summary>
public enum ChemZGridPos
{
	TOP_LEFT,	TOP_CENTER,	TOP_RIGHT,
	MID_LEFT,	MID_CENTER,	MID_RIGHT,
	BOT_LEFT,	BOT_CENTER,	BOT_RIGHT
}
