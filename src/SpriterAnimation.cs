/*
 * Holds one parsed animation set: clips by name, frame layouts by name, hotspots, a bounding box
 * and the largest sprite count of any frame, with lookups over them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SpriterAnimation
{
	public string _name;
	public Dictionary<string, SpriterAnimationData> _animations;
	public Dictionary<string, SpriterFrameData> _frames;
	public Dictionary<string, Vector2> _frameHotspots;
	public Rect _box;
	public int _spriteCount;
	
	public SpriterAnimation()
	{
		_name = String.Empty;
		_animations = new Dictionary<string, SpriterAnimationData>();
		_frames = new Dictionary<string, SpriterFrameData>();
		_frameHotspots = new Dictionary<string, Vector2>();
		_spriteCount = 0;
	}
	
	/// <summary>
	/// Collects the image name of every sprite in every frame; duplicates are kept.
	/// </summary>
	public List<string> GetSpriteList()
	{
		List<string> list = new List<string>();
		foreach(string key in _frames.Keys)
		{
			SpriterFrameData frame = _frames[key];
			foreach(SpriterFrameSpriteData spr in frame._frameSprites)
			{
				list.Add(spr._image);
			}
		}
		return list;
	}
	
	/// <summary>
	/// Returns the first frame of whichever clip the dictionary enumerates first, or null when
	/// there are no clips.
	/// </summary>
	public SpriterFrameData GetDefaultFrameData()
	{
		foreach(string key in _animations.Keys)
		{
			SpriterAnimationData action = _animations[key];
			SpriterFrameAnim frameanim = action._frames[0];
			return _frames[frameanim._frameName];
		}
		
		return null;
	}
	
	public SpriterFrameData GetFrameData(string frameName)
	{
		if(_frames.ContainsKey(frameName))
		{
			return _frames[frameName];
		}
		return null;
	}
	
	/// <summary>
	/// Unknown names give a new empty SpriterAnimationData rather than null.
	/// </summary>
	public SpriterAnimationData GetAnimData(string clipName)
	{
		SpriterAnimationData animData;
		
		animData = new SpriterAnimationData();

		if(_animations.ContainsKey(clipName))
		{
			animData = _animations[clipName];
		}
		
		return animData;
	}
}
