/*
 * Five pose kinds numbered 0 to 4, with HAPPY first and the default.
 */
using UnityEngine;

public enum PhotoGamePoseType
{
	HAPPY,
	SHY,
	ANGRY,
	SLEEPING,
	PHOTOBOMB
}
