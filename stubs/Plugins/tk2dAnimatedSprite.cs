// Stand-in for 2D Toolkit's sprite animation (tk2dAnimatedSprite, tk2dSpriteAnimation, its clips and frames).
using UnityEngine;

public class tk2dSpriteAnimationFrame
{
	public tk2dSpriteCollectionData spriteCollection;
	public int spriteId;
}

public class tk2dSpriteAnimationClip
{
	public enum WrapMode
	{
		Loop,
		Once
	}

	public string name = "";
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
	public float fps = 30f;
	public WrapMode wrapMode = WrapMode.Loop;
}

// A library of clips, kept on a prefab.
public class tk2dSpriteAnimation : MonoBehaviour
{
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

	public int GetClipIdByName(string name)
	{
		for (int i = 0; i < clips.Length; i++)
		{
			if (clips[i].name == name) return i;
		}
		return -1;
	}
}

// Plays a clip of anim frame by frame at the clip's fps through Update. A Once clip stops on its
// last frame and then calls animationCompleteDelegate; a Loop clip runs until another Play.
public class tk2dAnimatedSprite : tk2dSprite
{
	public delegate void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId);

	public tk2dSpriteAnimation anim;
	public int clipId;
	public AnimationCompleteDelegate animationCompleteDelegate;

	private tk2dSpriteAnimationClip _playing;
	private float _clipTime;
	private int _frame = -1;

	public void Play(string name)
	{
		int id = anim != null ? anim.GetClipIdByName(name) : -1;
		if (id < 0)
		{
			Debug.LogWarning("tk2d: no clip '" + name + "' to play on " + this.name);
			return;
		}
		Play(id, 0f);
	}

	// clipStartTime is in seconds from the clip's start.
	public void Play(int id, float clipStartTime)
	{
		clipId = id;
		_playing = anim.clips[id];
		_clipTime = clipStartTime * _playing.fps;
		_frame = -1;
		ShowFrame();
	}

	void Update()
	{
		if (_playing == null) return;
		_clipTime += Time.deltaTime * _playing.fps;
		ShowFrame();
	}

	private void ShowFrame()
	{
		tk2dSpriteAnimationClip clip = _playing;
		int count = clip.frames.Length;
		if (count == 0) return;
		int frame = (int)_clipTime;
		bool ended = false;
		if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop) frame %= count;
		else if (frame >= count)
		{
			frame = count - 1;
			ended = true;
		}
		if (frame != _frame)
		{
			_frame = frame;
			SwitchCollectionAndSprite(clip.frames[frame].spriteCollection, clip.frames[frame].spriteId);
		}
		if (ended)
		{
			_playing = null;
			if (animationCompleteDelegate != null) animationCompleteDelegate(this, clipId);
		}
	}
}
