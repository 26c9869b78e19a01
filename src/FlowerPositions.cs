/*
 * Pairs a FlowerType with a Vector3; by default the type is NONE and the position is the origin.
 */
using UnityEngine;

public struct FlowerPositions
{
	public FlowerType type;
	public Vector3 position;
}
