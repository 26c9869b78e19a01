/*
 * Adds pointer interaction and simple motion on top of a GMSprite: the owner feeds MouseMove,
 * MouseDown and MouseUp with screen coordinates, and the object turns them into hover, click,
 * long-press and drag callbacks. A single state drives everything: presses start only in IDLE,
 * dragging happens in SELECTED, and Update animates ROTATING and TRANSLATING before returning to
 * IDLE and raising _onIdle. MouseMove must run before MouseDown, because a press only counts when
 * the last hit test found the pointer inside. The hover helpers all assign the same two delegates,
 * so the one configured last is the one in effect.
 */
using UnityEngine;

[RequireComponent(typeof(GMSprite))]
public class GMSpriteObject : MonoBehaviour
{
	public delegate void SpriteEvent(GMSpriteObject obj);
	
	// Member variables
	public GMSprite _sprite;
	public SpriteEvent _onPress;
	public SpriteEvent _onClick;
	public SpriteEvent _onIdle;
	public SpriteEvent _onHoverIn;
	public SpriteEvent _onHoverOut;
	public SpriteEvent _onSelect;
	public SpriteEvent _onDeselect;
	
	
	/// <summary>
	/// _pressed marks a press that started inside the sprite; _pressCalled keeps the long-press
	/// callback from firing more than once per press.
	/// </summary>
	protected bool _pressed;
	protected bool _pressCalled;
	protected bool _mouseIn;
	bool _draggable;
	Vector2 dragPosition;
    SpriteDetails hoverSprite;
    SpriteDetails normalSprite;
    
    public float rotationSpeed = 270f;
	public float translationSpeed = 36f;
    protected SpriteObjectState _state;
    float _targetAngle;
    float _sourceAngle;
    protected Vector2 _targetPosition;
    protected Vector2 _sourcePosition;
    protected float _interp;
    bool rotateClockwise; // true if we are rotating clockwise
    
    protected float pressTime;
    Color _hoverColor;
    bool _hasHoverEffect;
    float _hoverScale = 1;
	
	public void Awake()
	{
		_sprite = GetComponent<GMSprite>();
		_sprite.SetHitBox();
        normalSprite = _sprite.GetSpriteDetails();
		State = SpriteObjectState.IDLE;
		_hasHoverEffect = false;
	}

	// Use this for initialization
	void Start () {
	}
	
	void Update()
	{
		if(_pressed && !_pressCalled)
		{
			pressTime += Time.deltaTime;
			// Holding longer than 0.5 s fires _onPress once; MouseUp resets the timer and the
			// flag.
			if(_onPress != null && pressTime > 0.5f)
			{
				_onPress(this);
				_pressCalled = true;
			}
		}
		
		switch(_state)
		{
		case SpriteObjectState.ROTATING:
			// A clockwise turn takes the wrap-around distance from source down to target: at 90
			// degrees, Rotate(-30) gives Repeat(60, 360) = 60. A counter-clockwise turn is simply
			// target - source, so Rotate(45) gives 45.
			float angleDelta = rotateClockwise ? Mathf.Repeat(_sourceAngle - _targetAngle, 360f) : _targetAngle - _sourceAngle;
			float rotateTime = angleDelta / rotationSpeed;
			// This is the fraction of the turn done per frame: 45 degrees at 270 per second takes
			// 1/6 s, so each frame adds deltaTime * 6.
			float rotateStep = Time.deltaTime / rotateTime;
			Vector3 axis = rotateClockwise ? Vector3.back : Vector3.forward;
			_interp += rotateStep;
			if(_interp < 1f)
			{
				gameObject.transform.Rotate(axis, angleDelta * rotateStep);
			}
			else
			{
				// The final frame snaps to the exact target angle instead of applying its step,
				// which absorbs drift from earlier frames.
				gameObject.transform.Rotate(Vector3.forward, _targetAngle - CurrentAngle);
				_sprite.UpdateHitBox();
				State = SpriteObjectState.IDLE;
				if(_onIdle != null)
				{
					_onIdle(this);
				}
			}
			break;
		case SpriteObjectState.TRANSLATING:
			Vector2 offset = _targetPosition - _sourcePosition;
			// Travel time is distance over speed: an offset of (72, 0) at 36 per second takes 2 s.
			// A zero offset gives an infinite step, so the move finishes on the first frame.
			float moveTime = offset.magnitude / translationSpeed;
			_interp += Time.deltaTime / moveTime;
			if(_interp < 1f)
			{
				_sprite.SetPosition(_sourcePosition.x + offset.x * _interp, _sourcePosition.y + offset.y * _interp);
			}
			else
			{
				_sprite.SetPosition(_targetPosition);
				_sprite.UpdateHitBox();
				_state = SpriteObjectState.IDLE;
				if(_onIdle != null)
				{
					_onIdle(this);
				}
			}
			break;
		case SpriteObjectState.SELECTED:
			break;
		}
	}
	
