// Stand-in for UnityEngine's AudioSource (the Unity engine can't be had here).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Plays its clip silently: it counts as playing until the clip's length has passed (scaled by
	/// pitch), or for as long as it loops. Sound runs on real time, so Time.timeScale does not slow it.
	/// </summary>
	public sealed class AudioSource : Behaviour, IEngineTick
	{
		private bool _playing;
		private bool _paused;
		private List<float> _oneShots = new List<float>();

		public AudioClip clip;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public float volume = 1f;
		public float pitch = 1f;
		public float panLevel = 1f;
		public float dopplerLevel = 1f;
		public int priority = 128;

		/// <summary>The play position in seconds.</summary>
		public float time;

		public bool isPlaying { get { return !_paused && (_playing || _oneShots.Count > 0); } }

		public void Play()
		{
			_paused = false;
			_playing = clip != null;
			time = 0f;
		}

		public void Stop()
		{
			_playing = false;
			_paused = false;
			_oneShots = new List<float>();
			time = 0f;
		}

		public void Pause() { _paused = true; }

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null) return;
			_oneShots = new List<float>(_oneShots) { clip.length };
		}

		/// <summary>Plays the clip from a new object at the position, which is destroyed when the clip ends.</summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			if (clip == null) return;
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.Play();
			Object.Destroy(go, clip.length);
		}

		void IEngineTick.EngineTick()
		{
			if (_paused) return;
			float delta = Time.Step;
			if (_oneShots.Count > 0)
			{
				List<float> left = new List<float>();
				foreach (float remaining in _oneShots)
				{
					if (remaining - delta > 0f) left.Add(remaining - delta);
				}
				_oneShots = left;
			}
			if (!_playing) return;
			float length = clip != null ? clip.length : 0f;
			time += delta * Mathf.Abs(pitch);
			if (time < length) return;
			if (loop) time = length > 0f ? Mathf.Repeat(time, length) : 0f;
			else { _playing = false; time = 0f; }
		}

		private void OnEnable()
		{
			if (playOnAwake && clip != null) Play();
		}

		private void OnDisable()
		{
			Stop();
		}
	}
}
