/*
 * Three timer scales, from HIGH as 0 down to LOW as 2.
 */
using UnityEngine;

public enum MicrogameTimerScale
{
	HIGH,
	MID,
	LOW
}
