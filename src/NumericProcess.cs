/*
 * Holds a value eased from `from` to `to` by applying smoothstep to the base timer's ratio. Once
 * the timer has elapsed, the value snaps exactly to `to`; ForceEnd ends the timer for that.
 */
using UnityEngine;

class NumericProcess : AbstractTimedProcess
{
	private float from;
	private float to;
	private float current;
	
	public NumericProcess(float from, float to, float time) : base(time)	
	{
		this.from = from;
		this.to = to;
		this.current = from;
	}
	
	public override void Update()
	{
		 base.Update();
		
		if (GetTimer().HasElapsed())
		{
			current = to;
			return;
		}	
		
		current = InterpolationUtils.Lerp(from,to,InterpolationUtils.SmoothStep(GetTimeRatio()));
	}
	
	public float GetCurrentValue()
	{
		return this.current;
	}
	
	public void ForceEnd()
	{
		GetTimer().EndTimer();
	}
	 
}
