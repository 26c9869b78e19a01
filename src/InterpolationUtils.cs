using UnityEngine;

public static class InterpolationUtils
{
	public static float Lerp(float from, float to, float t)
	{
		return from + (to - from) * t;
	}

	/// <summary>
	/// Eases t in [0,1] in and out: 0.5 stays 0.5, the ends are flat.
	/// </summary>
	public static float SmoothStep(float t)
	{
		t = Mathf.Clamp01(t);
		return t * t * (3f - 2f * t);
	}
}
