/// <summary>
/// Three cutscene transitions, MOVE, STILL and FADE, numbered 0 to 2, with MOVE as the default.
/// </summary>
public enum cutsceneTransitions
{
	MOVE,
	STILL,
	FADE
}
