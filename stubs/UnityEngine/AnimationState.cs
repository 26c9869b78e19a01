// Stand-in for UnityEngine's AnimationState (the Unity engine can't be had here).
namespace UnityEngine
{
	/// <summary>One clip of an Animation with its play position, speed and wrap mode.</summary>
	public sealed class AnimationState
	{
		internal bool _queued;

		public string name;
		public AnimationClip clip;
		public float time;
		public float speed = 1f;
		public WrapMode wrapMode = WrapMode.Default;

		internal AnimationState(string name, AnimationClip clip)
		{
			this.name = name;
			this.clip = clip;
		}

		public float length { get { return clip != null ? clip.length : 0f; } }

		/// <summary>True while it plays; setting it starts or stops it without rewinding.</summary>
		public bool enabled { get; set; }
	}
}
