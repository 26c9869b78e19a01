/*
 * Slides a window vertically with an iTweenEvent, between its resting y taken in Awake and an
 * off-screen y set by SetupFromAbove or SetupFromBelow. Show activates the object and tweens to
 * the resting y, and Hide tweens back. iTween calls OnShow and OnHide by name when the moves
 * finish, and those fire the window events. OnHide can open the next UI type queued in nextUiType.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GMTween : MonoBehaviour
{
	public iTweenEvent _tweenEvent;
	
	public Vector3 _startPosition;
	
	//time in seconds
	public float _time = 0.5f;
	
	public float _showStartY;
	public float _origY;
	
	public WindowShowEvent _windowShowEvent;
	public WindowHideEvent _windowHideEvent;
	public delegate void WindowShowEvent();
	public delegate void WindowHideEvent();
		
	private bool _showFlag;
	private bool _shown;
	private UI_Type _nextUiType = UI_Type.NULL_UI;
	
	//Stuff that you don't want shown when this window is shown
	private List<GameObject> _keptHiddenList = new List<GameObject>();
	
	public UI_Type nextUiType {
		get{return _nextUiType;}
		set{_nextUiType = value;}
	}
	
	private void Awake(){
		if(_tweenEvent == null) {
			_tweenEvent = gameObject.GetComponent<iTweenEvent>();
		}
		
		_startPosition = gameObject.transform.localPosition;
		// This starting y is the resting place that Show always moves back to.
		_origY = _startPosition.y;
	}
	
	//Need this because sometimes it gets called before Awake
	private void Start(){
		if(_tweenEvent == null) {
			_tweenEvent = gameObject.GetComponent<iTweenEvent>();
		}
	}
	
	
	public void SetupStartX(float x){
		_startPosition.x = x;
	}
	
	/// <summary>
	/// Moves the object to the start point right away, so the first Show slides in from the offset.
	/// </summary>
	public void SetupFromAbove(float offset = 1f){
		_showStartY = _startPosition.y + offset;
		_startPosition.y = _showStartY;
		
		gameObject.transform.localPosition = _startPosition;
	}

	public void SetupFromBelow(float offset = 1f){
		_showStartY = _startPosition.y - offset;
		_startPosition.y = _showStartY;
		
		gameObject.transform.localPosition = _startPosition;
	}
	
	public void SetLayer(float z){
		Debug.Log( gameObject.name + "  SetLayer: " + z);
		
		Vector3 pos = gameObject.transform.localPosition;
		
		// Callers give a positive layer; it is stored negated so that Show and Hide keep it.
		_startPosition.z = -1f * z;
		pos.z = _startPosition.z;
		
		gameObject.transform.localPosition = pos;
	}
	
	public void Show(){
		_tweenEvent.delay = 0;
		_tweenEvent.type = iTweenEvent.TweenType.MoveTo;
		_tweenEvent.Values["time"] = _time;
		_tweenEvent.Values["y"] = _origY;
		// The completion handler is found by method name on this object, so OnShow must keep that
		// name.
		_tweenEvent.Values["oncomplete"] = "OnShow";
		_tweenEvent.Values["oncompletetarget"] = gameObject;
		gameObject.SetActive(true);
		
		//Make sure to keep these things hidden
		foreach(GameObject g in _keptHiddenList){
			g.SetActive(false);
		}
		
		_tweenEvent.Play();
		// Marks a show as running, so a Hide callback that finishes after it does not deactivate
		// the window.
		_showFlag = true;
	}
	
	public void OnShow(){
		if(_windowShowEvent != null)
			_windowShowEvent();
		_showFlag = false;
		_shown = true;
	}
	
	public void Hide(){
		_tweenEvent.delay = 0;
		_tweenEvent.type = iTweenEvent.TweenType.MoveTo;
		// No time value is set, so the move uses the time value last set by Show on the shared
		// event.
		_tweenEvent.Values["y"] = _showStartY;
		_tweenEvent.Values["oncomplete"] = "OnHide";
		_tweenEvent.Values["oncompletetarget"] = gameObject;
		_tweenEvent.Play();
		_shown = false;
	}
	
	public void OnHide(){
		if(_nextUiType != UI_Type.NULL_UI){
			UIManager.GetInstance().Show(_nextUiType);
		}
		// The queued type is cleared after use, so the next hide opens nothing unless a type is
		// queued again.
		_nextUiType = UI_Type.NULL_UI;
		
		if(_windowHideEvent != null)
			_windowHideEvent();
		if(!_showFlag)
			gameObject.SetActive(false);
		else
			Debug.Log("Race condition caught!");
	}
	
	#region Keep Hidden
	public void KeepHidden(GMSpriteObject spriteObj){
		KeepHidden(spriteObj.gameObject);
	}
	
	public void KeepHidden(GMSprite sprite){
		KeepHidden(sprite.gameObject);
	}
	
	public void KeepHidden(GMText text){
		KeepHidden(text.gameObject);
	}
	
	public void KeepHidden(GameObject obj){
		// Duplicates are skipped, so each object is deactivated once per Show.
		if(!_keptHiddenList.Contains(obj)){
			_keptHiddenList.Add(obj);
		}
	}
	#endregion
	
	public bool IsShown(){
		return _shown;
	}
	
	public void ClearHideList(){
		_keptHiddenList.Clear();
	}
}
