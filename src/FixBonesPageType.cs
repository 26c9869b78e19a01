/*
 * Three pages, SKULL, ARMS and LEGS, numbered 0 to 2.
 */
using UnityEngine;

public enum FixBonesPageType
{
	SKULL,
	ARMS,
	LEGS
}
