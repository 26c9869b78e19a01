/*
 * One animation frame: a frame name and a float duration.
 */
using UnityEngine;

public struct SpriterFrameAnim
{
	public string _frameName;
	public float _duration;
}
