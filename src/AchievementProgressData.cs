/// <summary>
/// Declares no fields or methods, and its constructor does nothing.
/// </summary>
public class AchievementProgressData
{
	public AchievementProgressData ()
	{
	}
}
