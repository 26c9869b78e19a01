/*
 * Animates the x scale of a bar between its width at Awake and zero, and reports when a shrink
 * reaches zero or a refill reaches full. The StartScaling methods set the start and target scales
 * and call InitStartTimers, which derives the duration and starts play. Update lerps x each frame
 * and fires the matching event on the frame it finishes. Reset and ResetHidden snap straight back
 * to full width without firing events.
 */
using UnityEngine;


public class HealthScaler : MonoBehaviour
{
    
	private float _numScaleSpeed = 1f;
	private float _numOriginalScale = 1f;
    private float _numTargetScale;
    
	private float _numTimeScale = 1f;
    private float _numStartScale;
    private float _numTimer;

    private bool _play;
	private bool _scaleUp;

	public delegate void HealthEmptyEvent();
	public delegate void HealthFilledEvent();
	public HealthEmptyEvent _healthEmptyEvent; // tells when health has emptied out
	public HealthFilledEvent _healthFilledEvent; // tells when health has filled back up

	// Use this for initialization
	void Awake()
	{
		_numScaleSpeed = 3f;
		// Full width is read from the scale at Awake, so the object must already be at full size
		// then.
		_numOriginalScale = gameObject.transform.localScale.x;
		
		_numTargetScale = 0;
		_numStartScale = 0;
		
		_numTimeScale = 1f;
		_numTimer = 0f;
		
		_play = false;
	}
	
    void Start()
    {
    	
    }

    // Update is called once per frame
    void Update()
    {
        
		if(_play) 
		{
        	_numTimer += Time.deltaTime;
			float ratio = (_numTimer / _numTimeScale);
			if (ratio >= 1f) 
			{
				ratio = 1f;
				_play = false;
			}
			
			Vector3 newscale = gameObject.transform.localScale;
			newscale.x = Mathf.Lerp(_numStartScale, _numTargetScale, ratio);
			gameObject.transform.localScale = newscale;

			if(!_play)
			{
				// Fires only when a scale down finishes, on reaching zero.
				if(_healthEmptyEvent != null && _scaleUp == false) // makes HUD shake when health at 0
					_healthEmptyEvent();
				
				if(_healthFilledEvent != null && _scaleUp == true) // turns off dangered health
					_healthFilledEvent();
			}
		}
		
    }
	
    public void StartScalingDown()
    {
		float currscale = gameObject.transform.localScale.x; // set current scale
		// If the bar is already empty, nothing starts and no empty event fires.
		if (currscale <= 0f)
			return;
		
		_numTargetScale = 0f;
		_numStartScale = currscale;
		InitStartTimers();
		
		_scaleUp = false;
        
    }

	public void StartScalingUp()
    {
		float currscale = gameObject.transform.localScale.x;
		if (currscale >= _numOriginalScale)
			return;
		
		_numTargetScale = _numOriginalScale;
		_numStartScale = currscale;
		InitStartTimers();
		
		_scaleUp = true;
		
    }
	
	public void StartScalingUpWithTime(float time)
    {
		float currscale = gameObject.transform.localScale.x;
		if (currscale >= _numOriginalScale)
			return;
		
		_numTargetScale = _numOriginalScale;
		_numStartScale = currscale;
		InitStartTimers();
		// This replaces the distance-based duration that InitStartTimers has just set, so it must
		// come after that call.
		_numTimeScale = time;  // special amount of time we get to refill the bar
		
		_scaleUp = true;
    }

    void InitStartTimers()
    {
        float difference = Mathf.Abs(_numTargetScale - _numStartScale);
        // Duration is distance over speed: at speed 3, shrinking from 0.9 to 0 takes 0.3 seconds.
        // The callers return early when start equals target, so the difference here is never zero.
        _numTimeScale = difference / _numScaleSpeed;
        _numTimer = 0f;
        _play = true;
    }

	public void Reset()
	{
		// Reset also stops any running scale and reactivates the object; ResetHidden only restores
		// the width.
		_play = false;
		_numTimer = 0f;
		Vector3 newscale = gameObject.transform.localScale;
		newscale.x = _numOriginalScale;
		gameObject.transform.localScale = newscale;
		SetVisible(true);
	}

	public void ResetHidden()
	{
		Vector3 newscale = gameObject.transform.localScale;
		newscale.x = _numOriginalScale;
		gameObject.transform.localScale = newscale;
	}

	public void SetScaleSpeed(float speed)
	{
		_numScaleSpeed = speed;
	}

	public void SetVisible(bool val)
	{
		gameObject.SetActive(val);
	}
}
