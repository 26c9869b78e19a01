/*
 * Drives the alpha of its sprite list through a repeating cycle. The first half of _cycle fades
 * from _maxAlpha to _minAlpha, and the second half fades back; _reverse swaps the two halves. The
 * next _cycleBreak seconds hold the last value, and then _timer wraps to 0. The Start methods
 * place _timer at the point in the first half that matches a given alpha, and the Stop methods
 * freeze it.
 */
using UnityEngine;

using System.Collections.Generic;

/**
 * Blinker
 * 
 * Component for a sprite which constantly fades from one alpha to another.
 */
public class Blinker : MonoBehaviour {
	public float _maxAlpha = 1f;
	public float _minAlpha;
	public float _cycle = 1f;
	public float _cycleBreak = 2f;
	public bool _pause;
	public bool _play = true;
	public bool _useFade = true;
	public bool _reverse;
	public List<GMSprite> _spriteList;

	private float _alpha = 1f;
	private float _timer = 0f;
	
	/// <summary>
	/// Awake overwrites the inspector values, including the sprite list, which then holds only this
	/// object's own GMSprite if it has one.
	/// </summary>
	private void Awake() {
		_maxAlpha = 1f;
		_minAlpha = 0.5f;
		_cycle = 1f;
		_cycleBreak = 2f;
		_pause = false;
		_play = true;
		_useFade = true;
		
		// Starting past cycle plus break makes the first Update wrap the timer to 0 without
		// writing an alpha.
		_timer = _cycle + _cycleBreak; //Start from end
		_alpha = 1f;
		
		GMSprite sprite = gameObject.GetComponent<GMSprite>();
	
		_spriteList = new List<GMSprite>();

		if (sprite != null) {
			_spriteList.Add(sprite);
		}
	}

	public void HideSprites()
	{
		// Only writes alpha 0 and leaves _play unchanged, so a running blinker overwrites it on
		// its next fading frame.
		for (int index = 0; index < _spriteList.Count; ++index)
			_spriteList[index].SetAlpha(0);
	}
	
	public void StartBlinker(float alpha = 1f) {
		_timer = 0f;
		_alpha = alpha;
		
		if (_alpha != 1f) {
			_alpha = Mathf.Clamp(_alpha, _minAlpha, _maxAlpha);
			// Inverts the fade-out lerp. With min 0.5, max 1 and cycle 1, alpha 0.75 gives (1 -
			// 0.75) / 0.5 * 0.5 = 0.25 s, and Lerp(1, 0.5, 0.5) is 0.75 there.
			_timer = (_maxAlpha - _alpha)/(_maxAlpha - _minAlpha) * _cycle/2f;
		}
		
		_play = true;
	}
	
	public void StartBlinkerRandom(float alpha = 1f) {
		_timer = 0f;
		_alpha = alpha;
		
		if (_alpha != 1f) {
			// The argument only decides whether a random start is used; any value other than 1
			// picks a uniform alpha between min and max.
			_alpha = _minAlpha + Random.value*(_maxAlpha - _minAlpha);
			_timer = (_maxAlpha - _alpha)/(_maxAlpha - _minAlpha) * _cycle/2f;
		}
		
		_play = true;
	}
	
	public void SetCycle(float cycle) {
		_cycle = cycle;
		
		// Places the timer for the new cycle length from the current alpha, always as a point in
		// the fade-out half.
		if (_play) _timer = (_maxAlpha - _alpha)/(_maxAlpha - _minAlpha) * _cycle/2f;
	}
	
	public void StopBlinker() {
		_play = false;
	}
	
	public void StopBlinkerWithAlpha(float alpha = 0f) {
		_play = false;
		_alpha = alpha;
		SetAlpha();
	}
	
	private void Update() {	
		if (_pause || !_play) return;

		_timer += Time.deltaTime;
		
		if (_timer <= 0.5f*_cycle) {
			float t = _timer/(0.5f*_cycle);
			if (_reverse)
				FadeIn(t);
			else
				FadeOut(t);
		}
		else if (_timer <= _cycle) {
			float t = (_timer - 0.5f*_cycle)/(0.5f*_cycle);
			if (_reverse)
				FadeOut(t);
			else
				FadeIn(t);
		}
		else if (_timer > (_cycle + _cycleBreak)){
			_timer = 0f;
		}
	}

	private void FadeOut(float t) {
		if (_useFade)
			_alpha = Mathf.Lerp(_maxAlpha, _minAlpha, t);
		else 
			_alpha = _minAlpha;

		SetAlpha();
	}
	
	private void FadeIn(float t) {
		if (_useFade)
			_alpha = Mathf.Lerp(_minAlpha, _maxAlpha, t);
		else
			_alpha = _maxAlpha;

		SetAlpha();
	}

	private void SetAlpha() {
		for(int index = 0; index < _spriteList.Count; ++index)
			_spriteList[index].SetAlpha(_alpha);
	}
}
