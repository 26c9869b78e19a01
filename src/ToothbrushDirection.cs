/*
 * Drives one brushing arrow in the toothbrush microgame: the player presses the arrow's button and
 * drags it along a path. Initialize builds a drag helper chosen by _type (CircularDrag for ZIGZAG
 * and CIRCLE, GuidedDrag otherwise) and wires its final-point and failure callbacks to OnEndPoint
 * and OnFailed. StartDrag shows and flips the arrow and restarts the helper and targets. Input
 * then moves the state from IDLE to DOWN, and to DONE once the helper reaches its final point.
 * MouseUp hides the arrow and raises _OnEndReached when the drag is complete.
 */
using UnityEngine;
using System.Collections.Generic;

public class ToothbrushDirection : MonoBehaviour
{
	public delegate void ToothbrushDirectionEvent();

	private const string DEFAULT_SUFFIX = "-default";
	private const string DOWN_SUFFIX = "-hover";
	private const string DONE_SUFFIX = "";

	/// <summary>
	/// Maps each direction type to a sprite base name; the suffixes select the default, pressed and
	/// done images, e.g. "arc-default", "arc-hover" and "arc".
	/// </summary>
	private static Dictionary<ToothbrushDirectionType, string> DIRECTIONTYPE_NAME;

	public ToothbrushDirectionType _type;
	public GMDragTarget[] _targets;
	public GMSprite[] _failAreas;
	public GMSprite[] _exeedAreas;
	public GMSprite[] _backtrackAreas;
	public GMDragTarget _circularCenter;
	public GMDragTarget _circularStart;
	public GMDragTarget _circularEnd;

	/// <summary>
	/// Raised from MouseUp once the drag is complete; _PlayBubblesParticle is invoked on entering
	/// DONE.
	/// </summary>
	public ToothbrushDirectionEvent _OnEndReached;
	public ToothbrushDirectionEvent _PlayBubblesParticle;

	public GameObject _bottomLeftBounds;
	public GameObject _bottomRightBounds;
	public GameObject _upperLeftBounds;
	public GameObject _upperRightBounds;

	private GMSprite _arrowSprite;
	private Button _buttonNode;

	private GuidedDrag _dragGuide;
	private CircularDrag _dragCircular;
	private List<GMDragTarget> _targetMasterList;

	/// <summary>
	/// IDLE, DOWN or DONE; DONE is held until StartDrag resets it.
	/// </summary>
	private ToothbrushDirectionState _state;

	public ToothbrushDirection()
	{
		// Every construction replaces the static field's initial value, so after the first
		// instance, all arrows read the phone collection.
		SPRITECOLLECTION_PATH = "SpriteCollections/microgames_phone/toothbrush_phone";

		if (DIRECTIONTYPE_NAME == null)
		{
			DIRECTIONTYPE_NAME = new Dictionary<ToothbrushDirectionType, string>();
			DIRECTIONTYPE_NAME.Add(ToothbrushDirectionType.ARC, "arc");
			DIRECTIONTYPE_NAME.Add(ToothbrushDirectionType.CIRCLE, "circular");
			DIRECTIONTYPE_NAME.Add(ToothbrushDirectionType.ZIGZAG, "ragged");
		}
	}

