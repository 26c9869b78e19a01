// Stand-in for the AndroidDisplayMetrics class (android.util.DisplayMetrics of the device's screen).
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
