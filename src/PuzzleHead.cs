/*
 * Drives one movable head tile tied to a station: it shows a head sprite over a base sprite and
 * checks whether the displayed value equals the value it was set up with. When sent elsewhere, it
 * animates the head along a two-leg path. SetStation must run first, since it stores the original
 * value, builds the animation and caches the station sprite used for every hit test. MoveTo
 * records the arriving value and Update advances the path while the state is MOVING. EndMovement
 * then adopts the new value and recomputes the match, and the mouse handlers return early while
 * moving.
 */
using UnityEngine;
using System.Collections.Generic;

public class PuzzleHead : MonoBehaviour {
	
	
	// CONSTANTS ========================================================================
	private const float _SPEED = 0.75f;
	// ==================================================================================
	
	
	// INSPECTOR PROPERTIES =============================================================
	public List<int> _adjacents;
	// ==================================================================================
	
	
	// MEMBERS ==========================================================================
	private PuzzleHeadState _state;	
	private GMSprite _headSprite;
	private GMSprite _baseSprite;
	private GMSprite _stationSprite;
	private SpriterAnimatedSprite _zombieAnimation;
		
	private bool _isHeadCorrect;
	private string _originalSpriter = string.Empty;
	private string _currentSpriter = string.Empty;
	private string _targetSpriter = string.Empty;	
	
	private Color _normalColor = new Color(1, 1, 1, 1);
	private Color _hoverColor = Color.yellow;
	
	private bool _pause;
	
	// movement
	private Vector3 _pathPosOne;
	private Vector3 _pathPosTwo;
	private int _pathIdx;
	private float _pathTime;
	private float _timer;
	private float _ratio;
	private Vector3 _currentPos;
	private Vector3 _startPos;
	private Vector3 _endPos;
	
	// particles
	private GMParticles _particles;
	private GMParticles _sparkles;

	// ==================================================================================
	
	
	void Awake () {		
		// Expects icon and bg children. The particle objects are parented to this object's parent,
		// not to this object.
		_isHeadCorrect = false;
		_pause = false;
		
		_state = PuzzleHeadState.NORMAL;		
		
		Transform icon = gameObject.transform.FindChild("icon");
		_headSprite = icon.gameObject.GetComponent<GMSprite>();
		
		Transform bg = gameObject.transform.FindChild("bg");
		_baseSprite = bg.gameObject.transform.GetComponent<GMSprite>();
		
		// Replaces any list assigned in the Inspector with an empty one.
		_adjacents = new List<int>();
		_adjacents.Clear();
		
		_particles = new GMParticles("zombieburn");
		_particles._gameObject.transform.parent = gameObject.transform.parent;
		
		_sparkles = new GMParticles("star_blast");
		_sparkles._gameObject.transform.parent = gameObject.transform.parent;
	}	
	
	// Use this for initialization
	void Start () {
	
	}
	
	public void SetStation(Station st, string spriter) {
		_originalSpriter = spriter;
		string itemName = "zombie" + _originalSpriter;		
		_zombieAnimation = new SpriterAnimatedSprite(itemName);
		_zombieAnimation.Play("casket4", true);
			
		Vector3 zombiePos = st.GetZombiePos();
		_zombieAnimation._gameObject.transform.position = zombiePos;
		
		// Adds the station's x and y to this object's position and sets z 2 below the station's,
		// then refreshes the base hit box to match.
		Vector3 stationPos = st._gameObject.transform.position;
		Vector3 trainPos = gameObject.transform.position;
		trainPos.x += stationPos.x;
		trainPos.y += stationPos.y;
		trainPos.z = stationPos.z - 2;
		gameObject.transform.position = trainPos;
		_baseSprite.UpdateHitBox();
		
		_zombieAnimation._gameObject.transform.parent = gameObject.transform;
	
		// Hit tests use the station's sprite1, not the head or base sprites.
		_stationSprite = st._sprites["sprite1"];
		_stationSprite.UpdateHitBox();
	}
	
