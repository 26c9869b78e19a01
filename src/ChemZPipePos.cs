/// <summary>
/// Three vertical pipe positions, TOP, MID and BOT, numbered 0 to 2.
/// </summary>
public enum ChemZPipePos
{
	TOP,
	MID,
	BOT
}
