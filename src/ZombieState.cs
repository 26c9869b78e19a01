/*
 * Per-zombie state contract that reports its ZombieStateType, with lifecycle calls and a timed
 * Update.
 */
using UnityEngine;

public interface ZombieState
{
	ZombieStateType GetStateType();
	void Start();
	void Stop();
	void Update(float delta);
	void Pause();
	void Resume();
	bool IsFinished();
}
