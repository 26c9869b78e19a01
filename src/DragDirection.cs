/// <summary>
/// Two drag directions: POSITIVE equals 0 and NEGATIVE equals 1.
/// </summary>
public enum DragDirection
{
	POSITIVE,
	NEGATIVE
}
