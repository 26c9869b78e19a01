/*
 * INVALID is 0 and the default; the escape stages follow as 1 to 4.
 */
using UnityEngine;

public enum ZombieWhackEscapeState
{
	INVALID,
	BURRIED,
	ESCAPING_ARM,
	ESCAPING_HALF,
	ESCAPED
}
