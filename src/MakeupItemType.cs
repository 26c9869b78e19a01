/*
 * NONE is 0 and the default; nine makeup items follow as 1 to 9.
 */
using UnityEngine;

public enum MakeupItemType
{
	NONE,
	CAT_MASK,
	EYE_BANDAGE,
	EYE_PATCH,
	FAKE_LIPS,
	GAS_MASK,
	MOUTH_COVER,
	OPERA_MASK,
	PACIFIER,
	SHADES,
}
