/*
 * BGM is 0 and MUSIC is another name for it; SFX is 1.
 */
using UnityEngine;

public enum VolumeType
{
	BGM,
	SFX,
	MUSIC = BGM
}
