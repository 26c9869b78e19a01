/*
 * Three stain kinds numbered 0 to 2, so STAIN_1 is 0.
 */
using UnityEngine;

public enum ToothbrushStainType
{
	STAIN_1,
	STAIN_2,
	STAIN_3
}