	private static string SPRITECOLLECTION_PATH = "SpriteCollections/microgames/toothbrush";
	public void Initialize()
	{
		// Each part is created only when missing, so repeated Initialize calls reuse the same
		// helpers and callbacks.
		if (_arrowSprite == null)
		{
			_arrowSprite = gameObject.GetComponent<GMSprite>();
		}
		Assertion.AssertNotNull(_arrowSprite, "_arrowSprite");

		if (_buttonNode == null)
		{
			_buttonNode = gameObject.GetComponentInChildren<Button>();
			_buttonNode.InitializeFromPrefab();
			_buttonNode.SetToDefault();
			_buttonNode.SetText(string.Empty);
		}
		Assertion.AssertNotNull(_buttonNode, "_buttonNode");

		if (_type == ToothbrushDirectionType.ZIGZAG)
		{
			if (_dragCircular == null)
			{
				// ZIGZAG uses the corner bounds objects to shape its drag area, while CIRCLE below
				// uses the fail, exceed and backtrack areas.
				_dragCircular = new CircularDrag(_buttonNode, _circularCenter, _circularStart, _circularEnd, _upperLeftBounds, _bottomLeftBounds, _bottomRightBounds, _upperRightBounds);
				_dragCircular._OnFinalPointReached = OnEndPoint;
				_dragCircular._OnDragFailed = OnFailed;
			}
			Assertion.AssertNotNull(_dragCircular, "_dragGuide");
		}
		else if (_type == ToothbrushDirectionType.CIRCLE)
		{
			if (_dragCircular == null)
			{
				_dragCircular = new CircularDrag(_buttonNode, _failAreas, _exeedAreas, _backtrackAreas, _circularCenter, _circularStart, _circularEnd);
				_dragCircular._OnFinalPointReached = OnEndPoint;
				_dragCircular._OnDragFailed = OnFailed;
			}
			Assertion.AssertNotNull(_dragCircular, "_dragGuide");
		}
		else
		{
			if (_dragGuide == null)
			{
				_dragGuide = new GuidedDrag(_buttonNode, _targets);
				_dragGuide._OnFinalPointReached = OnEndPoint;
				_dragGuide._OnDragFailed = OnFailed;
			}
			Assertion.AssertNotNull(_dragGuide, "_dragGuide");
		}

		if (_targetMasterList == null)
		{
			_targetMasterList = new List<GMDragTarget>();
			// Includes inactive children so that every target can be reset or marked done later.
			foreach(GMDragTarget target in gameObject.GetComponentsInChildren<GMDragTarget>(true))
			{
				_targetMasterList.Add(target);
			}
		}
	}

	public void StartDrag(bool xFlip, bool yFlip)
	{
		SetVisible(true);
		// Set directly rather than through SetState, which ignores changes once DONE; this is what
		// lets a finished arrow start again.
		_state = ToothbrushDirectionState.IDLE;
		_arrowSprite.SetSpriteDetails(SPRITECOLLECTION_PATH, DIRECTIONTYPE_NAME[_type] + DEFAULT_SUFFIX);
		// A negative scale mirrors the arrow and its child targets on that axis.
		gameObject.transform.localScale = new Vector3(xFlip ? -1 : 1, yFlip ? -1 : 1, 1);

		if (_type == ToothbrushDirectionType.ZIGZAG)
		{
			_dragCircular.InitializePoints();
			// Only ZIGZAG passes the flips on to its bounds.
			_dragCircular.SetBoundValues(xFlip, yFlip);
			_dragCircular.Start();
		}
		else if (_type == ToothbrushDirectionType.CIRCLE)
		{
			_dragCircular.InitializePoints();
			_dragCircular.Start();
		}
		else
		{
			_dragGuide.InitializePoints();
			_dragGuide.Start();
		}

		foreach(GMDragTarget target in _targetMasterList)
		{
			target.Reset();
		}
	}

	public void SetVisible(bool show)
	{
		gameObject.SetActive(show);
	}

