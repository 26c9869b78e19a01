/*
 * Two projectile weights: LIGHT is 0 and the default, HEAVY is 1.
 */
using UnityEngine;

public enum MatchThreeProjectileType
{
	LIGHT,
	HEAVY
}
