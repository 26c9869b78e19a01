/// <summary>
/// Three achievements-scene states, LOADING through FOCUSED, numbered 0 to 2.
/// </summary>
public enum AchievementsSceneState
{
	LOADING,
	NORMAL,
	FOCUSED,
}
