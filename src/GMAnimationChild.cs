/*
 * Plays one assigned clip on the required Animation component; Initialize must run first to
 * register it by name, and Pause stores the clip speed that Resume later restores.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class GMAnimationChild : MonoBehaviour {
	
	public AnimationClip clip;
	private float _animationSpeed;
	
	public GMAnimationChild()
	{
		
	}

	public void Initialize()	{
		animation.AddClip(clip,clip.name);
		animation.playAutomatically = false;
	}
	
	public void Play()
	{
		animation.Play(clip.name);
	}
	
	public void Stop()
	{
		animation.Stop(clip.name);
	}
	
	public void Pause()
	{
		_animationSpeed = animation[clip.name].speed;
		animation[clip.name].speed = 0;
	}
	
	public void Resume()
	{
		animation[clip.name].speed = _animationSpeed;
	}
	
	public void SetVisible(bool show)
	{
		gameObject.SetActive(show);
	}
}
