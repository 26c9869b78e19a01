// Stand-in for UnityEngine's Time (the Unity engine can't be had here).
namespace UnityEngine
{
	// Every frame is one fixed step of 1/30 s, so runs repeat exactly; deltaTime and time follow timeScale.
	public sealed class Time
	{
		internal const float Step = 1f / 30f;
		static float _deltaTime = Step, _time, _realtime, _timeScale = 1f;
		static int _frameCount;

		public static float deltaTime { get { return _deltaTime; } }
		public static float time { get { return _time; } }
		public static float realtimeSinceStartup { get { return _realtime; } }
		public static int frameCount { get { return _frameCount; } }

		public static float timeScale
		{
			get { return _timeScale; }
			set { _timeScale = value < 0f ? 0f : value; }
		}

		internal static void BeginFrame()
		{
			_frameCount++;
			_deltaTime = Step * _timeScale;
			_time += _deltaTime;
			_realtime += Step;
		}

		internal static void Reset()
		{
			_deltaTime = Step;
			_time = 0f;
			_realtime = 0f;
			_timeScale = 1f;
			_frameCount = 0;
		}
	}
}
