/*
 * Start and end position and angle for a tween, plus a usable flag.
 */
using UnityEngine;

public struct SpriterTweenData
{
	public float _endAngle;
	public float _endX;
	public float _endY;
	public float _startAngle;
	public float _startX;
	public float _startY;
	public bool _usable;
}