	public void SetState(ToothbrushDirectionState state)
	{
		// Repeats are ignored, and DONE can't be left here, so a late failure or mouse-up can't
		// undo a finished drag.
		if (state == _state || _state == ToothbrushDirectionState.DONE)
		{
			return;
		}

		_state = state;
		switch (_state)
		{
			case ToothbrushDirectionState.IDLE:
				_arrowSprite.SetSpriteDetails(SPRITECOLLECTION_PATH, DIRECTIONTYPE_NAME[_type] + DEFAULT_SUFFIX);
				AppManager.GetInstance().StopSFX ("microgames/station_tooth_brush");
				break;
			case ToothbrushDirectionState.DOWN:
				_arrowSprite.SetSpriteDetails(SPRITECOLLECTION_PATH, DIRECTIONTYPE_NAME[_type] + DOWN_SUFFIX);
				// The brushing sound loops while the button is pressed and stops on IDLE or DONE.
				AppManager.GetInstance().PlaySFX("microgames/station_tooth_brush", true);
				break;
			case ToothbrushDirectionState.DONE:
				_arrowSprite.SetSpriteDetails(SPRITECOLLECTION_PATH, DIRECTIONTYPE_NAME[_type] + DONE_SUFFIX);
				AppManager.GetInstance().StopSFX ("microgames/station_tooth_brush");
				_PlayBubblesParticle();
				foreach(GMDragTarget target in _targetMasterList)
				{
					target.SetDone();
				}
				break;
		}
	}

	public void OnEndPoint()
	{
		SetState(ToothbrushDirectionState.DONE);
	}

	/// <summary>
	/// Returns to IDLE and resets the helper, so the player must press the button again and restart
	/// the path.
	/// </summary>
	public void OnFailed()
	{
		SetState(ToothbrushDirectionState.IDLE);
		if (_type == ToothbrushDirectionType.ZIGZAG || _type == ToothbrushDirectionType.CIRCLE)
		{
			_dragCircular.Reset();
		}
		else
		{
			_dragGuide.Reset();
		}
	}

	public bool MouseDown(float x, float y)
	{
		// Only a press on the button while IDLE starts a drag.
		if (_buttonNode.MouseDown(x, y))
		{
			if (_state == ToothbrushDirectionState.IDLE)
			{
				SetState(ToothbrushDirectionState.DOWN);
				return true;
			}
		}

		return false;
	}

	public bool MouseUp(float x, float y)
	{
		_buttonNode.MouseUp(x, y);

		if (_state == ToothbrushDirectionState.DONE)
		{
			SetVisible(false);
			if (_OnEndReached != null)
			{
				_OnEndReached();
			}
			return true;
		}
		else if (_type == ToothbrushDirectionType.ZIGZAG || _type == ToothbrushDirectionType.CIRCLE)
		{
			// For the circular types, a release at the final position also counts as finished,
			// even if the state never reached DONE.
			if (_dragCircular.CheckNodeFinalPos())
			{
				SetVisible(false);
				if (_OnEndReached != null)
				{
					_OnEndReached();
				}
				return true;
			}
		}	

		// Any other release returns the arrow to IDLE; SetState leaves DONE alone.
		SetState(ToothbrushDirectionState.IDLE);
		return false;
	}

	public void MouseMove(float x, float y)
	{
		// While pressed, the helper moves the button along its path; otherwise the button only
		// gets hover handling.
		if (_state == ToothbrushDirectionState.DOWN)
		{
			if (_type == ToothbrushDirectionType.ZIGZAG || _type == ToothbrushDirectionType.CIRCLE)
			{
				_dragCircular.MouseMove(x, y);
			}
			else
			{
				_dragGuide.MouseMove(x, y);
			}
		}
		else
		{
			_buttonNode.MouseMove(x, y);
		}
	}

	private void OnDrawGizmosSelected()
	{
		// Draws an editor outline through the four bound corners, only when all four are set.
		if (_bottomLeftBounds == null || _bottomRightBounds == null || _upperLeftBounds == null || _upperRightBounds == null)
		{
			return;
		}
		
		Gizmos.DrawLine(_bottomLeftBounds.transform.position, _bottomRightBounds.transform.position);
		Gizmos.DrawLine(_bottomRightBounds.transform.position, _upperRightBounds.transform.position);
		Gizmos.DrawLine(_upperRightBounds.transform.position, _upperLeftBounds.transform.position);
		Gizmos.DrawLine(_upperLeftBounds.transform.position, _bottomLeftBounds.transform.position);
	}
}
