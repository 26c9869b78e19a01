// Stand-in for UnityEngine's AnimationClip and AnimationEvent (the Unity engine can't be had here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// A clip's length and its events; the Animation component plays it and sends the events.
	public class AnimationClip : Object
	{
		public float length { get; set; }

		internal List<AnimationEvent> _events = new List<AnimationEvent>();

		public AnimationEvent[] events
		{
			get { return _events.ToArray(); }
			set { _events = new List<AnimationEvent>(value ?? new AnimationEvent[0]); }
		}

		public void AddEvent(AnimationEvent evt)
		{
			_events.Add(evt);
			_events.Sort((a, b) => a.time.CompareTo(b.time));
		}

		// Curves that move a transform value of the object (or of the child at path) as the clip plays.
		internal List<Curve> _curves = new List<Curve>();

		/// <summary>
		/// One animated value, "localPosition.x" ... "localScale.z", straight between its keys
		/// (time, value) and held before the first and after the last.
		/// </summary>
		internal sealed class Curve
		{
			public string path = "";
			public string property = "";
			public float[] times = new float[0];
			public float[] values = new float[0];

			public void Apply(Transform target, float t)
			{
				if (values.Length == 0) return;
				int i = 0;
				while (i < times.Length - 1 && times[i + 1] <= t) i++;
				float v = values[i];
				if (i < times.Length - 1 && t > times[i]) v = Mathf.Lerp(values[i], values[i + 1], (t - times[i]) / (times[i + 1] - times[i]));
				string[] parts = property.Split('.');
				bool scale = parts[0] == "localScale";
				Vector3 vec = scale ? target.localScale : target.localPosition;
				vec["xyz".IndexOf(parts[1])] = v;
				if (scale) target.localScale = vec; else target.localPosition = vec;
			}
		}
	}

	public sealed class AnimationEvent
	{
		public float time { get; set; }
		public string functionName { get; set; } = "";
		public string stringParameter { get; set; } = "";
		public float floatParameter { get; set; }
		public int intParameter { get; set; }

		// What a receiving method with a parameter of that type gets, as Unity picks it.
		internal object ArgumentFor(Type t)
		{
			if (t == typeof(string)) return stringParameter;
			if (t == typeof(float)) return floatParameter;
			if (t == typeof(int)) return intParameter;
			if (t.IsEnum) return Enum.ToObject(t, intParameter);
			if (t.IsInstanceOfType(this)) return this;
			return null;
		}
	}
}
