/*
 * Controls a cart that slides along x between two waypoints, carrying two animated characters and
 * a lever that shows the direction of travel. Pressing on the cart sprite starts a drag in which
 * MouseMove sets x directly. A short click elsewhere sends the cart toward that x through a
 * MoveableEntity, whose direction callback turns the lever. SetStartPosition must run before input
 * is handled, because it fixes the y used for every move and the x range that clamps clicks and
 * drags.
 */
using UnityEngine;

public class RailCart : MonoBehaviour {
	
	
	public enum RailDirection {
		NONE, RIGHT, LEFT	
	}
	
	// MEMBERS ==========================================================================
	private SpriterAnimatedSprite _bonnie;
	private SpriterAnimatedSprite _evvadex;
	private GameObject _bulletObj;
	private GMSprite _cartSprite;
	private GMSprite _leverSprite;
	private GMSprite _rightSprite;
	private GMSprite _leftSprite;
	
	private int _restSprID;
	private int _leftSprID;
	private int _rightSprID;
	
	private RailCartState _state;
	private RailDirection _direction;
	
	private Vector2 _startPosition;
	
	private Vector2 _mousedownPos;
	private bool _mousedownHit;
	private float _maxX;
	private float _minX;
	// ==================================================================================
	
	public MoveableEntity _moveEntity;
	
	/// <summary>
	/// GetChild returns null when a named child is missing, so each child looked up here must exist
	/// under this object.
	/// </summary>
	void Awake () {	
		_state = RailCartState.NORMAL;
		_direction = RailDirection.NONE;
		
		GameObject bonnieObj = GetChild("bonniePos");
		GameObject evvadexObj = GetChild("evvadexPos");
		
		_bonnie = new SpriterAnimatedSprite("bonnie_normal");
		_evvadex = new SpriterAnimatedSprite("evvadex");
		
		_bonnie.Play ("idle_02", true);
		_evvadex.Play("idle02", true);
		
		_bonnie._gameObject.transform.parent = bonnieObj.transform;
		_evvadex._gameObject.transform.parent = evvadexObj.transform;
		
		_bonnie._gameObject.transform.localPosition = new Vector3(0, 0, -.5f);
		_evvadex._gameObject.transform.localPosition = new Vector3(0, 0, -.5f);
		
		_bulletObj = GetChild("bulletPos");
		
		GameObject cartObj = GetChild("cartSprite");
		_cartSprite = cartObj.GetComponent<GMSprite>();
		
		// Town id 9 swaps the cart to its cart2 sprite.
		if (LevelManager.GetInstance()._townID == 9) {
			_cartSprite.SwitchSprite("cart2");
			Debug.Log ("CartSprite set to cart2");
		}
		
		GameObject leverObj = GetChild("leverSprite");
		_leverSprite = leverObj.GetComponent<GMSprite>();
		
		_restSprID = _leverSprite.GetSpriteIdByName("lever_rest");
		// Leftward travel shows the push frame and rightward travel the pull frame.
		_leftSprID = _leverSprite.GetSpriteIdByName("lever_push");
		_rightSprID = _leverSprite.GetSpriteIdByName("lever_pull");
		
		GameObject leftObj = GetChild("leftSprite");
		GameObject rightObj = GetChild("rightSprite");
		_leftSprite = leftObj.GetComponent<GMSprite>();
		_rightSprite = rightObj.GetComponent<GMSprite>();
		
		_moveEntity = gameObject.AddComponent<MoveableEntity>();
		
		_cartSprite.UpdateHitBox();
		_moveEntity._withLayerAdjust = false;
		_moveEntity._speed = 200f;
		// Registers UpdateDirection as the movement entity's direction callback.
		_moveEntity._entityDirectionUpdated = UpdateDirection;
	}
	
	void Start() {
	}

	private GameObject GetChild(string name) {
		Transform result = gameObject.transform.FindChild (name);
		if (result != null) { return result.gameObject; }
		return null;
	}
		
	/// <summary>
	/// Same-state calls return early, so the hover sound plays once on entering HOVERED. HOVERED
	/// and DRAGGED show the arrow sprites, and every other state hides them.
	/// </summary>
	public void SetState(RailCartState newState) {
		if (_state == newState) {
			return;
		}
		
		switch (newState) {
		case RailCartState.HOVERED:
			SetHovered(true);
			AppManager.GetInstance ().PlaySFX ("button_hover");
			break;
		case RailCartState.DRAGGED:
			SetHovered(true);
			break;
		default:
			SetHovered(false);
			break;
		}
		
		_state = newState;
	}
	
	/// <summary>
	/// Places the cart at the main character position and keeps that y for all later moves.
	/// </summary>
	public void SetStartPosition() {
		Vector2 pos = LevelWaypointData.GetInstance().GetMainCharPos();
		_startPosition = pos;
		SetPosition(pos.x);
		
		// this is so cart doesnt enter unreachable regions
		int idx = Map.GetInstance().NearestWayPoint(pos, false);
		Waypoint wpt = LevelWaypointData.GetInstance().GetWaypoint(idx);
		
		// The range spans the nearest waypoint and its first adjacent waypoint, ordered so that
		// min is below max. For example, waypoints at x 4 and 1 give a range of 1 to 4.
		int target = wpt._adjacentList[0];
		Waypoint adjWpt = LevelWaypointData.GetInstance().GetWaypoint(target);
		
		if (wpt._position.x < adjWpt._position.x) {
			_minX = wpt._position.x;
			_maxX = adjWpt._position.x;
		} else {
			_maxX = wpt._position.x;
			_minX = adjWpt._position.x;
		}
	}
	