	public void SetCurrentSpriter(string spriter) {
		_currentSpriter = spriter;
		// Values other than "10" gain a leading zero before comparing, so an original of "3"
		// matches a current of "03", while "10" must match "10" exactly.
		_isHeadCorrect = (_originalSpriter == "10" ? _originalSpriter : "0" + _originalSpriter) == _currentSpriter;
		
		int idx;
		// The head shows a _default or _wrong frame depending on the match, and the base always
		// shows the _blank frame for the current value.
		idx = _headSprite.GetSpriteIdByName(_currentSpriter + (_isHeadCorrect ? "_default" : "_wrong"));
		_headSprite.SwitchCollectionAndSprite(_headSprite.Collection, idx);
		
		idx = _baseSprite.GetSpriteIdByName(_currentSpriter + "_blank");
		_baseSprite.SwitchCollectionAndSprite(_baseSprite.Collection, idx);
		
		// Sparkles play on every call that leaves the head matched, including the one made by
		// EndMovement.
		if (_isHeadCorrect) {
			Vector3 sparkPos = _baseSprite.gameObject.transform.position;
			sparkPos.z -= 1; // sparkles need to be infront of zombies
			
			_sparkles._gameObject.transform.position = sparkPos;
			_sparkles.Play();
		}
	}
	
	/// <summary>
	/// Same-state calls return early, so colors and frames change only on transitions.
	/// </summary>
	public void SetState(PuzzleHeadState newState) {
		if (newState == _state) {
			return;
		}
		
		int idx;
		switch (newState) {
		case PuzzleHeadState.CLICKED:
			_headSprite.SetColor(_hoverColor);
			break;
		case PuzzleHeadState.HOVERED:
			_headSprite.SetColor(_hoverColor);
			break;
		// While moving, the head shows its _default frame whatever the match.
		case PuzzleHeadState.MOVING:
			_headSprite.SetColor(_normalColor);
			idx = _headSprite.GetSpriteIdByName(_currentSpriter + "_default");
			_headSprite.SwitchCollectionAndSprite(_headSprite.Collection, idx);
			break;
		default:
			_headSprite.SetColor(_normalColor);
			if (_isHeadCorrect) {
				idx = _headSprite.GetSpriteIdByName(_currentSpriter + "_default");
				_headSprite.SwitchCollectionAndSprite(_headSprite.Collection, idx);
			} else {
				idx = _headSprite.GetSpriteIdByName(_currentSpriter + "_wrong");	
				_headSprite.SwitchCollectionAndSprite(_headSprite.Collection, idx);
			}
			break;
		}
		_state = newState;
	}
		
	public bool IsMoving() { return _state == PuzzleHeadState.MOVING; }
	/// <summary>
	/// Only NORMAL or HOVERED heads may be moved.
	/// </summary>
	public bool AllowMove() { return _state == PuzzleHeadState.NORMAL || _state == PuzzleHeadState.HOVERED;	}
	public string GetCurrentSpriter() { return _currentSpriter;	}
	
	public bool IsMatched() { return _isHeadCorrect; }
	/// <summary>
	/// Applies the same leading-zero rule to the value arriving at the end of the current move.
	/// </summary>
	public bool IsTargetMatched() { return (_originalSpriter == "10" ? _originalSpriter : "0" + _originalSpriter) == _targetSpriter; }
	public bool IsCurrentMatched() { return (_originalSpriter == "10" ? _originalSpriter : "0" + _originalSpriter) == _currentSpriter; }
	
	// Update is called once per frame
	public void Update () {
		if (_pause) { return; }
		
		if (IsMoving()) {
			UpdateMovement();
		}
	}
		
	public bool HitTest(float x, float y) {
		return _stationSprite.HitTest(x, y);	
	}
	
	public bool MouseDown(float x, float y) {
		if (IsMoving()) { return false; }
		return HitTest(x, y);
	}
	
	public void MouseMove(float x, float y) {
		if (IsMoving()) { return; }
		
		if (HitTest(x, y)) {
			SetState(PuzzleHeadState.HOVERED);
		} else {
			SetState(PuzzleHeadState.NORMAL);
		}
	}
	
