using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The heroes' vehicle in the chase, the other side of MatchThreeManiac: entrance, idle, hit, win
/// and lose animations, and the mini zombie sprites that climb aboard when they attack.
/// </summary>
public class MatchThreeHeroes : MonoBehaviour {
	//
	// Animations for the heroes.
	//
	public GMAnimation _entranceAnimation;
	public GMAnimation _idleAnimation;
	public GMAnimation _hitAnimation;
	public GMAnimation _winAnimation;
	public GMAnimation _loseAnimation;

	// Paired by index with the maniac's mini zombies (MatchThreeManager.PrepareZombies).
	public GameObject[] _miniZombies;

	private MatchThreeCharacterState _currentState;
	private Dictionary<MatchThreeCharacterState, GMAnimation> _animations;

	//
	// Sets up the animations, all hidden; nothing plays until StartEntrance.
	//
	public void Initialize() {
		_animations = new Dictionary<MatchThreeCharacterState, GMAnimation>();

		InitializeAnimation(MatchThreeCharacterState.INTRO, _entranceAnimation);
		InitializeAnimation(MatchThreeCharacterState.IDLE, _idleAnimation);
		InitializeAnimation(MatchThreeCharacterState.HIT, _hitAnimation);
		InitializeAnimation(MatchThreeCharacterState.WIN, _winAnimation);
		InitializeAnimation(MatchThreeCharacterState.LOSE, _loseAnimation);

		_currentState = MatchThreeCharacterState.LOADING;

		// The entrance and a hit fall back to idle; WIN and LOSE stay on their last frame.
		_animations[MatchThreeCharacterState.INTRO]._OnAnimationEnded = StartIdle;
		_animations[MatchThreeCharacterState.HIT]._OnAnimationEnded = StartIdle;
	}

	private void InitializeAnimation(MatchThreeCharacterState state, GMAnimation anim) {
		anim.Initialize();
		anim.SetVisible(false);
		_animations.Add(state, anim);
	}

	private void SetState(MatchThreeCharacterState newState) {
		if(_currentState == newState) {
			return;
		}

		if(_animations.ContainsKey(_currentState)) {
			_animations[_currentState].SetVisible(false);
		}
		_animations[newState].SetVisible(true);
		_animations[newState].Play();
		_currentState = newState;
	}

	public void StartEntrance() {
		SetState(MatchThreeCharacterState.INTRO);
	}

	private void StartIdle() {
		SetState(MatchThreeCharacterState.IDLE);
	}

	//
	// The last hit of a lost round comes after TrackEnd has already started the lose
	// animation (MatchThreeManager.OnHeroHit), so a finished round keeps its ending.
	//
	public void SetHit() {
		if(_currentState == MatchThreeCharacterState.WIN || _currentState == MatchThreeCharacterState.LOSE) {
			return;
		}
		SetState(MatchThreeCharacterState.HIT);
	}

	public void PlayWinAnimation() {
		SetState(MatchThreeCharacterState.WIN);
	}

	public void PlayLoseAnimation() {
		SetState(MatchThreeCharacterState.LOSE);
	}

	public void SetPause(bool pause) {
		if (pause) {
			_animations[_currentState].Pause();
		}
		else {
			_animations[_currentState].Resume();
		}
	}
}
