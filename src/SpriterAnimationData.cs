/*
 * An animation name with its list of frames; the list is null until assigned.
 */
using UnityEngine;
using System.Collections.Generic; // For List<> usage.

public struct SpriterAnimationData
{
	public string _animName;
	public List<SpriterFrameAnim> _frames;
}
