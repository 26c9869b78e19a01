/*
 * Animates a hook that drops from the top onto a MoveableEntity, grabs it and carries it back up.
 * SetTarget starts a cycle only when the hook is hidden and free. Update then steps through
 * ENTERING, TAKING, LEAVING and HIDDEN, and SetState does the setup for each transition and fires
 * _targetTakenEvent and _targetHiddenEvent.
 */
using UnityEngine;

public class Hook : MonoBehaviour
{
	public delegate void HiddenEvent();

	public delegate void TakenEvent();

	public GMSprite _sprite;

	public HookState _state;

	public float _timer;

	public MoveableEntity _targetEntity;

	public TakenEvent _targetTakenEvent;

	public HiddenEvent _targetHiddenEvent;

	private Vector3 _startPos;

	private Vector3 _endPos;

	private float _travelTime;

	private int _texture;

	private int _hook3;

	private int _hook2;

	private int _hook1;

	private void Awake()
	{
		// Requires a child named "sprite" that has a GMSprite. The three hook frame ids are looked
		// up once here.
		Transform spriteTransform = base.gameObject.transform.FindChild("sprite");
		_sprite = spriteTransform.gameObject.GetComponent<GMSprite>();
		_hook1 = _sprite.GetSpriteIdByName("hook1");
		_hook2 = _sprite.GetSpriteIdByName("hook2");
		_hook3 = _sprite.GetSpriteIdByName("hook3");
		_state = HookState.HIDDEN;
		SetVisible(false);
		SetPosition(new Vector3(0f, 1.3f, -20f));
	}

	private void Start()
	{
	}

	private void Update()
	{
		if (_state == HookState.LEAVING || _state == HookState.ENTERING)
		{
			// Progress is clamped at 1, so the last frame lands exactly on _endPos.
			_timer += Time.deltaTime;
			float progress = _timer / _travelTime;
			if (progress > 1f)
			{
				progress = 1f;
			}
			Vector3 position = Vector3.Lerp(_startPos, _endPos, progress);
			SetPosition(position);
			// The carried entity is held 0.1 in front of the hook on z.
			position.z -= 0.1f;
			if (_state == HookState.LEAVING)
			{
				_targetEntity.gameObject.transform.position = position;
			}
			if (progress >= 1f)
			{
				if (_state == HookState.ENTERING)
				{
					SetState(HookState.TAKING);
				}
				else
				{
					SetState(HookState.HIDDEN);
				}
			}
		}
		else if (_state == HookState.TAKING)
		{
			// Every 0.06 s the frame steps from hook3 to hook2 to hook1, and the next tick starts
			// LEAVING, so the grab lasts about 0.18 s.
			_timer -= Time.deltaTime;
			if (_timer < 0f)
			{
				_timer = 0.06f;
				_texture--;
				if (_texture == 2)
				{
					_sprite.SwitchCollectionAndSprite(_sprite.Collection, _hook2);
				}
				else if (_texture == 1)
				{
					_sprite.SwitchCollectionAndSprite(_sprite.Collection, _hook1);
				}
				else
				{
					SetState(HookState.LEAVING);
				}
			}
		}
	}

	public void SetState(HookState newstate)
	{
		// Repeating the current state does nothing, so each transition's setup runs once.
		if (newstate == _state)
		{
			return;
		}
		_state = newstate;
		if (_state == HookState.ENTERING)
		{
			_sprite.SwitchCollectionAndSprite(_sprite.Collection, _hook3);
		}
		else if (_state == HookState.TAKING)
		{
			_targetEntity.gameObject.transform.position = _endPos;
			_timer = 0.06f;
			_texture = 3;
			if (_targetTakenEvent != null)
			{
				_targetTakenEvent();
			}
		}
		else if (_state == HookState.LEAVING)
		{
			_timer = 0f;
			// Swapping the ends sends the hook from the entity back up to its start height, at 750
			// screen units per second.
			Vector3 startPos = _startPos;
			_startPos = _endPos;
			_endPos = startPos;
			float distance = ScreenUtils.WorldDistanceToScreen(_endPos.y - _startPos.y);
			_travelTime = distance / 750f;
		}
		else if (_state == HookState.HIDDEN)
		{
			// Hiding deactivates the GameObject, which stops Update until SetTarget shows it
			// again. The target is cleared before the event, so handlers already see IsAvailable
			// as true.
			SetVisible(false);
			_targetEntity = null;
			if (_targetHiddenEvent != null)
			{
				_targetHiddenEvent();
			}
		}
	}

	public void SetVisible(bool val)
	{
		base.gameObject.SetActive(val);
	}

	public void SetPosition(Vector3 worldTransform)
	{
		base.gameObject.transform.position = worldTransform;
	}

	public bool SetTarget(MoveableEntity entity)
	{
		if (_targetEntity != null)
		{
			return false;
		}
		if (_state != HookState.HIDDEN)
		{
			return false;
		}
		_targetEntity = entity;
		// The hook starts at world y 1.2 above the entity and descends to it, both at z -20. The
		// travel time is the screen distance divided by 750, so 375 units takes 0.5 s.
		_endPos = _targetEntity.gameObject.transform.position;
		_startPos = _endPos;
		_startPos.z = -20f;
		_endPos.z = -20f;
		_startPos.y = 1.2f;
		float distance = ScreenUtils.WorldDistanceToScreen(_startPos.y - _endPos.y);
		_travelTime = distance / 750f;
		_timer = 0f;
		SetState(HookState.ENTERING);
		SetVisible(true);
		return true;
	}

	public bool IsAvailable()
	{
		return _targetEntity == null && _state == HookState.HIDDEN;
	}
}
