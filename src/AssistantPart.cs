/// <summary>
/// Five assistant body parts numbered 0 to 4; COUNT equals 5, their total.
/// </summary>
public enum AssistantPart
{
	HEAD,
	TORSO,
	HAND1,
	HAND2,
	LEG1,
	COUNT
}
