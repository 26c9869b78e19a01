/*
 * Runs the achievements postcard board. It builds the background, a board of six postcards and a
 * focused view, pages achievement data onto the postcards and routes mouse input. LoadPrefabs must
 * come first, then the library, sprite, text and button lookups and LoadAchievementData, before
 * SetPage shows a page. A later page change feeds each postcard through Postcard.Load and sets
 * _transitioning, which blocks board input until CheckPostcardTransitions finds no postcard still
 * playing. Clicking a hovered card starts its zoom-in, whose end calls ShowFocusedPostcard, and
 * OnReturnToNormal zooms it back out. The class is a lazily created singleton, not a component, so
 * its owner has to call Update.
 */
using System.Collections.Generic;

using UnityEngine;

public class PostcardsManager {

	public delegate void AchievementFocusedEvent();
	public delegate void PostcardClickEvent(Postcard postcard);
	
	/// <summary>
	/// Six cards on each of five pages means the progress list needs at least 30 entries to fill
	/// page 5.
	/// </summary>
	private const int POSTCARD_PER_PAGE = 6;
	private const int PAGE_COUNT = 5;
	/// <summary>
	/// World-space offset applied on phones to the background's position anchor and to both page
	/// buttons.
	/// </summary>
	private const float ADJUST_Y = -0.07f;

	public PostcardClickEvent _OnPostcardFocused;
	public AchievementFocusedEvent _OnRemoveFocus;

	private GameObject _bg;
	private GameObject _postcardsSmall;
	private GameObject _postcardsFocused;

	private GMTooltip _tooltip;

	private Dictionary<string, GMSprite> _bgSprites;
	private Dictionary<string, Postcard> _postcards;

	//Focused Sprites
	private GMSprite _focusedPostcard;
	private GMSprite _focusedLockOverlay;
	private GMSprite _focusedFrame;

	private GMSprite _ropeBot;
	private GMSprite _ropeTop;

	//Focused Texts
	private GMText _focusedTitle;
	private GMText _focusedDescription;


	private Button _focusedBackButton;
	private Button _backButton;
	private Button _nextButton;

	private Postcard _hoveredPostcard;
	private Postcard _selectedPostcard;

	private List<SpriterAnimatedSprite> _drips;

	private List<AchievementData> _achievementProgressData;
	private int _currentPage;

	private bool _transitioning;

	private PostcardsManager()
	{}

	private static PostcardsManager SINGLE_INSTANCE = null;
	public static PostcardsManager GetInstance() {
		if (SINGLE_INSTANCE == null) {
			SINGLE_INSTANCE = new PostcardsManager();
		}

		return SINGLE_INSTANCE;
	}

	public void LoadPrefabs()
	{
		_bg = GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/Achievements/Postcards_BG")) as GameObject;
		_bg.name = "Postcard_Background";

		_postcardsSmall = GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/Achievements/Postcards_Small")) as GameObject;
		_postcardsSmall.name = "Postcard_Board";

		_postcardsFocused = GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/Achievements/Postcards_Focused")) as GameObject;
		_postcardsFocused.name = "Postcard_Focused";

		GameObject tooltipObj = GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/UI/AssistantTooltip")) as GameObject;
		_tooltip = tooltipObj.GetComponent<GMTooltip>();
		_tooltip.Initialize();
		_tooltip.SetVisible(false);

		_drips = new List<SpriterAnimatedSprite>();

		// Each direct child of the background named "drip" gets its own drip animation, which
		// Update advances every frame.
		for (int i = 0; i < _bg.transform.childCount; ++i)
		{
			Transform child = _bg.transform.GetChild(i);
			if (child.name == "drip")
			{
				_drips.Add(LoadAnimation(child));
			}
		}

		if (AppManager.GetInstance().IsPhone()) {
			Transform positionAnchor = _bg.transform.FindChild("position");

			if (positionAnchor != null) {
				Vector3 pos = positionAnchor.position;
				pos.y += ADJUST_Y;
				positionAnchor.position = pos;
			}
		}

		// The HD extension is parented under the background, so destroying the background removes
		// it as well.
		if (GlobalVariables.IS_HD) {
			GameObject extension = GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/Achievements/Postcard_ext")) as GameObject; 
			extension.transform.parent = _bg.transform;
		}
	}

