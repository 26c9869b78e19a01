/*
 * A pose kind with its duration; the default is HAPPY lasting zero.
 */
using UnityEngine;

public struct PhotoGamePoseData
{
	public PhotoGamePoseType type;
	public float duration;
}
