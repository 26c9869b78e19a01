/*
 * Runs a pop-up through its phases with one iTweenEvent: a punch-scale intro, a half-second hold,
 * then a scale to zero that deactivates the object and fires an optional callback. The state field
 * records the phase. The tween's oncomplete names EndIntro and EndHide, which advance it, and
 * Update counts the hold down only while the state is NORMAL.
 */
using UnityEngine;

public class PopupTween : MonoBehaviour 
{
	public LevelPopupStates _state = LevelPopupStates.HIDDEN;
	public float _origY = 0;
	public Vector3 _startPosition = new Vector3(0,0,0);
	public iTweenEvent _tweenEvent = null;
	public EndPopupEvent _endPopupEvent = null;
	
	private float _timer = 0;
	
	// Use this for initialization
	void Awake () 
	{
		// An iTweenEvent assigned in the inspector is reused; otherwise one is added at runtime.
		if (_tweenEvent == null)
		{
			// Set the tween components
			_tweenEvent = gameObject.AddComponent<iTweenEvent>();
		}
		_startPosition = gameObject.transform.localPosition;
		_origY = _startPosition.y;
		
		_timer = 0;
		_state = LevelPopupStates.HIDDEN;
	}
	
	public void ResetStartingPosition()
	{
		_startPosition = gameObject.transform.localPosition;
		_origY = _startPosition.y;
	}
	
	public void SetActive(bool val)
	{
		// Marking it hidden stops Update's countdown from calling StartHide on a popup that was
		// switched off.
		if (!val)
			_state = LevelPopupStates.HIDDEN;
		gameObject.SetActive(val);
	}
	
	public void StartIntro()
	{
		// Play the tween event
		_tweenEvent.delay = 0;
		
		_tweenEvent.type = iTweenEvent.TweenType.PunchScale;
		_tweenEvent.Values["time"] = 0.5f;
		_tweenEvent.Values["x"] = 2;
		_tweenEvent.Values["y"] = 2;
		// iTween calls the method named here on the oncompletetarget object when the punch ends.
		_tweenEvent.Values["oncomplete"] = "EndIntro";
		_tweenEvent.Values["oncomplete"] = "EndIntro";
		_tweenEvent.Values["oncompletetarget"] = gameObject;
		
		// A previous hide leaves the scale at zero, so it is restored before the intro plays.
		gameObject.transform.localScale = Vector3.one;
		gameObject.SetActive(true);
		
		_tweenEvent.Play();
		_state = LevelPopupStates.START;
	}
	
	public void EndIntro()
	{
		// Sets the hold time that Update counts down before it starts the hide.
		_timer = 0.5f;
		_state = LevelPopupStates.NORMAL;
	}
	
	public void StartHide()
	{
		_state = LevelPopupStates.LEAVE;

		// The same component is reconfigured in place, so type and values are overwritten before
		// each Play.
		_tweenEvent.type = iTweenEvent.TweenType.ScaleTo;
		_tweenEvent.Values["time"] = 0.5f;
		_tweenEvent.Values["scale"] = Vector3.zero;
		_tweenEvent.Values["oncomplete"] = "EndHide";
		_tweenEvent.Values["oncompletetarget"] = gameObject;
		_tweenEvent.Play();
	}
	
	public void EndHide()
	{
		_state = LevelPopupStates.HIDDEN;
		gameObject.SetActive(false);
		
		// The callback runs after the object has been deactivated.
		if (_endPopupEvent != null)
			_endPopupEvent();
	}
	
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (_state == LevelPopupStates.NORMAL)
		{
			_timer -= Time.deltaTime;
			if (_timer <= 0)
			{
				StartHide();
			}
		}
	}
	
	public delegate void EndPopupEvent();
}