	public void LoadFocusedSprite() {
		GMSprite[] sprites = _postcardsFocused.GetComponentsInChildren<GMSprite>(true);
		foreach(GMSprite sprite in sprites)
		{
			if (sprite.name == "postcard")
				_focusedPostcard = sprite;
			else if (sprite.name == "locked_overlay")
				_focusedLockOverlay = sprite;
			else if (sprite.name == "postcard_bg")
				_focusedFrame = sprite;
		}
	}

	public void LoadFocusedTexts()
	{
		GMText[] texts = _postcardsFocused.GetComponentsInChildren<GMText>(true);
		foreach(GMText text in texts)
		{
			if (text.name == "Title")
				_focusedTitle = text;
			else if (text.name == "Description")
				_focusedDescription = text;
		}
	}

	public void InitializeLibraries()
	{
		_bgSprites = new Dictionary<string, GMSprite>();
		GMSprite[] sprites = _bg.GetComponentsInChildren<GMSprite>(true);
		foreach(GMSprite sprite in sprites)
		{
			// Background sprites are keyed by name, and the first one found wins; SetPage expects
			// toggle_1 to toggle_5 to be among them.
			if (!_bgSprites.ContainsKey(sprite.name))
				_bgSprites.Add(sprite.name, sprite);
		}

		_postcards = new Dictionary<string, Postcard>();
		Postcard[] postcards = _postcardsSmall.GetComponentsInChildren<Postcard>(true);
		foreach(Postcard postcard in postcards)
		{
			// Dictionary.Add throws on a repeated key, so board postcards need unique names, and
			// LoadPagePostcards looks them up as postcard_1 to postcard_6. Each card reports its
			// finished page change and its finished zoom-in back here.
			_postcards.Add(postcard.name, postcard);
			postcard.Initialize();
			postcard._OnAnimationEnded = CheckPostcardTransitions;
			postcard._OnZoomInEnd = ShowFocusedPostcard;
		}

		GMSprite[] spritesSmall = _postcardsSmall.GetComponentsInChildren<GMSprite>(true);
		foreach(GMSprite sprite in spritesSmall)
		{
			if (sprite.name == "rope_top")
				_ropeTop = sprite;
			else if (sprite.name == "rope_bot")
				_ropeBot = sprite;
		}
	}

	public void InitializeButtons()
	{
		// Page buttons get a larger hit increase on phones (1.2 instead of 0.5); the focused back
		// button keeps its default.
		float hitIncrease = 0.5f;
		if (AppManager.GetInstance().IsPhone()) { hitIncrease = 1.2f; }

		Button[] btnList = _postcardsSmall.GetComponentsInChildren<Button>(true);
		foreach(Button btn in btnList)
		{
			btn.InitializeFromPrefab();
			if (btn.name == "back_button")
			{
				Debug.Log("Setting hit increase : " + GlobalVariables.HITTEST_INCREASE);
				_backButton = btn;
				_backButton._buttonPressedEvent = OnBackButton;
				_backButton.SetHitIncrease(hitIncrease);
				if (AppManager.GetInstance().IsPhone()) {
					Vector3 pos = _backButton.GetGameObject().transform.position;
					pos.y += ADJUST_Y;
					_backButton.GetGameObject().transform.position = pos;
				}
			}
			else if (btn.name == "next_button")
			{
				_nextButton = btn;
				_nextButton._buttonPressedEvent = OnNextButton;
				_nextButton.SetHitIncrease(hitIncrease);
				if (AppManager.GetInstance().IsPhone()) {
					Vector3 pos = _nextButton.GetGameObject().transform.position;
					pos.y += ADJUST_Y;
					_nextButton.GetGameObject().transform.position = pos;
				}
			}
			else if (btn.name == "main_back_button")
			{
				_focusedBackButton = btn;
				_focusedBackButton._buttonPressedEvent = OnReturnToNormal;
			}
		}		
	}

