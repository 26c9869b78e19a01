/*
 * Applies an interpolation at a given ratio to a GMSprite and reports the current ratio.
 */
using UnityEngine;

public interface Interpolate
{
	void Interpolate(float ratio, GMSprite spr);
	float GetRatio();
}
