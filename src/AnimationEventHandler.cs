using UnityEngine;

/// <summary>
/// Receives the animation events of its object's clips and hands them to the delegates: a clip's
/// "AnimationShown" event when the animation is fully shown, its "AnimationEnded" event at the end.
/// </summary>
public class AnimationEventHandler : MonoBehaviour
{
	public delegate void AnimationEventTrigger();

	public AnimationEventTrigger _animationEvent;
	public AnimationEventTrigger _animationShownEvent;

	public void AnimationShown()
	{
		if (_animationShownEvent != null)
		{
			_animationShownEvent();
		}
	}

	public void AnimationEnded()
	{
		if (_animationEvent != null)
		{
			_animationEvent();
		}
	}
}
