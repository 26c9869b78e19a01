// Stand-in for UnityEngine's Random (the Unity engine can't be had here).
namespace UnityEngine
{
	/// <summary>
	/// One shared generator with a fixed starting seed, so runs repeat exactly.
	/// </summary>
	public static class Random
	{
		private static int _seed = 0;
		private static System.Random _generator = new System.Random(0);

		public static int seed
		{
			get { return _seed; }
			set { _seed = value; _generator = new System.Random(value); }
		}

		/// <summary>A number between 0 and 1.</summary>
		public static float value
		{
			get { return (float)_generator.NextDouble(); }
		}

		/// <summary>A number from min up to max, max left out.</summary>
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		/// <summary>A number from min up to max, max left out; min when the two are equal.</summary>
		public static int Range(int min, int max)
		{
			if (min < max) return min + _generator.Next(max - min);
			if (min > max) return min - _generator.Next(min - max);
			return min;
		}
	}
}
