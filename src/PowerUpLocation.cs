/*
 * Three locations numbered 0 to 2, with FUNERARIA as the default.
 */
using UnityEngine;

public enum PowerUpLocation
{
	FUNERARIA,
	STONEDEF,
	WHACK
}
