/*
 * Contract for a game state: lifecycle calls, a per-frame Update given elapsed time, and pointer
 * input handlers.
 */
using UnityEngine;

public interface GameState
{
	/* Basics Functions */
	string GetName();
	void Start();
	void Stop();
	void Update(float delta);
	void Pause();
	void Resume();
	bool IsFinished();
	
	/* Input Functions */
	bool MouseDown(float x,float y);
	bool MouseUp(float x, float y);
	void MouseMove(float x, float y);
	void MouseDown2(float x,float y);
	void MouseUp2(float x, float y);
}
