/*
 * Animates one small postcard on the board and holds the achievement it shows. Load queues a page
 * change. Update waits until no clip plays, then plays an exit clip and queues the matching entry
 * clip; when that entry starts, it swaps in the next queued data. Once every queue is empty,
 * Update restores the start position and raises _OnAnimationEnded. PlayZoom runs a zoom clip that
 * is checked only while no page change plays. A finished zoom-in deactivates the card and raises
 * _OnZoomInEnd, and a finished zoom-out refreshes the frame hit box. Initialize must run first,
 * since it finds the child sprites and creates the queues.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

[RequireComponent(typeof(Animation))]
public class Postcard : MonoBehaviour {

	public delegate void PostcardAnimEvent();

	private const string SPRITE_COLLECTION = "SpriteCollections/Achievements/achievement_postcard_small";
	private const string BG_COLLECTION = "SpriteCollections/Achievements/achievement_postcard_bg";
	private const string BG_NAME = "Postcard_frame_small";
	private const string BG_HOVER = "Postcard_frame_small_hover";
	private const string EXIT = "_exit";
	private const string ENTRY = "_entry";
	private const string BACK = "_back";
	private const string NEXT = "_next";
	private const string ZOOM_IN = "zoom_in_";
	private const string ZOOM_OUT = "zoom_out_";

	public PostcardAnimEvent _OnAnimationEnded;
	public PostcardAnimEvent _OnZoomInEnd;

	public PostcardVerticalPosition _verticalPos;
	public PostcardHorizontalPosition _horizontalPos;

	private GMSprite _cardSprite;
	private GMSprite _lockedOverlaySprite;

	private GMSprite _frame;
	private GMSprite _peg;

	private Vector3 _transformOriginalPos;
	private Vector3 _pegOriginalPos;

	private string _postcardPrefix;

	/// <summary>
	/// Read in step: one entry flag and one direction flag per pending clip, and one data item per
	/// entry clip still to come.
	/// </summary>
	private Queue<bool> _animationIsEntryQueue;
	private Queue<bool> _animationIsNextQueue;
	private Queue<AchievementData> _loadQueue;

	private AchievementData _currentData;


	private bool _isPlaying;
	private bool _isZooming;
	private bool _zoomingIn;

	#region Properties
	public AchievementData Data
	{
		get { return _currentData; }
	}

	public bool IsPlaying {
		get { return _isPlaying; }
	}
	#endregion

	#region Public Functions
	/// <summary>
	/// Children, inactive ones included, are matched by exact name; the peg position stored here is
	/// what GetPegPosition returns, not the peg's current position.
	/// </summary>
	public void Initialize()
	{
		GMSprite[] sprites = gameObject.GetComponentsInChildren<GMSprite>(true);
		foreach(GMSprite sprite in sprites)
		{
			if (sprite.name == "card")
				_cardSprite = sprite;
			else if (sprite.name == "lock_overlay")
				_lockedOverlaySprite = sprite;
			else if (sprite.name == "frame")
			{
				_frame = sprite;
				_frame.UpdateHitBox();
			}
			else if (sprite.name == "peg") {
				_peg = sprite;
				_pegOriginalPos = _peg.transform.position;
			}
		}

		// The prefix picks the clip family, giving names such as "left_postcard_exit_next".
		switch (_horizontalPos) {
		case PostcardHorizontalPosition.CENTER:
			_postcardPrefix = "center_postcard";
			break;
		case PostcardHorizontalPosition.LEFT:
			_postcardPrefix = "left_postcard";
			break;
		case PostcardHorizontalPosition.RIGHT:
			_postcardPrefix = "right_postcard";
			break;
		}

		_animationIsEntryQueue = new Queue<bool>();
		_animationIsNextQueue = new Queue<bool> ();
		_loadQueue = new Queue<AchievementData>();

		_isPlaying = false;
		_transformOriginalPos = gameObject.transform.position;
	}

	/// <summary>
	/// Queues only an exit step, which Update expands into exit then entry. Two Loads made before
	/// the first clip starts play exit, exit, entry, entry, because each exit appends its entry
	/// behind the other pending exit.
	/// </summary>
	public void Load(AchievementData data, bool isNext)
	{
		_loadQueue.Enqueue(data);
		_animationIsEntryQueue.Enqueue(false);
		_animationIsNextQueue.Enqueue(isNext);
		_isPlaying = true;
	}

	public void SetData(AchievementData data)
	{
		// The small image is the data's file name plus "_small"; the lock overlay shows only for
		// locked data.
		_cardSprite.SetSpriteDetails(SPRITE_COLLECTION, data.Filename + "_small");
		_lockedOverlaySprite.SetVisible(!data.Unlocked);
		_currentData = data;
	}

	public void SetHover(bool hovered)
	{
		_frame.SetSpriteDetails(BG_COLLECTION, hovered ? BG_HOVER : BG_NAME);
	}

	public bool HitTest(float x, float y)
	{
		return _frame.HitTest(x, y);
	}

	public Vector3 GetPegPosition()
	{
		return _pegOriginalPos;
	}

	public void PlayZoom(bool inwards)
	{
		// Builds names such as "zoom_in_left_top" or "zoom_out_center_bot" from the two positions.
		string name = inwards ? ZOOM_IN : ZOOM_OUT;
		switch (_horizontalPos) {
		case PostcardHorizontalPosition.CENTER:
			name += "center";
			break;
		case PostcardHorizontalPosition.LEFT:
			name += "left";
			break;
		case PostcardHorizontalPosition.RIGHT:
			name += "right";
			break;
		}
		switch (_verticalPos) {
		case PostcardVerticalPosition.TOP:
			name += "_top";
			break;
		case PostcardVerticalPosition.BOTTOM:
			name += "_bot";
			break;
		}
		_zoomingIn = inwards;
		_isZooming = true;

		// Zooming out reactivates the card, because the zoom-in end deactivated it, before its
		// clips start: an inactive card plays none.
		if (!_zoomingIn)
		{
			gameObject.SetActive(true);
			_lockedOverlaySprite.SetVisible(!_currentData.Unlocked);
		}
		gameObject.animation.Play(name);
		// The peg moves opposite to the card: zooming in plays "peg_out" and zooming out plays
		// "peg_in".
		_peg.gameObject.animation.Play(inwards ? "peg_out" : "peg_in");
	}
	#endregion

	#region Private Functions
	public void PlayAnimation(bool isEntry, bool isNext)
	{
		gameObject.animation.PlayQueued(_postcardPrefix + (isEntry ? ENTRY : EXIT) + (isNext ? NEXT : BACK));
	}

	#region Monobehaviour
	void Update() {
		if (_isPlaying) {
			if (!gameObject.animation.isPlaying) {
				if (_loadQueue.Count == 0 && _animationIsEntryQueue.Count == 0 && _animationIsNextQueue.Count == 0) {
					_isPlaying = false;
					// Puts the card back where Initialize found it once every queued clip has
					// finished.
					gameObject.transform.position = _transformOriginalPos;
					if (_OnAnimationEnded != null)
						_OnAnimationEnded.Invoke();
				} else {
					bool isEntry = _animationIsEntryQueue.Dequeue();
					bool isNext = _animationIsNextQueue.Dequeue();
					PlayAnimation(isEntry, isNext);
					// Data changes only as an entry clip is queued to start, so the old image
					// stays up during the exit clip.
					if (isEntry)
						SetData(_loadQueue.Dequeue());
					else {
						_animationIsEntryQueue.Enqueue(true);
						_animationIsNextQueue.Enqueue(isNext);
					}
				}
			}
		} else if (_isZooming) {
			if (!gameObject.animation.isPlaying) {
				_isZooming = false;
				if (_zoomingIn) {
					// An inactive object gets no Update, so the card stays idle until
					// PlayZoom(false) reactivates it.
					gameObject.SetActive(false);
					_OnZoomInEnd.Invoke();
				} else {
					_frame.UpdateHitBox();		
				}
			}
		}
	}
	#endregion
	#endregion
}
