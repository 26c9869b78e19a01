// Stand-in for UnityEngine's ParticleSystem (the Unity engine can't be had here).
namespace UnityEngine
{
	/// <summary>
	/// An effect with a play clock and no particles: it plays for its duration and then stops,
	/// unless it loops. Deactivating its object stops it.
	/// </summary>
	public sealed class ParticleSystem : Component, IEngineTick
	{
		private bool _playing;
		private bool _paused;

		public float duration = 5f;
		public bool loop = true;
		public bool playOnAwake = true;

		/// <summary>The play position in seconds.</summary>
		public float time;

		public bool isPlaying { get { return _playing && !_paused; } }

		private ParticleSystem[] Systems(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
		}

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

		public void Pause(bool withChildren)
		{
			foreach (ParticleSystem system in Systems(withChildren))
			{
				if (system._playing) system._paused = true;
			}
		}

		void IEngineTick.EngineTick()
		{
			if (!_playing || _paused) return;
			time += Time.deltaTime;
			if (time < duration) return;
			if (loop && duration > 0f) time = Mathf.Repeat(time, duration);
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
