// Stand-in for the AndroidDisplayMetrics helper (android.util.DisplayMetrics of the device's screen).
using UnityEngine;

public static class AndroidDisplayMetrics
{
	public static int WidthPixels
	{
		get { return Screen.width; }
	}

	public static int HeightPixels
	{
		get { return Screen.height; }
	}
}
