/*
 * Three map states; LOADING is 0 and therefore the default.
 */
using UnityEngine;

public enum MapState
{
	LOADING,
	NORMAL,
	TOWNFOCUS
}
