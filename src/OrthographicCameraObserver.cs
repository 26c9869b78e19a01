/*
 * Callback that receives a new orthographic camera size as a float.
 */
using UnityEngine;

public interface OrthographicCameraObserver
{
	void OnChangeOrthoSize(float newSize);
}
