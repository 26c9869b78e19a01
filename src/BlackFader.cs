using UnityEngine;

/// <summary>
/// Alpha ramps linearly between 0 and _maxAlpha over _fadeSpeed seconds; _timer counts up while
/// fading in and down while fading out.
/// </summary>
public class BlackFader: MonoBehaviour
{
	private const float 		_FADETIME		= 0.33f;

	private float						_timer;
	public BlackFadeState				_state;	
	private GMSprite					_sprite;

	public float						_fadeSpeed		= _FADETIME;
	public OnBlackHideEvent				_onBlackHideEvent;
	public OnBlackShowEvent				_onBlackShowEvent;
	
	public float						_maxAlpha		= 1f;


	//a simple black screen that gives a effect of darkening for a few frames - games turn
	//there's an event to trigger functions when darken and lighten
	void Awake()
	{
		_fadeSpeed		= _FADETIME;
		_timer			= 0f;
		// Starts HIDDEN, so the first Show always fades from alpha 0.
		_state			= BlackFadeState.HIDDEN;

		Transform spriteTransform		= this.gameObject.transform.FindChild("sprite");
		_sprite							= spriteTransform.gameObject.GetComponent<GMSprite>();
		Assertion.AssertNotNull(_sprite, "black fader sprite");	
	}

	public void ResetSpeed()
	{
		_fadeSpeed		= _FADETIME;
	}

	public void SetAlpha(float a)
	{
		_sprite.SetAlpha(a);		
	}
	
	public void SetZLayer(float z)
	{
		Vector3 pos			= this.gameObject.transform.localPosition;
		pos.z				= z;
		this.gameObject.transform.localPosition	= pos;
	}

	public void Show()
	{
		if(_state == BlackFadeState.FADING_IN || _state == BlackFadeState.SHOWN)
		{
			return;
		}

		if(_state == BlackFadeState.HIDDEN)
		{
			_timer	= 0f;
			_sprite.SetAlpha(0f);
		}
		else{
			// Both phases give alpha as _timer / _fadeSpeed, so reversing mid-fade keeps the timer
			// and alpha carries on from where it is, without a jump.
			_timer	= Mathf.Clamp(_timer, 0f, _fadeSpeed);
		}

		_state	= BlackFadeState.FADING_IN;
	}

	public void Hide()
	{
		if(_state == BlackFadeState.FADING_OUT || _state == BlackFadeState.HIDDEN)
		{
			return;
		}

		if(_state == BlackFadeState.SHOWN)
		{
			_timer	= _fadeSpeed;
			_sprite.SetAlpha(_maxAlpha);
		}
		else{
			_timer	= Mathf.Clamp(_timer, 0f, _fadeSpeed);
		}

		_state	= BlackFadeState.FADING_OUT;		
	}

	void	Update()
	{
		if(_state == BlackFadeState.FADING_OUT)
		{
			_timer		-= Time.deltaTime;
			

			// The hide event fires in the same frame the state becomes HIDDEN, before the final
			// alpha of 0 is written.
			if(_timer <= 0f)
			{
				_timer		=0f;
				_state		= BlackFadeState.HIDDEN;

				if(_onBlackHideEvent != null)
				{
					_onBlackHideEvent();
				}
			}

			// With a _fadeSpeed of 0 this divides by zero.
			_sprite.SetAlpha(_maxAlpha * _timer / _fadeSpeed);
		}
		else if(_state == BlackFadeState.FADING_IN)
		{
			_timer		+= Time.deltaTime;

			if(_timer >= _fadeSpeed)
			{
				_timer		=_fadeSpeed;
				_state		= BlackFadeState.SHOWN;

				if(_onBlackShowEvent != null)
				{
					_onBlackShowEvent();
				}
			}
			
			_sprite.SetAlpha(_maxAlpha * _timer / _fadeSpeed);
		}
		
	}

	public delegate void OnBlackHideEvent();
	public delegate void OnBlackShowEvent();
}
