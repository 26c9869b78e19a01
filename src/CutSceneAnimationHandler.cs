/*
 * Steps through a list of legacy Animation clip names, each paired by index with a style that
 * decides how the clip is queued or played. Each PlayAnimation call handles one entry, and queue
 * styles recurse straight to the next entry, so a run of them is issued in a single call. Other
 * styles wait for the caller's next call. Optional fades run through a NumericProcess whose value
 * Update writes into the material alpha. Past the last entry, endStyle decides whether to stop,
 * leave or hide.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CutSceneAnimationHandler : MonoBehaviour
{
	public CutSceneEndStyle endStyle;
	public List<string> animationList;
	public List<CutSceneAnimationStyle> animationTypes;
	public List<bool> useFade;
	public float fadeDuration = 0.5f;
	private int currentAnimationIdx;
	private NumericProcess numericProcess;
	private bool fade;

	public void PlayAnimation()
	{
		// Names and styles are read by the same index, so mismatched list lengths turn every call
		// into a no-op.
		if (animationList == null || animationTypes == null || animationList.Count != animationTypes.Count)
			return;

		// End of animation list.
		if (animationList.Count <= currentAnimationIdx)
		{
			EndAnimation();
			return;
		}
		
		// Play next animation
		if (currentAnimationIdx > 0 && animationList [currentAnimationIdx - 1] != string.Empty)
		{
			StopAnimation ();
		}

		// Starts the animation if name isn't empty
		if (animationList[currentAnimationIdx] != string.Empty)
		{
			StartAnimation ();
		}
		// No animation, just stop it.
		else if (animation != null)
		{
			animation.Stop ();
		}
		
		// Incremented before the switch so that it reads the style of the entry just started. For
		// example, styles [QUEUE, WAIT] start both clips in one call and the next call ends the
		// list.
		currentAnimationIdx++;

		// Do not wait until end of the animation. Play next animation now.
		switch(animationTypes[currentAnimationIdx-1])
		{
		case CutSceneAnimationStyle.QUEUE:
		case CutSceneAnimationStyle.QUEUE_START:
		case CutSceneAnimationStyle.QUEUE_START_INSTANT:
			PlayAnimation();
			break;
		default:
			break;
		}
	}
	
	private void EndAnimation()
	{
		switch (endStyle)
		{
		case CutSceneEndStyle.STOP:
			animation.Stop();
			break;
			
		case CutSceneEndStyle.FINISH:
			break;
		case CutSceneEndStyle.HIDE:
			if (renderer != null)
				renderer.enabled = false;
			break;
		default:
			break;
		}
	}

	private void StopAnimation()
	{
		if (animation == null)
			return;
		if (!animation.isPlaying)
			return;

		// Returns early when the entry about to play has useFade false. Indexes past the end of
		// useFade fall through and do fade.
		if (currentAnimationIdx < useFade.Count && !useFade[currentAnimationIdx])
			return;

		if (!animation.isPlaying)
			return;

		// Stop animation.
		animation.Stop(animationList [currentAnimationIdx - 1]);
		
		// Alpha runs from 1 to 0 over fadeDuration, and the flag makes the next StartAnimation
		// fade back in from 0 to 1.
		numericProcess = new NumericProcess(1.0f, 0.0f, fadeDuration);
		fade = true;
	}

	private void StartAnimation()
	{
		if (animation == null)
		{
			Debug.LogWarning (gameObject.name + " has no animation");
			return;
		}
		
		switch(animationTypes[currentAnimationIdx])
		{
		case CutSceneAnimationStyle.QUEUE_START_INSTANT:
			// Queue animation, play it now, and DO NOT stop the current animation.
			animation.PlayQueued(animationList[currentAnimationIdx],
			                     QueueMode.PlayNow,
			                     PlayMode.StopAll);
			break;
		case CutSceneAnimationStyle.QUEUE_START:
			// Info: QUEUE_START = queue, start at different time

			// Stop previous animation.
			if (currentAnimationIdx > 0 && animationList [currentAnimationIdx-1] != string.Empty)
			{
				animation.Stop(animationList [currentAnimationIdx-1]);	
			}
			
			// Queue animation and play it now.
			animation.PlayQueued(animationList[currentAnimationIdx],
			                     QueueMode.CompleteOthers,
			                     PlayMode.StopAll);
			break;
		case CutSceneAnimationStyle.QUEUE:
		case CutSceneAnimationStyle.QUEUE_END:
			// Queue animation and play it after.
			animation.PlayQueued(animationList[currentAnimationIdx],
		                     QueueMode.CompleteOthers,
		                     PlayMode.StopAll);
			break;
		case CutSceneAnimationStyle.STOP_OTHERS:
			animation.Play(animationList[currentAnimationIdx],
			               AnimationPlayMode.Stop);
			break;
		case CutSceneAnimationStyle.WAIT:
			animation.Play(animationList[currentAnimationIdx],
			               AnimationPlayMode.Queue);
			break;
		default:
			break;
		}

		if (fade)
		{
			numericProcess = new NumericProcess(0.0f, 1.0f, fadeDuration);
			fade = false;
		}
	}
	
	void Awake(){
		// Created already ended, so Update does nothing until a fade is started.
		numericProcess = new NumericProcess(1.0f, 0.0f, fadeDuration);
		numericProcess.ForceEnd();
	}
	
	void Update()
	{
		if (numericProcess.IsFinished())
			return;
			
		numericProcess.Update();
			
		// Has fade process.
		if (renderer.material.HasProperty("_Color"))
		{
			Color color = renderer.material.color;
			color.a = numericProcess.GetCurrentValue();

            renderer.material.color = color;
		}
	}
	
}