	public void LoadAchievementData() {
		_achievementProgressData = AchievementManager.GetInstance().GetProgressList();
	}

	/// <summary>
	/// Maps slot i of a page to one progress entry: page 2, slot 3 reads index (2 - 1) * 6 + 2 = 8.
	/// The initial load sets data directly without animation, so only a later load marks the board
	/// as transitioning.
	/// </summary>
	private void LoadPagePostcards(int page, bool isNext, bool initial) {
		for(int i = 1; i <= POSTCARD_PER_PAGE; ++i)
		{
			int index = (page - 1) * POSTCARD_PER_PAGE + (i - 1);
			if (initial) {
				_postcards["postcard_" + i].SetData(_achievementProgressData[index]);
			} else {
				_postcards["postcard_" + i].Load(_achievementProgressData[index], isNext);
			}
		}

		_transitioning = !initial;
	}

	private SpriterAnimatedSprite LoadAnimation(Transform source)
	{
		SpriterAnimatedSprite anim = new SpriterAnimatedSprite("achieve_drip");
		anim.PlayRandomFrame("drip", true);
		// Zero local offset and unit scale place the drip exactly on its marker.
		anim._gameObject.transform.parent = source;
		anim._gameObject.transform.localPosition = Vector3.zero;
		anim._gameObject.transform.localScale = Vector3.one;
		return anim;
	}

	/// <summary>
	/// Each postcard calls this when its own queue empties; earlier finishers return while others
	/// still play, so only the last one clears _transitioning.
	/// </summary>
	public void CheckPostcardTransitions()
	{
		foreach(Postcard postcard in _postcards.Values)
		{
			if (postcard.IsPlaying)
				return;
		}

		_transitioning = false;
	}

	public void SetPage( int page, bool isNext, bool initial = false)
	{
		// Only the upper bound is clamped; the button handlers keep the page at 1 or more.
		if (page > PAGE_COUNT)
			page = PAGE_COUNT;

		// All five page markers are hidden before the current one is shown, so exactly one stays
		// visible.
		_bgSprites["toggle_1"].SetVisible(false);
		_bgSprites["toggle_2"].SetVisible(false);
		_bgSprites["toggle_3"].SetVisible(false);
		_bgSprites["toggle_4"].SetVisible(false);
		_bgSprites["toggle_5"].SetVisible(false);
		_bgSprites["toggle_" + page].SetVisible(true);

		LoadPagePostcards(page, isNext, initial);
		_currentPage = page;


		CheckPageSettings();
	}

	/// <summary>
	/// Both buttons are shown first, then back is hidden on page 1 and next on page 5; the early
	/// returns hide at most one of them.
	/// </summary>
	private void CheckPageSettings()
	{
		_backButton.SetVisible(true);
		_nextButton.SetVisible(true);

		if (_currentPage <= 1)
		{
			_backButton.SetVisible(false);
			return;
		}

		if (_currentPage >= PAGE_COUNT)
		{
			_nextButton.SetVisible(false);
			return;
		}
	}

	public void OnBackButton()
	{
		if (_currentPage <= 1)
			return;

		// Going back passes isNext false, so each card plays its _back clips while the rope clips
		// start alongside.
		SetPage(_currentPage - 1, false, false);
		_ropeTop.gameObject.animation.Play("rope_bounce_top");
		_ropeBot.gameObject.animation.Play("rope_bounce_bot");
	}

	public void OnNextButton()
	{
		if (_currentPage >= PAGE_COUNT)
			return;

		SetPage(_currentPage + 1, true, false);
		_ropeTop.gameObject.animation.Play("rope_bounce_top");
		_ropeBot.gameObject.animation.Play("rope_bounce_bot");
	}

