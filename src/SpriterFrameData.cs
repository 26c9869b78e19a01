/*
 * Holds one named frame layout: the ordered sprites to draw, where list position i is shown by
 * part i.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SpriterFrameData
{
	public string _frameDataName;
	public List<SpriterFrameSpriteData> _frameSprites;
	
	public SpriterFrameData()
	{
		_frameDataName = String.Empty;
		_frameSprites = new List<SpriterFrameSpriteData>();
	}
}
