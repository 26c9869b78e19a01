/// <summary>
/// Three bone tilt positions, LEFT, CENTER and RIGHT, numbered 0 to 2.
/// </summary>
public enum BoneTilt
{
	LEFT,
	CENTER,
	RIGHT
}
