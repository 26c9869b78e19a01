/*
 * Internal timer contract: update, reset with a ratio, and read the elapsed time, the ratio and
 * whether it is finished.
 */
using UnityEngine;

internal interface TimedProcess
{
	void Update();
	void Reset(float timeRatio);
	
	float GetProcessedTime();
	float GetProcessedTimeRatio();
	bool IsFinished();
}
