/// <summary>
/// Six character parts numbered 0 to 5; COUNT equals 6, and BODY aliases TORSO, value 1.
/// </summary>
public enum CharacterParts
{
	HEAD,
	TORSO,
	LEFTARM,
	RIGHTARM,
	LEFTLEG,
	RIGHTLEG,
	COUNT,
	BODY = TORSO
}
