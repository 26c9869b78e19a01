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
