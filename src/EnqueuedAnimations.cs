/*
 * Queues every clip on the required Animation to play one after another when the object starts,
 * each one waiting for the previous one to complete.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class EnqueuedAnimations : MonoBehaviour
{
    private void Start()
    {
        Animation animation = GetComponent<Animation>();

        IList<string> animationNames = new List<string>();
        foreach (AnimationState state in animation)
        {
            animationNames.Add(state.name);
        }

        foreach (string animationName in animationNames)
        {
            animation.PlayQueued(animationName, QueueMode.CompleteOthers,
                PlayMode.StopAll);
        }
    }
}
