/*
 * Shows an icon that flies from a given start point to a fixed offset above its parent, bobs
 * there, then fades out and hides. StartIcon sets the sprite and start point and enters ENTRY.
 * Update counts _timer down in each state, and SetState steps ENTRY to BOBBING to FADEOUT to
 * HIDDEN, loading the next state's duration into _timer.
 */
using UnityEngine;

public class BonniePowerIcon : MonoBehaviour
{
	const float _ENTRYTIME = 0.5f;
	const float _FADETIME = 0.5f;
	Vector3 _OFFSET = new Vector3(0f, 0.35f, -1f);

	Vector3 _offsetFromParent;
	Vector3 _startPos;
	float _bobbleTime = 30f;
	
	BobbleEffect _bobbleEffect;
	GMSprite _sprite;
	float _timer;
	PowerIconState _state;
	
	// Use this for initialization
	void Awake ()
	{
		gameObject.transform.localPosition = _OFFSET;

		// The added BobbleEffect runs its Awake inside AddComponent, so the offset set here
		// replaces its default; it stays still until BOBBING.
		_bobbleEffect = gameObject.AddComponent<BobbleEffect>();
		_bobbleEffect._offset = 0.05f;
		_bobbleEffect.StopMovement();

		_sprite = gameObject.GetComponent<GMSprite>();
	}

	public void StartIcon(string texture, float timer, Vector3 startPos)
	{
		_startPos = startPos;
		
		if(_sprite != null)
		{
			_sprite.SwitchSprite(texture);
		}
		_sprite.SetAlpha(1f);
		
		// Taking one second off matches the 0.5 s entry plus the 0.5 s fade, so a timer of 10 bobs
		// for 9 seconds.
		_bobbleTime = timer - 1f;
		
		SetState(PowerIconState.ENTRY);
	}

	public void Stop()
	{
		_timer = 0f;
		SetState(PowerIconState.HIDDEN);
	}

	public void Hide()
	{
		Stop();
	}

	public void SetState(PowerIconState newstate)
	{
		switch(newstate)
		{
		
		case PowerIconState.ENTRY:
			
			gameObject.transform.position = _startPos;
			gameObject.SetActive(true);
		
			_timer = _ENTRYTIME;
			break;
		
		case PowerIconState.BOBBING:
			_bobbleEffect.StartMovement();
			
			_timer = _bobbleTime;
			break;
		
		case PowerIconState.FADEOUT:
			_bobbleEffect.StopMovement();
			
			_timer = _FADETIME;
			break;
		
		default:
			gameObject.SetActive(false);
			break;
		}
		
		_state = newstate;
	}

	public void Destroy()
	{
		_bobbleEffect.StopMovement();
		_bobbleEffect = null;
		_sprite = null;
	}
	// Update is called once per frame
	void Update ()
	{
		if (_state == PowerIconState.HIDDEN)
		{
			return;
		}
		
		if (_state == PowerIconState.BOBBING)
		{
			
			//	Determine when to fade
			
			_timer -= Time.deltaTime;
			if (_timer <= 0f)
			{
				SetState(PowerIconState.FADEOUT);
			}
			
		}
		else if (_state == PowerIconState.FADEOUT)
		{
			
			_timer -= Time.deltaTime;
			float ratio = _timer / _FADETIME;
			
			if (ratio <= 0f)
			{
				ratio = 0f;
				SetState(PowerIconState.HIDDEN);
			}
			
			_sprite.SetAlpha(ratio);
			
		}
		else
		{
			
			//	Entry Scenario
			
			_timer -= Time.deltaTime;
			float ratio = _timer / _ENTRYTIME;
			
			if (ratio <= 0f)
			{
				ratio = 0f;
				SetState(PowerIconState.BOBBING);
			}
			
			Vector3 destPos = gameObject.transform.parent.position + _OFFSET;
			// ratio runs from 1 down to 0, so the icon goes from _startPos to the destination; the
			// destination is recomputed each frame, so it follows a moving parent.
			Vector3 currPos = Vector3.Lerp(destPos, _startPos, ratio);
			gameObject.transform.position = currPos;
			
		}
	}
	
}
