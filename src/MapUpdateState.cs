using UnityEngine;

/// <summary>
/// Update takes no delta, unlike GameState.Update.
/// </summary>
public interface MapUpdateState
{
	/* Basics Functions */
	void Start();
	void Update();
	
	/* Input Functions */
	bool MouseDown(float x,float y);
	bool MouseUp(float x, float y);
	void MouseMove(float x, float y);
	
	// destroy the memory
	void Destroy();
}
