/*
 * Plays a fixed reveal on three child layers. SetState(FADE_PARTS) clears all layers, activates
 * the object and restarts _timer. Update then fades the white parts in over _FADE_TIME and
 * switches to FADE_WHOLE, which shows the butler under the solid white layer and fades that layer
 * out. END leaves the butler alone. _voltshowEvent fires at the swap and _voltEndEvent at the
 * finish.
 */
using UnityEngine;

/**
 * AssistantVoltIn
 * 
 * Graphic group which plays a set sequence of images to fade into the
 * master coloring page.
 */
public class AssistantVoltIn : MonoBehaviour {
	// Images to fade in
	private GMSprite _butlerSprite;
	
	private GMSprite _whiteParts;
	private GMSprite _whiteWhole;
	
	// Fade time
	private float _FADE_TIME = 0.5f;
	
	// Events
	public delegate void VoltEndEvent();

	public delegate void VoltShowEvent();

	public VoltEndEvent _voltEndEvent;

	public VoltShowEvent _voltshowEvent;

	// Fade states
	private AssistantVoltInState _state;
	
	// Timer
	private float _timer;
	
	/// <summary>
	/// Every found layer starts transparent so nothing shows before FADE_PARTS; a missing child
	/// only logs a warning and leaves its field null.
	/// </summary>
	private void Awake() {
		Transform butlerTransform = gameObject.transform;
		
		Transform butlerImageTransform = butlerTransform.FindChild("sprite");
		Transform whitePartTransform = butlerTransform.FindChild("part");
		Transform whiteWholeTransform = butlerTransform.FindChild("whole");
		
		if (butlerImageTransform != null) {
			_butlerSprite = butlerImageTransform.gameObject.GetComponent<GMSprite>();
			_butlerSprite.SetAlpha(0f);
		} else Debug.LogWarning("AssistantVoltIn: no butler sprite found");
		
		if (whitePartTransform != null) {
			_whiteParts = whitePartTransform.gameObject.GetComponent<GMSprite>();
			_whiteParts.SetAlpha(0f);
		} else Debug.LogWarning("AssistantVoltIn: no white parts sprite found");
		
		if (whiteWholeTransform != null) {
			_whiteWhole = whiteWholeTransform.gameObject.GetComponent<GMSprite>();
			_whiteWhole.SetAlpha(0f);
		} else Debug.LogWarning("AssistantVoltIn: no white whole sprite found");
	}
	
	public void Show() {
	}
	
	/// <summary>
	/// NONE only hides the object and writes no alpha; END, or any state other than the three named
	/// ones, falls to the last branch, which shows the butler alone.
	/// </summary>
	public void SetState(AssistantVoltInState state) {
		_state = state;
		
		if (_state == AssistantVoltInState.NONE) {
			gameObject.SetActive(false);
		}
		else if (_state == AssistantVoltInState.FADE_PARTS) {
			_butlerSprite.SetAlpha(0f);
			_whiteParts.SetAlpha(0f);
			_whiteWhole.SetAlpha(0f);
			
			_timer = 0f;
			gameObject.SetActive(true);
		}
		else if (_state == AssistantVoltInState.FADE_WHOLE) {
			_butlerSprite.SetAlpha(1f);
			_whiteWhole.SetAlpha(1f);
			_whiteParts.SetAlpha(0f);
			
			_timer = 0f;
		}
		else {
			_butlerSprite.SetAlpha(1f);
			_whiteWhole.SetAlpha(0f);
			_whiteParts.SetAlpha(0f);
		}
	}
	
	private void Update() {
		if (_state == AssistantVoltInState.NONE || _state == AssistantVoltInState.END) return;
		
		if (_state == AssistantVoltInState.FADE_PARTS) {
			_timer += Time.deltaTime;
			// With 0.1 s frames the ratio runs 0.2, 0.4 and so on, and can pass 1 on the last
			// frame (0.52 / 0.5 = 1.04); SetState(FADE_WHOLE) then sets this layer back to 0 in
			// the same frame.
			_whiteParts.SetAlpha(_timer / _FADE_TIME);
			
			if (_timer >= _FADE_TIME) {
				// The state changes before the event fires, so a handler already sees FADE_WHOLE
				// and a restarted timer.
				SetState(AssistantVoltInState.FADE_WHOLE);
				if (_voltshowEvent != null) _voltshowEvent();
			}
		}
		else if (_state == AssistantVoltInState.FADE_WHOLE) {
			_timer += Time.deltaTime;
			// The whole alpha is set to fall from 1 to 0 over the same 0.5 s.
			_whiteWhole.SetAlpha(1f - _timer / _FADE_TIME);
			
			if (_timer >= _FADE_TIME) {
				SetState(AssistantVoltInState.END);
				if (_voltEndEvent != null) _voltEndEvent();
			}
		}
	}
}
