/*
 * Switches a tk2d animated sprite between hit, walk and idle clips. Every _delays seconds a
 * countdown replays hit and sets walking. The A, D and W keys play hit, walk and idle directly,
 * and HitCompleteDelegate picks the clip that follows a hit.
 */
using UnityEngine;

public class AnimationController : MonoBehaviour 
{
	tk2dAnimatedSprite anim;
	public float _delays = 1f;
	float _currenttime;
	bool walking;
	void Start () 
	{
		anim = GetComponent<tk2dAnimatedSprite>();
		_currenttime = _delays;
		
	}
	/// <summary>
	/// Runs when a hit clip ends. Switching to walk detaches this callback, while switching to idle
	/// leaves it attached.
	/// </summary>
	void HitCompleteDelegate(tk2dAnimatedSprite sprite, int clipId)
	{
		if (walking){
		anim.Play("walk");
		anim.animationCompleteDelegate = null;
		}
		else{
		anim.Play("idle");
		}
	}
	// Update is called once per frame
	void Update () 
	{
		_currenttime -= Time.deltaTime;
		if (_currenttime < 0)
		{
			_currenttime = _delays;
			walking = true;
			anim.Play("hit");
			anim.animationCompleteDelegate = HitCompleteDelegate;
		}
		if (Input.GetKeyDown(KeyCode.A))
		{
			anim.Play("hit");
			anim.animationCompleteDelegate = HitCompleteDelegate;
		}
		if (Input.GetKeyDown(KeyCode.D))
		{
			anim.Play("walk");
			anim.animationCompleteDelegate = null;
			walking = true;
		}
		if (Input.GetKeyDown(KeyCode.W))
		{
			anim.Play("idle");
			anim.animationCompleteDelegate = null;
			walking = false;
		}
	}
}
