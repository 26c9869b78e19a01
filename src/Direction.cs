/*
 * Movement directions; STOP equals 0 and the four directions are 1 to 4.
 */
using UnityEngine;

public enum Direction {
	STOP,
	LEFT,
	RIGHT,
	UP,
	DOWN
}
