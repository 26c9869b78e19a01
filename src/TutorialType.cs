/// <summary>
/// Tutorial ids that are checked outside the tutorial data.
/// </summary>
public static class TutorialType
{
	public const int MYSTERY_CRATE_ONSCREEN = 22;
}