	public bool IsDragged() { return _state == RailCartState.DRAGGED; }
	public bool IsMoving() { return _state == RailCartState.MOVING; }
	
	/// <summary>
	/// Repeating the current direction is ignored, so the lever animation and sound restart only on
	/// a change.
	/// </summary>
	public void SetMoveDirection(RailDirection direction) {
		if (_direction == direction) {
			return;
		}
		
		switch (direction) {
		case RailDirection.LEFT:
			_bonnie.ForcePlay("push_lever", true);
			_leverSprite.SwitchCollectionAndSprite(_leverSprite.Collection, _leftSprID);
			AppManager.GetInstance().PlaySFX("cart_move");
			break;
		case RailDirection.RIGHT:
			_bonnie.ForcePlay("pull_lever", true);
			_leverSprite.SwitchCollectionAndSprite(_leverSprite.Collection, _rightSprID);
			AppManager.GetInstance().PlaySFX("cart_move");
			break;
		default:
			_bonnie.ForcePlay("rest_lever", true);
			_leverSprite.SwitchCollectionAndSprite(_leverSprite.Collection, _restSprID);
			break;
		}
		
		_direction = direction;
	}
	
	public void UpdateDirection() {
		switch (_moveEntity._direction) {
		case Direction.LEFT:
			SetMoveDirection(RailDirection.LEFT);
			break;
		case Direction.RIGHT:
			SetMoveDirection(RailDirection.RIGHT);
			break;
		default:
			SetMoveDirection(RailDirection.NONE);
			break;
		}
	}
		
	public void SetHovered(bool hover) {
		_leftSprite.SetVisible(hover);
		_rightSprite.SetVisible(hover);
	}
	
	public void SetPosition(float x) {
		_moveEntity.SetPosition(x, _startPosition.y);
		_cartSprite.UpdateHitBox();
	}
	
	public void GoTo(float x) {
		_moveEntity.GoStraightToPoint(x, _startPosition.y);
		SetState (RailCartState.MOVING);
		AppManager.GetInstance().PlaySFX("casketentrance");
	}
	
	/// <summary>
	/// A hit starts a drag and stops any automatic move. The press position is kept either way so
	/// that MouseUp can tell clicks from drags.
	/// </summary>
	public bool MouseDown(float x, float y) {
		_mousedownHit = HitTest(x, y);
		if (_mousedownHit) {
			SetState(RailCartState.DRAGGED);
			_moveEntity.Stop();
		}
		
		_mousedownPos.x = x; _mousedownPos.y = y;
		return _mousedownHit;
	}	
			
	public bool MouseUp(float x, float y) {
		// Ending a drag only rests the lever and does not start a move.
		if (IsDragged()) {
			SetState(RailCartState.NORMAL);
			SetMoveDirection(RailDirection.NONE);
		} else if (!_mousedownHit) {
			// clicked somewhere else
			float deltaX = Mathf.Abs(x - _mousedownPos.x);
			float deltaY = Mathf.Abs(y - _mousedownPos.y);
			
			// A click means the pointer moved at most CLICK_RANGE on both axes between press and
			// release. The clicked x is then clamped to the rail before the cart is sent there.
			if (deltaX <= GlobalVariables.CLICK_RANGE && deltaY <= GlobalVariables.CLICK_RANGE) {
				// is a click instead of drag
				x = Mathf.Clamp(x, _minX, _maxX);
				GoTo(x);
			}
		}
		
		// The hit test uses x after any clamping.
		return HitTest(x, y);
	}
	
	/// <summary>
	/// Clamps to the rail range and picks the lever direction by comparing with the current x; an
	/// equal x keeps the previous direction. The cart is repositioned whatever the state.
	/// </summary>
	public void MouseMove(float x, float y) {
		x = Mathf.Clamp(x, _minX, _maxX);
		if (x < _moveEntity._position.x) {
			SetMoveDirection(RailDirection.LEFT);
		} else if (x > _moveEntity._position.x) {
			SetMoveDirection(RailDirection.RIGHT);
		}
		
		SetPosition(x);
	}
	
	public bool HitTest(float x, float y) {
		return _cartSprite.HitTest(x, y);	
	}	
	
	/// <summary>
	/// Converts the bullet anchor's world position to screen coordinates.
	/// </summary>
	public Vector2 GetBulletStartPos() {
		return ScreenUtils.WorldToScreen(_bulletObj.transform.position);
	}
	
	public void PlayEvvadexFireAnimation() {
		_evvadex.PlayThenLoop("fire", "aim04");
		AppManager.GetInstance().PlaySFX("slingshot_throw");
	}
	
	public void PlayIdleAnimation() {
		_bonnie.Play("idle_04", true);
		_evvadex.Play("idle02", true);
	}
	
	/// <summary>
	/// The hit box follows the cart only while the entity reports movement; drags refresh it
	/// through SetPosition.
	/// </summary>
	public void Update() {	
		_bonnie.Update();
		_evvadex.Update();
		
		if (_moveEntity.IsMoving()) {
			_cartSprite.UpdateHitBox();
		}
	}	
	
	public void Destroy() {
		_bonnie = null;		
		_evvadex = null;
		_bulletObj = null;
		_cartSprite = null;
		_leverSprite = null;
		_rightSprite = null;
		_leftSprite = null;
	}
}
