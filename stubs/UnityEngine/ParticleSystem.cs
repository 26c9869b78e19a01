// Stand-in for UnityEngine's ParticleSystem (the Unity engine can't be had here).
namespace UnityEngine
{
	/// <summary>
	/// An effect with a play clock and no particles: it plays for its duration (after its start
	/// delay) and then stops, unless it loops. Deactivating its object stops it.
	/// </summary>
	public sealed class ParticleSystem : Component, IEngineTick
	{
		private bool _playing;
		private bool _paused;

		public float duration = 5f;
		public bool loop = true;
		public bool playOnAwake = true;
		public float startDelay;
		public float playbackSpeed = 1f;
		public bool enableEmission = true;

		/// <summary>The play position in seconds.</summary>
		public float time;

		public bool isPlaying { get { return _playing && !_paused; } }
		public bool isPaused { get { return _paused; } }
		public bool isStopped { get { return !_playing; } }

		private ParticleSystem[] Systems(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
		}

		public void Play() { Play(true); }

		public void Play(bool withChildren)
		{
			foreach (ParticleSystem system in Systems(withChildren))
			{
				if (!system._playing) system.time = 0f;
				system._playing = true;
				system._paused = false;
			}
		}

		public void Stop() { Stop(true); }

		public void Stop(bool withChildren)
		{
			foreach (ParticleSystem system in Systems(withChildren))
			{
				system._playing = false;
				system._paused = false;
				system.time = 0f;
			}
		}

		public void Pause() { Pause(true); }

		public void Pause(bool withChildren)
		{
			foreach (ParticleSystem system in Systems(withChildren))
			{
				if (system._playing) system._paused = true;
			}
		}

		public void Clear() { Clear(true); }
		public void Clear(bool withChildren) { }

		void IEngineTick.EngineTick()
		{
			if (!_playing || _paused) return;
			time += Time.deltaTime * playbackSpeed;
			if (time < startDelay + duration) return;
			if (loop && duration > 0f) time = startDelay + Mathf.Repeat(time - startDelay, duration);
			else Stop(false);
		}

		private void OnEnable()
		{
			if (playOnAwake) Play(false);
		}

		private void OnDisable()
		{
			Stop(false);
		}
	}
}
