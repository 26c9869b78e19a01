/*
 * Animates a wave sprite through child points p1, p2 and p3 while a splash sprite drifts back and
 * forth. Each cycle, the wave fades in over one second on its way to p2, then slows and fades out
 * on the leg to p3. It then idles for a random time before StartWaves restarts it from p1. Update
 * runs either the idle countdown or the wave movement, and the splash every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class Waves : MonoBehaviour {
	
	// CONSTANTS ========================================================================
	private const float _MIN_SPEED = 0.3f;
	private const float _OFFSET_SPEED = 0.2f;
	private const float _MIN_IDLE = 1.5f;
	private const float _OFFSET_IDLE = 1f;
	private const float _FADEIN_SPEED = 1f;
	private const float _SPLASH_SPEEDTIME = 2f;
	// ==================================================================================
			
	// MEMBERS ==========================================================================
	private List<Vector3> _path;
	private int _pathIndex;
	private float _timer;
	private float _duration;
	private float _speed;
	private float _ratio;
	private Vector3 _currentPos;
	private GMSprite _waveSprite;
	private Vector3 _start;
	private Vector3 _end;
	private bool _fadingIn;
	private float _fadeInTimer;
	
	private GMSprite _splashSprite;
	private Vector3 _splashStart;
	private Vector3 _splashEnd;
	private Vector3 _splashPos;
	private float _splashTimer;
	private float _splashRatio;
	
	private bool _idle;
	private bool _fading;
	// ==================================================================================
		
	void Awake() {        
        Transform wave = gameObject.transform.FindChild("wave");
        Assertion.AssertNotNull(wave, "wave sprite");
        _waveSprite = wave.gameObject.GetComponent<GMSprite>();
		
        Transform splash = gameObject.transform.FindChild("splash");
        Assertion.AssertNotNull(splash, "splash sprite");
        _splashSprite = splash.gameObject.GetComponent<GMSprite>();
		_splashSprite.SetAlpha(_MIN_SPEED);
        _splashStart = _splashSprite.GetGameObject().transform.position;
        // The splash swings between its placed position and a point 0.075 further along x.
        _splashEnd = _splashStart;
        _splashStart.x += .075f;
        _splashPos = _splashStart;
        _splashTimer = 0f;
        
        _path = new List<Vector3>();       
		
		for (int i = 1; i <= 3; ++i) {
			string childName = "p" + i.ToString();
			Transform childObj = gameObject.transform.FindChild(childName);
			Assertion.AssertNotNull(childObj, "wave point " + i.ToString());
			Vector3 newVec = childObj.position;
			_path.Add (newVec);
		}
	
		StartWaves();
	}
	
	private void StartWaves() {
		_currentPos = _path[0];
		_pathIndex = 0;
		_idle = false;
		_fading = false;
		
		_waveSprite.SetAlpha(0);
		_fadingIn = true;
		_fadeInTimer = 0;
		
		// Picks a cycle speed between 0.3 and 0.5.
		_speed = _MIN_SPEED + (Random.value*_OFFSET_SPEED);
		GoToPoint(1);
	}
	
	private void GoToPoint(int idx) {
		if (idx < 0) { idx = 0; }
		
		if (idx >= _path.Count) {
			_idle = true;
			// Idles 1.5 to 2.5 seconds before the next cycle.
			_timer = _MIN_IDLE + (Random.value*_OFFSET_IDLE);
			return;
		}
		
		_pathIndex = idx;
		if (_pathIndex == (_path.Count - 1)) {
			_fading = true;
			// The last leg runs at 0.3 times the cycle speed and fades out. For example, a speed
			// of 0.4 becomes 0.12, so a leg 1 unit wide takes about 8.3 seconds.
			_speed *= _MIN_SPEED;
		}
		
		_start = _currentPos;
		_end = _path[idx];
		_timer = 0;
		// Duration counts only the x distance between the points.
		_duration = Mathf.Abs(_start.x-_end.x) / _speed; 
	}
	
	void Update () {
		if (_idle) {
			UpdateIdle ();
		} else {
			UpdateWaves();
		}
		UpdateSplash();
	}
	
	public void UpdateSplash() {
		_splashTimer += Time.deltaTime;
        _splashRatio = _splashTimer / _SPLASH_SPEEDTIME;
        // Every 2 seconds the ends swap, which reverses the drift.
        if (_splashRatio >= 1) {
            _splashRatio = 0;
            _splashTimer = 0;
            
            _splashPos = _splashStart;
            _splashStart = _splashEnd;
            _splashEnd = _splashPos;
        }        
        _splashPos = Vector3.Lerp(_splashStart, _splashEnd, _splashRatio);
        _splashSprite.SetWorldPosition(_splashPos);
	}
	
	private void UpdateIdle() {
		_timer -= Time.deltaTime;
		if (_timer < 0f) {
			StartWaves();	
		}
	}
	
	private void UpdateWaves() {
		_timer += Time.deltaTime;
		_ratio = _timer / _duration;
		if (_ratio > 1f) { _ratio = 1f; }
		
		_currentPos = Vector3.Lerp(_start, _end, _ratio);
		_waveSprite.transform.position = _currentPos;
		
		if (_fading) {
			_waveSprite.SetAlpha(1f-_ratio);
		}
		
		if (_fadingIn) {
			_fadeInTimer += Time.deltaTime;
			float fadeRatio = _fadeInTimer / _FADEIN_SPEED;
			_fadingIn = (fadeRatio < 1f);
			// Runs after the fade-out line, so the fade-in alpha wins while both are active.
			_waveSprite.SetAlpha(fadeRatio);
		}
		
		if (_ratio >= 1f) {			
			GoToPoint(_pathIndex+1); 
		}
	}
}
