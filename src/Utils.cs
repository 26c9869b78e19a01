using UnityEngine;

public static class Utils
{
	private static int _seedCount = 0;

	/// <summary>
	/// Gives the randomizer a new seed from the running time, so successive calls do not repeat.
	/// </summary>
	public static void SeedRandomizer()
	{
		_seedCount++;
		Random.seed = (int)(Time.realtimeSinceStartup * 1000f) + _seedCount;
	}
}
