/*
 * Three power-ups numbered 0 to 2; COUNT, value 3, equals how many come before it.
 */
using UnityEngine;

public enum FunerariaPowerUpType
{
	CHAMOMILE,
	PILL,
	WEIGHT,
	COUNT
}