	public void SetFocusedPostcard(AchievementData data) {
		_focusedPostcard.SetSpriteDetails("SpriteCollections/Achievements/Postcards/" + data.Collection, data.Filename);
		_focusedLockOverlay.SetVisible(!data.Unlocked);
		_focusedTitle.SetText(Language.Get(data.Name + "_T"));
		string desc = Language.Get(data.Name + "_D");

		// Multi-step achievements get their progress appended: target 10 with 3 done gives "
		// (3/10)" while locked and " (10/10)" once unlocked. A missing text becomes the progress
		// alone.
		if (data.TargetAmount > 1) {
			if (data.Unlocked) {
				if (desc == null) desc = "";
				desc += " (" + data.TargetAmount + "/" + data.TargetAmount + ")";
			} else {
				if (desc == null) desc = "";
				desc += " (" + data.CurrentAmount + "/" + data.TargetAmount + ")";
			}
		}

		_focusedDescription.SetText(desc);
	}

	public void SetFocusedSpritesVisible(bool show)
	{
		_postcardsFocused.SetActive(show);
		_focusedFrame.UpdateHitBox();
	}

	public void OnReturnToNormal()
	{
		// Clearing the selection lets MouseUp pick a new card once the zoom-out has begun.
		if (_selectedPostcard != null) {
			_selectedPostcard.PlayZoom(false);
			_selectedPostcard = null;
		}
		SetFocusedSpritesVisible(false);
		if (_OnRemoveFocus != null)
			_OnRemoveFocus.Invoke();
	}

	public void ShowFocusedPostcard()
	{
		if (_OnPostcardFocused != null) 
			_OnPostcardFocused.Invoke(_selectedPostcard);
	}

	public void Update() {
		foreach (SpriterAnimatedSprite drip in _drips)
		{
			drip.Update();
		}
	}

	public void FocusedMouseDown(float x, float y) {
		_focusedBackButton.MouseDown(x, y);
	}

	public void FocusedMouseUp(float x, float y) {
		// A release on the back button or on the focused card keeps the focused view open; a
		// release anywhere else closes it.
		if (_focusedBackButton.MouseUp(x, y) || _focusedPostcard.HitTest(x, y))
			return;

		OnReturnToNormal();
	}

	public void FocusedMouseMove(float x, float y) {
		_focusedBackButton.MouseMove(x, y);
	}

	public void MouseDown(float x, float y)
	{
		if (_transitioning)
			return;

		_backButton.MouseDown(x, y);
		_nextButton.MouseDown(x, y);
		_focusedBackButton.MouseDown(x, y);
	}

	public void MouseUp(float x, float y)
	{
		if (_transitioning)
			return;

		_backButton.MouseUp(x, y);
		_nextButton.MouseUp(x, y);
		_focusedBackButton.MouseUp(x, y);

		// A card is picked only when none is selected and the release lands on the card being
		// hovered; the press position is not checked.
		if (_selectedPostcard == null && _hoveredPostcard != null && _hoveredPostcard.HitTest(x, y)) {
			_selectedPostcard = _hoveredPostcard;
			_selectedPostcard.PlayZoom(true);
		}
	}

	public void MouseMove(float x, float y)
	{
		if (_transitioning)
			return;

		_backButton.MouseMove(x, y);
		_nextButton.MouseMove(x, y);
		_focusedBackButton.MouseMove(x, y);

		// The first card under the pointer wins and the method returns there, so hover holds while
		// the pointer is over any card; only leaving all cards clears it and hides the tooltip.
		foreach (Postcard postcard in _postcards.Values) {
			if (postcard.HitTest(x, y)) {
				if (postcard != _hoveredPostcard) {
					if (_hoveredPostcard != null)
						_hoveredPostcard.SetHover(false);
					_hoveredPostcard = postcard;
					postcard.SetHover(true);
					SetToolTip(postcard);
				}
				return;
			}
		}
		if (_hoveredPostcard != null) {
			_hoveredPostcard.SetHover(false);
			_hoveredPostcard = null;
			_tooltip.SetVisible(false);
		}
	}

	private void SetToolTip(Postcard postcard) {
	}

	public void Destroy()
	{
		// The singleton itself lives on, so using the board again needs the full setup sequence
		// from LoadPrefabs on.
		_bgSprites.Clear();
		_postcards.Clear();
		GameObject.Destroy(_bg);
		GameObject.Destroy(_postcardsSmall);
		GameObject.Destroy(_postcardsFocused);
	}
}
