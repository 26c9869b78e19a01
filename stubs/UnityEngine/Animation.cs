// Stand-in for UnityEngine's Animation (the Unity engine can't be had here).
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// Plays clips by name. Each frame the playing states move on by Time.deltaTime times their speed;
	/// the clip events passed are sent to the object by name, and a clip that does not loop stops and
	/// rewinds at its end. A clip's curves set transform values of the object as it plays.
	/// </summary>
	public sealed class Animation : Behaviour, IEngineTick, IEnumerable
	{
		private class Runtime
		{
			public readonly List<AnimationState> States = new List<AnimationState>();
			public readonly List<KeyValuePair<AnimationState, PlayMode>> Pending = new List<KeyValuePair<AnimationState, PlayMode>>();
		}

		// The play state of each component; a copy of the object starts from its clips, not playing.
		private static readonly ConditionalWeakTable<Animation, Runtime> _runtimes = new ConditionalWeakTable<Animation, Runtime>();

		private AnimationClip _clip;
		private AnimationClip[] _clips = new AnimationClip[0];
		private string[] _clipNames = new string[0];

		public bool playAutomatically = true;
		public WrapMode wrapMode = WrapMode.Default;

		/// <summary>The default clip; setting it also adds it under its own name.</summary>
		public AnimationClip clip
		{
			get { return _clip; }
			set
			{
				_clip = value;
				if (value != null && this[value.name] == null) AddClip(value, value.name);
			}
		}

		/// <summary>The clips the component holds, each under its own name (as a prefab lists them).</summary>
		internal AnimationClip[] animations
		{
			get { return (AnimationClip[])_clips.Clone(); }
			set
			{
				foreach (AnimationClip c in value)
				{
					if (c != null) AddClip(c, c.name);
				}
			}
		}

		private Runtime Run
		{
			get
			{
				Runtime runtime;
				if (!_runtimes.TryGetValue(this, out runtime))
				{
					runtime = new Runtime();
					for (int i = 0; i < _clips.Length; i++) runtime.States.Add(new AnimationState(_clipNames[i], _clips[i]));
					_runtimes.Add(this, runtime);
				}
				return runtime;
			}
		}

		private List<AnimationState> States { get { return Run.States; } }
		private List<KeyValuePair<AnimationState, PlayMode>> Pending { get { return Run.Pending; } }

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null)
			{
				Debug.LogError("AddClip: the clip for '" + newName + "' is null");
				return;
			}
			List<AnimationState> states = States;
			int index = System.Array.IndexOf(_clipNames, newName);
			if (index >= 0)
			{
				AnimationClip[] clips = (AnimationClip[])_clips.Clone();
				clips[index] = clip;
				_clips = clips;
				states.First(s => !s._queued && s.name == newName).clip = clip;
				return;
			}
			_clips = _clips.Concat(new[] { clip }).ToArray();
			_clipNames = _clipNames.Concat(new[] { newName }).ToArray();
			states.Add(new AnimationState(newName, clip));
		}

		public AnimationState this[string name]
		{
			get { return States.FirstOrDefault(s => s.name == name); }
		}

		public bool isPlaying { get { return States.Any(s => s.enabled); } }

		public bool Play() { return _clip != null && Play(_clip.name, PlayMode.StopSameLayer); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

		/// <summary>
		/// Stops the others and plays the named clip; one already playing goes on from where it is.
		/// An inactive object plays nothing.
		/// </summary>
		public bool Play(string animation, PlayMode mode)
		{
			if (!gameObject.activeInHierarchy) return false;
			AnimationState state = this[animation];
			if (state == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState other in States.ToArray())
			{
				if (other != state && other.enabled) StopState(other);
			}
			state.enabled = true;
			return true;
		}

		public bool Play(string animation, AnimationPlayMode mode)
		{
			if (mode == AnimationPlayMode.Queue) return PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer) != null;
			if (mode == AnimationPlayMode.Mix)
			{
				AnimationState state = this[animation];
				if (state != null) state.enabled = true;
				return state != null;
			}
			return Play(animation, PlayMode.StopAll);
		}

		public AnimationState PlayQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer); }

		/// <summary>
		/// Plays a copy of the named state: at once beside the others (PlayNow), or once every other
		/// clip has stopped (CompleteOthers), the queued copies one after another.
		/// </summary>
		public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode)
		{
			AnimationState source = this[animation];
			if (source == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return null;
			}
			AnimationState copy = new AnimationState(animation + " - Queued Clone", source.clip);
			copy.speed = source.speed;
			copy.wrapMode = source.wrapMode;
			copy._queued = true;
			if (queue == QueueMode.PlayNow)
			{
				States.Add(copy);
				copy.enabled = true;
			}
			else
			{
				Pending.Add(new KeyValuePair<AnimationState, PlayMode>(copy, mode));
				StartPending();
			}
			return copy;
		}

		public void Stop()
		{
			Pending.Clear();
			foreach (AnimationState state in States.ToArray()) StopState(state);
		}

		public void Stop(string name)
		{
			string copyName = name + " - Queued Clone";
			Pending.RemoveAll(p => p.Key.name == copyName);
			foreach (AnimationState state in States.ToArray())
			{
				if (state.name == name || state.name == copyName) StopState(state);
			}
		}

		public IEnumerator GetEnumerator() { return States.ToList().GetEnumerator(); }

		private void StopState(AnimationState state)
		{
			state.enabled = false;
			state.time = 0f;
			if (state._queued) States.Remove(state);
		}

		private void StartPending()
		{
			List<KeyValuePair<AnimationState, PlayMode>> pending = Pending;
			if (pending.Count == 0 || isPlaying) return;
			KeyValuePair<AnimationState, PlayMode> next = pending[0];
			pending.RemoveAt(0);
			States.Add(next.Key);
			next.Key.enabled = true;
		}

		private WrapMode WrapOf(AnimationState state)
		{
			if (state.wrapMode != WrapMode.Default) return state.wrapMode;
			return wrapMode;
		}

		void IEngineTick.EngineTick()
		{
			foreach (AnimationState state in States.ToArray())
			{
				if (!state.enabled) continue;
				Advance(state, Time.deltaTime * state.speed);
				Sample(state.clip, state.enabled ? state.time : state.length);
			}
			StartPending();
		}

		// Sets the transform values that the clip's curves give at time t (a clip that ended keeps its last values).
		private void Sample(AnimationClip clip, float t)
		{
			if (clip == null || this == null) return;
			foreach (AnimationClip.Curve curve in clip._curves)
			{
				Transform target = curve.path.Length == 0 ? transform : transform.Find(curve.path);
				if (target != null) curve.Apply(target, t);
			}
		}

		private void Advance(AnimationState state, float delta)
		{
			float length = state.length;
			float from = state.time;
			state.time += delta;
			WrapMode mode = WrapOf(state);
			if (delta < 0f)
			{
				if (state.time > 0f) return;
				if (mode == WrapMode.Loop || mode == WrapMode.PingPong) state.time = Mathf.Repeat(state.time, length > 0f ? length : 1f);
				else StopState(state);
				return;
			}
			if (mode == WrapMode.Loop || mode == WrapMode.PingPong)
			{
				if (length <= 0f) { state.time = 0f; return; }
				while (state.time >= length && state.enabled)
				{
					SendEvents(state, from, length, true);
					state.time -= length;
					from = 0f;
				}
				SendEvents(state, from, state.time, false);
			}
			else if (state.time < length)
			{
				SendEvents(state, from, state.time, false);
			}
			else if (mode == WrapMode.ClampForever)
			{
				if (from < length) SendEvents(state, from, length, true);
				state.time = length;
			}
			else
			{
				SendEvents(state, from, length, true);
				StopState(state);
			}
		}

		/// <summary>
		/// Sends the events with from &lt;= time &lt; to (or &lt;= to), in time order. The receiver gets
		/// the event's string, float or int parameter, or the event itself, by the type it takes.
		/// </summary>
		private void SendEvents(AnimationState state, float from, float to, bool includeEnd)
		{
			if (state.clip == null || state.clip.events == null) return;
			foreach (AnimationEvent e in state.clip.events.OrderBy(ev => ev.time).ToArray())
			{
				if (e.time < from || e.time > to || (!includeEnd && e.time == to)) continue;
				if (this == null || !gameObject.activeInHierarchy) return;
				gameObject.SendMessage(e.functionName, e, SendMessageOptions.DontRequireReceiver);
			}
		}

		private void OnEnable()
		{
			if (playAutomatically && _clip != null) Play();
		}

		private void OnDisable()
		{
			Stop();
		}
	}
}
