/*
 * Explicit values start at 1, so 0 names no member; STEROID_CHAIR, 15, comes after COUNT, 14.
 */
using UnityEngine;

public enum StationType
{
	STRETCHER = 1,
	CASKET = 2,
	CLEANSING = 3,
	CHEMICALZ = 4,
	BONEFIX = 5,
	FEEDING = 6,
	TOOTHBRUSH = 7,
	MAKEUP = 8,
	PICTURE = 9,
	FLOWER = 10,
	GRAVE = 11,
	FREEZER = 12,
	LEVER = 13,
	COUNT = 14,
	STEROID_CHAIR = 15
}
