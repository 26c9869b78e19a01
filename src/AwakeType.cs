/// <summary>
/// Four awake behaviours numbered 0 to 3; COUNT equals 4, their total.
/// </summary>
public enum AwakeType
{
	NORMAL,
	ATTACK_BONNIE,
	WAKEUP_ZOMBIES,
	DESTROY_STATION,
	COUNT
}
