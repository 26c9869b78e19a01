/*
 * Three stroke patterns, ARC, CIRCLE and ZIGZAG, numbered 0 to 2.
 */
using UnityEngine;

public enum ToothbrushDirectionType
{
	ARC,
	CIRCLE,
	ZIGZAG
}