	public bool IsPressed
	{
		get { return _pressed; }
	}
	
	public bool IsMouseIn
	{
		get { return _mouseIn; }
	}
	
	public bool IsDraggable
	{
		get { return _draggable; }
	}
	
	public bool Draggable
	{
		set { _draggable = value; }
	}
	
	public float CurrentAngle
	{
		get { return gameObject.transform.rotation.eulerAngles.z; }
	}
	
	public Vector2 CurrentPosition
	{
		get { return _sprite.GetPosition(); }
	}
    
    public Vector2 CurrentPositionAbsolute
    {
        get { return _sprite.GetAbsolutePosition(); }
	}
    
	public void SetHoverEffect(Color highlight, bool useHover = true)
	{
		_hasHoverEffect = useHover;
		if(_hasHoverEffect)
		{
			_hoverColor = highlight;
			_onHoverIn  = new SpriteEvent(SetHighlight);
			_onHoverOut = new SpriteEvent(RemoveHighlight);
		}
		else
		{
			RemoveHoverEffect();
		}
		
	}
	
	public void SetHighlight(GMSpriteObject obj)
	{
		_sprite.SetColor(_hoverColor);
	}
	
	public void RemoveHighlight(GMSpriteObject obj)
	{
		_sprite.SetColor(new Color(1,1,1,1));
	}
	
	public void RemoveHoverEffect()
	{
		_hasHoverEffect = false;
		
		_hoverColor    = new Color(1,1,1,1);
		_onHoverIn  = null;
		_onHoverOut = null;
	}

	
	public bool MouseDown(float x, float y)
	{
		if(gameObject.activeSelf == false) 
            return false;
        
		if(_state != SpriteObjectState.IDLE) return false;
		_pressed = _mouseIn;
		if(_pressed && _draggable)
		{
			_sourcePosition = GetAbsolutePosition();
			// This is the offset from pointer to sprite: a sprite at (200, 300) pressed at (190,
			// 310) gives (10, -10), and later moves place the sprite at the pointer plus that
			// offset.
			dragPosition =  GetAbsolutePosition() - new Vector2(x,y);
			SetSelected(true);
		}
        return _pressed;
	}
	
	public void MouseMove(float x, float y, bool useCollider = false)
	{
		if(gameObject.activeSelf == false) 
            return;
		// hover effect
		
		if(_state == SpriteObjectState.IDLE)
		{
			bool old = _mouseIn;
			if(useCollider)
			{
				// ColliderHitTest casts its ray from the live mouse position, not from x and y.
				_mouseIn = _sprite.ColliderHitTest(x, y);
			}
			else
			{
				_mouseIn = _sprite.HitTest(x, y);
			}
			// Hover callbacks fire only when the hit state changes, not on every move while
			// inside.
			if(_mouseIn && !old && _onHoverIn != null)
			{
				_onHoverIn(this);
			} 
			else if (!_mouseIn && old && _onHoverOut != null)
			{
				_onHoverOut(this);
			}
			
		}
		else if(_state == SpriteObjectState.SELECTED && _draggable)
		{
			// Dragging uses the Vector2 overload, so the hit box is rebuilt from the bounds on
			// each move and any custom box is replaced.
			SetPosition(dragPosition + new Vector2(x,y));
		}
	}
	
	public bool MouseUp(float x, float y)
	{
		if(gameObject.activeSelf == false) {
			return false;
		}
		// Ending a drag succeeds wherever the pointer is, and the sprite stays where it was
		// dropped.
		if(_state == SpriteObjectState.SELECTED && _draggable)
		{
			_pressed = false;
			_pressCalled = false;
			pressTime = 0f;
			SetSelected(false);
			return true;
		}
		
		if(_state == SpriteObjectState.IDLE)
		{
			bool result = false;
			// A click needs both a press inside and a release inside, so moving out before release
			// cancels it.
			if(_pressed && _mouseIn)
			{
				result = true;
				if(_onClick != null)
				{
					_onClick(this);
				}
				
			}
			_pressed = false;
			_pressCalled = false;
			pressTime = 0f;
			return result;
		}
		return false;
	}
	
	public void Rotate(float targetAngle)
	{
		State = SpriteObjectState.ROTATING;
		
		// A negative value means turning clockwise to the absolute angle |targetAngle|; a positive
		// value means turning counter-clockwise by targetAngle from the current angle.
		rotateClockwise = (targetAngle < 0);
		
		_sourceAngle = CurrentAngle;
		if(rotateClockwise)
		{
			_targetAngle = Mathf.Abs(targetAngle);
		}
		else
		{
			_targetAngle = CurrentAngle + targetAngle;
		}
		_interp = 0f;
	}
	
