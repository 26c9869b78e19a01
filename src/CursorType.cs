/*
 * Cursor kinds with INVALID equal to 0 and seven usable cursors from 1 to 7.
 */
using UnityEngine;

public enum CursorType {
	INVALID,
	NORMAL,
	DRAG,
	WHACK,
	BONE_FIX,
	CROSSHAIR,
	CLIPPER,
	TOOTHBRUSH
};
