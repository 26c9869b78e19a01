/*
 * Plays one legacy Animation clip on this object together with a set of GMAnimationChild parts,
 * forwarding play, stop, pause, resume and visibility to every part. Initialize must run first to
 * register the clip and turn off autoplay. Update detects the end when the clip stops playing
 * while _playing is set, then clears the flag and fires _OnAnimationEnded once.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class GMAnimation : MonoBehaviour
{
    public delegate void GMAnimationEvent();
    public AnimationClip _mainAnimation;
    public GMAnimationChild[] _animationParts;
    public GMAnimationEvent _OnAnimationEnded;

    private bool _playing;
    private float _animationSpeed;

    public void Initialize()
    {
		animation.AddClip (_mainAnimation, _mainAnimation.name);

        foreach (GMAnimationChild part in _animationParts)
        {
            part.Initialize();
        }

        _playing = false;
        animation.playAutomatically = false;
    }

    void Update()
    {
        // Stop clears _playing first, so an explicit stop does not fire the end event.
        if (_playing && !animation.isPlaying)
            End();
    }

    public void Play()
    {
        _playing = true;
        animation.Play(_mainAnimation.name);
        foreach (GMAnimationChild part in _animationParts)
        {
            part.Play();
        }
    }

    public void Stop()
    {
        _playing = false;
        animation.Stop(_mainAnimation.name);
        foreach (GMAnimationChild part in _animationParts)
        {
            part.Stop();
        }
    }

    public void Pause()
    {
        // The speed is zeroed rather than the clip stopped, so the clip keeps its current time;
        // Resume restores the saved speed.
        _animationSpeed = animation[_mainAnimation.name].speed;
        animation[_mainAnimation.name].speed = 0;
        foreach (GMAnimationChild part in _animationParts)
        {
            part.Pause();
        }
    }

    public void Resume()
    {
        animation[_mainAnimation.name].speed = _animationSpeed;
        foreach (GMAnimationChild part in _animationParts)
        {
            part.Resume();
        }
    }

    private void End()
    {
        _playing = false;
        if (_OnAnimationEnded != null)
            _OnAnimationEnded();
    }

    public void SetVisible(bool show)
    {
        gameObject.SetActive(show);
        foreach (GMAnimationChild part in _animationParts)
        {
            part.SetVisible(show);
        }
    }
}
