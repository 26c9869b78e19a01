/*
 * Lifecycle contract: GetName, Play, Stop, pause and resume, a parameterless Update, and a
 * completion check.
 */
using UnityEngine;

public interface State
{
	/* Basics Functions */
	string GetName();
	void Play();
	void Stop();
	void Update();
	void Pause();
	void Resume();
	bool IsFinished();
}
