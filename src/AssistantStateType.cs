/// <summary>
/// Six assistant state kinds, HIDDEN through IDLE, numbered 0 to 5.
/// </summary>
public enum AssistantStateType
{
	HIDDEN,
	ZOMBIE_WALK,
	WHACKED_LEAVING,
	WALKING,
	PROCESSING,
	IDLE
}
