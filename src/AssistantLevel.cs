/// <summary>
/// Assistant completion levels with explicit values: INCOMPLETE 0, NORMAL 1, UPGRADED 2.
/// </summary>
public enum AssistantLevel
{
	INCOMPLETE = 0,
	NORMAL = 1,
	UPGRADED = 2
}
