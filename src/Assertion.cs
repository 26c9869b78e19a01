using UnityEngine;

/// <summary>
/// Checks that report a broken expectation as an error in the log; the caller carries on.
/// </summary>
public static class Assertion
{
	public static void Assert(bool condition, string message)
	{
		if (!condition)
		{
			Debug.LogError("Assertion failed: " + message);
		}
	}

	public static void AssertNotNull(object obj, string message)
	{
		// Unity objects that were destroyed compare equal to null too.
		if (obj == null || (obj is Object && (Object)obj == null))
		{
			Debug.LogError("Assertion failed, null: " + message);
		}
	}
}