	public void Translate(Vector2 targetPosition)
	{
		State = SpriteObjectState.TRANSLATING;
		
		_sourcePosition = CurrentPosition;
		_targetPosition = targetPosition;
		_interp = 0f;
	}
	
	public void TranslateFromAbsolute(Vector2 targetPosition)
	{
		State = SpriteObjectState.TRANSLATING;
		
		_sourcePosition = CurrentPositionAbsolute;
		_targetPosition = targetPosition;
		_interp = 0f;
	}
	
    public void OnHoverChangeSprite(GMSpriteObject obj = null)
    {
        if (hoverSprite._collection != null && hoverSprite._name != null)
        {
            if (_mouseIn)
                SetSpriteDetails(hoverSprite._collection, hoverSprite._name);
            else
                SetSpriteDetails(normalSprite._collection, normalSprite._name);
        }
    }
    
    public void OnHoverScale(GMSpriteObject obj = null)
    {
        if (_mouseIn)
            _sprite.SetScale(_hoverScale);
        else
            _sprite.SetScale(1);
    }
    
	public void SetSpriteDetails(string collectionname, string image)
	{
		_sprite.SetSpriteDetails(collectionname, image);
	}
    
    public void SetHoverSprite(string collectioname, string image)
    {
        hoverSprite = new SpriteDetails();
        hoverSprite._collection = collectioname;
        hoverSprite._name = image;
        _onHoverIn  = new SpriteEvent(OnHoverChangeSprite);
		_onHoverOut = new SpriteEvent(OnHoverChangeSprite);
    }
    
    public void SetHoverScale(float scale)
    {
        _hoverScale = scale;
        _onHoverIn  = new SpriteEvent(OnHoverScale);
		_onHoverOut = new SpriteEvent(OnHoverScale);
    }
    
	public void SetPosition(float pixelX, float pixelY)
	{
		_sprite.SetPosition(pixelX, pixelY);
	}
	
	public void SetPosition(Vector2 position)
	{
		_sprite.SetPosition(position.x,position.y);
		// This overload also rebuilds the hit box from the bounds and discards a custom box, while
		// the float overload only recentres it.
		_sprite.SetHitBox();
	}
	
	
	public Vector2 GetPosition()
	{
		return _sprite.GetPosition();
	}
    
	public Vector2 GetAbsolutePosition()
	{
		return _sprite.GetAbsolutePosition();
	}
	
	public Vector2 GetOriginalPosition()
	{
        return _sourcePosition;
	}
	
	public void SetEnabled(bool value)
	{
		gameObject.SetActive(value);
	}
	
	public void SetSelected(bool value)
	{
		// Callbacks fire only when the selection actually changes, so repeated calls with the same
		// value do nothing.
		if(value && _state != SpriteObjectState.SELECTED)
		{
			State = SpriteObjectState.SELECTED;
			if(_onSelect != null)
			{
				_onSelect(this);
			}
		}
		else if(!value && _state == SpriteObjectState.SELECTED)
		{
			State = SpriteObjectState.IDLE;
			if(_onDeselect != null)
			{
				_onDeselect(this);
			}
		}
	}
	
	public bool HitTest(GMSpriteObject obj2)
	{
		return _sprite.GetHitBox().collide(obj2._sprite.GetHitBox());

	}
	
	public bool HitTest(GMSprite obj2)
	{
		return _sprite.GetHitBox().collide(obj2.GetHitBox());
		
	}
	
	public GmBox GetHitBox()
	{
		return _sprite.GetHitBox();
	}
	
	public void SetHitBox(Vector2 center, Vector2 size)
    {
		_sprite.SetHitBox(center, size);
	}
	
	public SpriteObjectState State
	{
		get {return _state;}
		set {_state = value;}
	}
	
	public void SetColor(Color sprcolor)
	{
		if(_sprite != null)
		{
			_sprite.SetColor(sprcolor);
		}
	}
	
	public void UpdateHitBox()
	{
		_sprite.UpdateHitBox();
	}
	
	public static GMSpriteObject CreateSprite(string collection, string image, Transform parent = null, int zPosition = 0)
	{
		// The object is created at z = zPosition, and assigning the parent afterwards keeps that
		// world position.
		GameObject newSprite = (GameObject) Object.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/GMSpriteObject"),new Vector3(0,0,zPosition),Quaternion.identity);
		newSprite.name = image;
		newSprite.GetComponent<GMSprite>().SetSpriteDetails(collection, image);	
		if(parent != null)
		{
			newSprite.transform.parent = parent;
		}
		
		return newSprite.GetComponent<GMSpriteObject>();
	}
    
    void OnDrawGizmos() 
	{
        if(_sprite != null)
        {
            // Draws the hit box in the editor so it can be compared with the rendered sprite.
            Bounds bounds = _sprite.GetWorldBounds();
            Gizmos.DrawWireCube( bounds.center, bounds.size );
        }
	}
}
