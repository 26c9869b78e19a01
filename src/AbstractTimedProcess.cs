/*
 * Runs a process for a fixed base duration using a CountdownTimerUtil. Subclasses advance it
 * through Update, and progress, ratio and finished state all come from the timer that is current
 * at the time.
 */
using UnityEngine;

////////////////////////////////////////////////////////////
//
// AbstractTimedProcess
//
// Process that has a duration with changeable timing
//
////////////////////////////////////////////////////////////

abstract class AbstractTimedProcess : TimedProcess
{
    private float time;
    private CountdownTimerUtil timer;
    
    public AbstractTimedProcess(float time) {
        this.time = time;
        timer = new CountdownTimerUtil(time);
    }
    
    public virtual void Update() {
        timer.Update();
    }
    
    /// <summary>
    /// The base time from the constructor never changes, so ratios don't compound. For example,
    /// time 2 with timeRatio 0.5 makes a 1-second timer, and a later Reset(1) restores 2 seconds.
    /// </summary>
    public virtual void Reset(float timeRatio) {
        timer = new CountdownTimerUtil(time * timeRatio);
    }
    
    public float GetProcessedTime() {
        return GetTimer().GetPolledTime();
    }

    public float GetProcessedTimeRatio() {
        return GetTimer().GetRatio();
    }

    public bool IsFinished() {
        return GetTimer().HasElapsed();
    }

    protected CountdownTimerUtil GetTimer() {
        return timer;
    }
    
    protected float GetTimeRatio() {
        return GetTimer().GetRatio();
    }
    
}
