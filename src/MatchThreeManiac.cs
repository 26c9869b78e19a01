using System.Collections.Generic;
using UnityEngine;

public class MatchThreeManiac : MonoBehaviour {
	//
	// Animations for Maniac.
	//
	public GMAnimation _entranceAnimation;
	public GMAnimation _postIntroAnimation;
	public GMAnimation _idleAnimation;
	public GMAnimation _loseAnimation;
	public GMAnimation _winAnimation;
	public GMAnimation _hitAnimation;
	public GMAnimation _dodgeAnimation;

	public GameObject[] _miniZombies;

	//
	// For Maniac animation states.
	//
	private MatchThreeCharacterState _currentState;
	private Dictionary<MatchThreeCharacterState, GMAnimation> _animations;

	//
	// For Maniac avoid system.
	//
	private bool _useDodgeStates;
	private bool _recoverDodgeState;
	private bool _gradualDodgeRecovery;
	private Dictionary<MatchThreeManiacState, Dictionary<MatchThreeProjectileType, float>> _dodgeChances;
	private float _maxDodgeRecoveryTime;

	// The current dodge state Maniac has.
	private MatchThreeManiacState _currentDodgeState;
	private float _currentHeavyDodge;
	private float _currentLightDodge;
	// Recovery processing.
	private float _dodgeRecoveryTime;
	private float _dodgeHRecoveryRate;
	private float _dodgeLRecoveryRate;

	//
	// Position handling
	//
	private float _distanceToHeroes;
	private float _farPosition;
	private float _attackPosition;

	//
	// Initialize the maniac by setting up the the animations.
	// Expects a valid _MatchThreeData_ for data about recovery.
	// Does not set the initial state for Maniac.
	//
	public void Initialize(float farPos, float attackPos, MatchThreeData levelData) {
		_animations = new Dictionary<MatchThreeCharacterState, GMAnimation>();

		// Every animation field must be assigned. A null one fails here, and a state that is added
		// twice throws from Dictionary.Add.
		InitializeAnimation(MatchThreeCharacterState.INTRO, _entranceAnimation);
		InitializeAnimation(MatchThreeCharacterState.POST_INTRO, _postIntroAnimation);
		InitializeAnimation(MatchThreeCharacterState.IDLE, _idleAnimation);
		InitializeAnimation(MatchThreeCharacterState.LOSE, _loseAnimation);
		InitializeAnimation(MatchThreeCharacterState.WIN, _winAnimation);
		InitializeAnimation(MatchThreeCharacterState.HIT, _hitAnimation);
		InitializeAnimation(MatchThreeCharacterState.DODGE, _dodgeAnimation);

		// LOADING has no animation, so the first SetState has nothing to hide and skips the hide
		// step.
		_currentState = MatchThreeCharacterState.LOADING;

		// POST_INTRO, HIT and DODGE fall back to idle when they end, but LOSE and WIN stay on
		// their last animation.
		_animations[MatchThreeCharacterState.POST_INTRO]._OnAnimationEnded = StartIdle;
		_animations[MatchThreeCharacterState.HIT]._OnAnimationEnded = StartIdle;
		_animations[MatchThreeCharacterState.DODGE]._OnAnimationEnded = StartIdle;

		// Setup positions.
		_farPosition = farPos;
		_attackPosition = attackPos;

		// Setup avoid system.
		InitializeDodgeChances(levelData);
		_useDodgeStates = levelData.maniacUseDodgeStates;
		_recoverDodgeState = levelData.maniacRecoverDodgeState;
		_gradualDodgeRecovery = levelData.maniacGradualDodgeRecovery;
		_maxDodgeRecoveryTime = levelData.maniacStateRecoveryTime;

		// This call runs after the recovery flags are set. Because NORMAL skips the recovery
		// setup, no recovery countdown starts here.
		SetDodgeState(MatchThreeManiacState.NORMAL);
	}

	private void InitializeAnimation(MatchThreeCharacterState state, GMAnimation anim) {
		anim.Initialize();
		anim.SetVisible(false);
		_animations.Add(state, anim);
	}

	private void InitializeDodgeChances(MatchThreeData levelData) {
		_dodgeChances = new Dictionary<MatchThreeManiacState, Dictionary<MatchThreeProjectileType, float>>();
		_dodgeChances.Add(MatchThreeManiacState.NORMAL, new Dictionary<MatchThreeProjectileType, float>());
		_dodgeChances.Add(MatchThreeManiacState.HIGH, new Dictionary<MatchThreeProjectileType, float>());
		_dodgeChances.Add(MatchThreeManiacState.LOW, new Dictionary<MatchThreeProjectileType, float>());

		_dodgeChances[MatchThreeManiacState.NORMAL].Add(MatchThreeProjectileType.HEAVY, levelData.maniacNormalHeavyDodge);
		_dodgeChances[MatchThreeManiacState.NORMAL].Add(MatchThreeProjectileType.LIGHT, levelData.maniacNormalLightDodge);
		_dodgeChances[MatchThreeManiacState.HIGH].Add(MatchThreeProjectileType.HEAVY, levelData.maniacHighHeavyDodge);
		_dodgeChances[MatchThreeManiacState.HIGH].Add(MatchThreeProjectileType.LIGHT, levelData.maniacHighLightDodge);
		_dodgeChances[MatchThreeManiacState.LOW].Add(MatchThreeProjectileType.HEAVY, levelData.maniacLowHeavyDodge);
		_dodgeChances[MatchThreeManiacState.LOW].Add(MatchThreeProjectileType.LIGHT, levelData.maniacLowLightDodge);
	}