	/// <summary>
	/// Always returns the state to NORMAL and reports whether the release was over the station
	/// sprite.
	/// </summary>
	public bool MouseUp(float x, float y) {
		if (IsMoving()) { return false; }
		
		bool result = HitTest(x, y);
		SetState(PuzzleHeadState.NORMAL);
		return result;
	}
	
	public void SetStationSpriteColor(Color c) {
		_stationSprite.SetColor(c);
	}
	
	public Vector3 GetHeadPos() {
		return _baseSprite.GetGameObject().transform.position;	
	}
	
	/// <summary>
	/// Returns false without changes if already moving. Otherwise it bends the path at the midpoint
	/// shifted by the offsets, with every point 0.5 below the target's z. Example: start (0,0),
	/// target (2,0) and offsets (0,1) give a bend at (1,1).
	/// </summary>
	public bool MoveTo(Vector3 target, string nextSpriter, float xOffset, float yOffset) {
		if (IsMoving()) { return false; }
		SetState(PuzzleHeadState.NORMAL);
		_targetSpriter = nextSpriter;
		
		_pathIdx = 0;
		_currentPos = GetHeadPos();
		_startPos = GetHeadPos();
		_pathPosOne = _startPos + ((target - _startPos)/2);
		_pathPosOne.x += xOffset;
		_pathPosOne.y += yOffset;
		_pathPosTwo = target;
		
		_startPos.z = target.z - .5f;
		_pathPosOne.z = target.z - .5f;
		_pathPosTwo.z = target.z - .5f;
		
		SetPathDetails();
		
		SetState(PuzzleHeadState.MOVING);
		return true;
	}
	
	/// <summary>
	/// Moves only the head sprite, while the base sprite stays put. Each leg is linear and clamps
	/// at ratio 1, after which SetPathDetails starts the next leg.
	/// </summary>
	public void UpdateMovement() {
		_timer += Time.deltaTime;
		_ratio = _timer / _pathTime;
		
		if (_ratio >= 1f) {
			_ratio = 1f;
		}
		
		_currentPos = Vector3.Lerp(_startPos, _endPos, _ratio);		
		_headSprite.transform.position = _currentPos;
		
		if (_ratio >= 1f) {
			_pathIdx++;
			SetPathDetails();
		}
	}
	
	/// <summary>
	/// Resets the leg timer. Each leg lasts its length divided by 0.75, so a 1.5-unit leg takes 2
	/// seconds; index 2 ends the move instead.
	/// </summary>
	public void SetPathDetails() {
		_timer = 0f; _ratio = 0f;
		
		if (_pathIdx >= 2) {
			EndMovement();
			return;
		} 
		
		if (_pathIdx == 0) {
			_endPos = _pathPosOne;
		} else if (_pathIdx == 1) {
			// The second leg starts at the bend point.
			_startPos = _pathPosOne;
			_endPos = _pathPosTwo;
		}
		
		_pathTime = Vector3.Distance(_startPos, _endPos) / _SPEED;
	}
	
	/// <summary>
	/// Adopts the arriving value, which re-evaluates the match and may play sparkles. It then snaps
	/// the head back over the base sprite, 0.5 lower on z, and returns to NORMAL.
	/// </summary>
	public void EndMovement() {
		SetCurrentSpriter(_targetSpriter);
		_targetSpriter = string.Empty;
		
		_currentPos = GetHeadPos();
		_currentPos.z -= .5f;
		_headSprite.transform.position = _currentPos;
		
		SetState(PuzzleHeadState.NORMAL);
	}
	
	public void HideSprites() {
		_headSprite.SetVisible(false);
		_baseSprite.SetVisible(false);
		_zombieAnimation.SetVisible(false);
	}
	
	public void PlayParticles() {
		_particles.Play();	
	}
	
	/// <summary>
	/// Only clears references; no game object or particle effect is removed here.
	/// </summary>
	public void Destroy() {
		_adjacents = null;
		_headSprite = null;
		_baseSprite = null;
		_stationSprite = null;
		_zombieAnimation = null;
	}
}
