/*
 * Five parts numbered 0 to 4, with each limb split into left and right.
 */
using UnityEngine;

public enum FixBonesPartType
{
	SKULL,
	L_ARM,
	R_ARM,
	L_LEG,
	R_LEG
}
