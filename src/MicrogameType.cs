/*
 * Eight microgame kinds numbered 0 to 7, with CHEMICAL_Z as the default.
 */
using UnityEngine;

public enum MicrogameType
{
	CHEMICAL_Z,
	CLEANSING,
	FEEDING,
	FIXBONES,
	TOOTHBRUSH,
	PHOTO,
	FLOWER,
	MAKEUP
}