	//
	// Pauses the currently playing animation and 
	// plays specified animation. 
	//
	private void SetState(MatchThreeCharacterState newState) {
		// Asking for the current state again does not restart its animation.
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

	public void StartEntrance(GMAnimation.GMAnimationEvent OnEntranceEnd) {
		SetState(MatchThreeCharacterState.INTRO);
		// The callback is attached after Play has started, so it will only fire if the animation
		// ends later.
		_animations[MatchThreeCharacterState.INTRO]._OnAnimationEnded = OnEntranceEnd;
	}

	public void StartPostIntro() {
		SetState(MatchThreeCharacterState.POST_INTRO);
	}

	public void StartIdle() {
		SetState(MatchThreeCharacterState.IDLE);
	}

	public void PlayLoseAnimation() {
		SetState(MatchThreeCharacterState.LOSE);
	}

	public void PlayWinAnimation() {
		SetState(MatchThreeCharacterState.WIN);
	}

	public void PlayDodge() {
		SetState(MatchThreeCharacterState.DODGE);
	}

	public void PlayHit() {
		SetState(MatchThreeCharacterState.HIT);
	}

	public void SetPause(bool pause) {
		if (pause) {
			// This indexer throws if it is called while the state is still LOADING, which has no
			// animation.
			_animations[_currentState].Pause();
		}
		else {
			_animations[_currentState].Resume();
		}
	}

	//
	// Set Dodge State for avoid system.
	//
	private void SetDodgeState(MatchThreeManiacState newState) {
		_currentDodgeState = newState;
		_currentHeavyDodge = _dodgeChances[_currentDodgeState][MatchThreeProjectileType.HEAVY];
		_currentLightDodge = _dodgeChances[_currentDodgeState][MatchThreeProjectileType.LIGHT];

		// Setup recovery.
		if(_currentDodgeState != MatchThreeManiacState.NORMAL && _recoverDodgeState) {
			// Each new dodge that leaves the state off NORMAL restarts the full recovery
			// countdown.
			_dodgeRecoveryTime = _maxDodgeRecoveryTime;

			if(_gradualDodgeRecovery) {
				// Chances fall linearly back to the NORMAL values over the recovery time. For
				// example, going from 0.6 to 0.2 over 4 seconds gives a rate of 0.1 per second. A
				// rate is negative when the NORMAL chance is the higher one.
				_dodgeHRecoveryRate = (_currentHeavyDodge - _dodgeChances[MatchThreeManiacState.NORMAL][MatchThreeProjectileType.HEAVY]) / _dodgeRecoveryTime;
				_dodgeLRecoveryRate = (_currentLightDodge - _dodgeChances[MatchThreeManiacState.NORMAL][MatchThreeProjectileType.LIGHT]) / _dodgeRecoveryTime;
			}
		}
	}

	//
	// Update the position of the maniac based on the distance
	// between his closest zombie to the heroes. 
	//
	public void UpdateManiacPosition(float distanceRatio) {
		var pos = gameObject.transform.localPosition;
		// A ratio of 0 places the maniac at the attack position and a ratio of 1 places it at the
		// far position. Values outside 0 to 1 extrapolate past either end.
		pos.x = _attackPosition - ((_attackPosition - _farPosition) * distanceRatio);
		gameObject.transform.localPosition = pos;
	}

	//
	// Down the recovery state for avoidance.
	//
	public void UpdateDodgeRecovery(float delta) {
		if(!_recoverDodgeState || _dodgeRecoveryTime <= 0) {
			return;
		}

		// The countdown only runs while the state is not NORMAL and recovery is on, because only
		// then is _dodgeRecoveryTime set above zero.
		_dodgeRecoveryTime -= delta;

		if(_dodgeRecoveryTime <= 0) {
			_dodgeRecoveryTime = 0;
			// Snapping back to the exact NORMAL values removes any overshoot left over from the
			// gradual steps.
			SetDodgeState(MatchThreeManiacState.NORMAL);
		} else {
			if(_gradualDodgeRecovery) {
				_currentHeavyDodge -= _dodgeHRecoveryRate * delta;
				_currentLightDodge -= _dodgeLRecoveryRate * delta;
			}
		}
	}
    //
    // Based on the projection of the projectile from the player
    // test which - 
    //		player will have to avoid if the Maniac state is Normal 
    // 		will have to hit if the Maniac State is high or low
    //
    public bool HitTest(Vector2 projectilePos) {
        // This compares world x, so any projectile at or left of the maniac's pivot counts as
        // reaching it.
        return projectilePos.x <= gameObject.transform.position.x;
    }

	//
	// Passed in a projectile type which the player fires and 
	// does a random number generation to see if Maniac will attempt
	// to dodge the projectile or not. 
	//
	public bool DodgeTest(MatchThreeProjectileType projectileType) {
		var hasDodged = false;
		// Random.value can be 0 or 1. A chance of 0 never dodges, and a chance of 1 can miss only
		// when the roll is exactly 1.
		var rand = Random.value;

		if(projectileType == MatchThreeProjectileType.HEAVY) {
			if(rand < _currentHeavyDodge) {
				hasDodged = true;
				if(_useDodgeStates) {
					SetDodgeState(MatchThreeManiacState.HIGH);
				}
			}
		} else {
			if(rand < _currentLightDodge) {
				hasDodged = true;
				if(_useDodgeStates) {
					SetDodgeState(MatchThreeManiacState.LOW);
				}
			}
		}

		return hasDodged;
	}
}
