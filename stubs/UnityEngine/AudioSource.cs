// Stand-in for UnityEngine's AudioSource (the Unity engine can't be had here).
namespace UnityEngine
{
	/// <summary>Keeps the settings the game gives a sound; nothing can be heard here, so Play and Stop leave no trace.</summary>
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool mute;
		public float volume = 1f;
		public float panLevel = 1f;
		public float dopplerLevel = 1f;
		public int priority = 128;

		public void Play() { }
		public void Stop() { }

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
	}
}
