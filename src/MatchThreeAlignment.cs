/*
 * Two alignments: VERTICAL is 0 and the default, HORIZONTAL is 1.
 */
using UnityEngine;

public enum MatchThreeAlignment
{
	VERTICAL,
	HORIZONTAL
}
