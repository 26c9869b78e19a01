/*
 * Four bullet patterns numbered 0 to 3, with NORMAL as the default.
 */
using UnityEngine;

public enum PowerBulletType
{
	NORMAL,
	DUAL,
	TRIPLE,
	SCATTER
}
