/*
 * Drives the end-of-level result window. It adds a consolation bonus to the run's score and
 * compares the result with the profile's stored score for the town and level. When there is no
 * improvement it switches to a fail stamp. The same window also opens from the map with a past
 * score, and there its buttons are relabelled to play and back. Button presses and the Escape key
 * only record a choice in _retryTriggered or _clickedContinue, pop the SUMMARY input layer and
 * start hiding; the tween's hide callback Hidden then acts on that choice, so the flags must be
 * set before Hide is called.
 */
using UnityEngine;

/// <summary>
/// xml summary when a level ends.
/// </summary>
public class GraveSummary : Window {

	/// <summary>
	/// The click handlers set these two flags as an exclusive pair, and Hidden reads them once the
	/// hide tween finishes.
	/// </summary>
	bool _retryTriggered;
	bool _clickedContinue;


	/// <summary>
	/// Set by ShowInMap, which switches the buttons, the Escape key and Hidden to map behaviour;
	/// the data_ fields keep the score, level and town passed in so the Facebook button can post
	/// that past result.
	/// </summary>
	bool _inMap = false ;
	int data_score = 0;
	int data_level = 0;
	int data_townid = 0;

	bool _success = true;
	public GraveSummary()
	{
		/* open current xml file and get contents */
		SetupWindow("GraveSummary");
		_state = WindowState.HIDDEN;
		_uiType = UI_Type.GRAVE_SUMMARY;

		// The tween slides the window in from above and calls Shown and Hidden when its show and
		// hide finish; those callbacks carry the input-layer and level-flow logic.
		GMTween tween = this._gameObject.GetComponent<GMTween>();
		tween.SetupFromAbove(1.76f);
		tween._windowShowEvent = Shown;
		tween._windowHideEvent = Hidden;
		
		AssignButtonFunctions();

		_gameObject.SetActive(false);

		_retryTriggered = false;
		_clickedContinue = false;
	}


	public void InitializeSummary()
	{
	
		int town = LevelManager.GetInstance()._townID;
		int level = LevelManager.GetInstance()._levelIndex;

		// The consolation constant is added to every run's score. Example: consolation 500, run
		// score 1200 and stored score 1500 give 1700, which beats both and counts as success; a
		// run score of 0 gives exactly 500, which is not above the consolation value, so it fails.
		int score = LevelManager.GetInstance()._totalScore + GMDataManager.GetInstance().GetGraveyardConstant("consolation_score");
		int oldscore = PlayerDataManager.GetInstance().GetActiveProfile ().GetScore (town, level);

		_success = ((score > oldscore) && (score > GMDataManager.GetInstance().GetGraveyardConstant("consolation_score")));
		_texts["text_totalvalue"].SetText(score.ToString("$#,0"));   
		if (_success == false) {
			SetFailTextures(); 
		}
		// The title shows the old record when a stored score of at least the consolation value
		// exists; otherwise, when the run added nothing beyond the bonus, it names the consolation
		// cash, and in any other case it is left unchanged.
		if (oldscore >= GMDataManager.GetInstance().GetGraveyardConstant("consolation_score")) {
			_texts["text_totaltitle"].SetTextScaled(Language.Get("OLD_RECORD") + " " + oldscore.ToString("$#,0"));
		}
		else if (score == GMDataManager.GetInstance().GetGraveyardConstant("consolation_score")) {
			_texts["text_totaltitle"].SetTextScaled(Language.Get("CONSOLATION_CASH"));
		}

		// Writes the bonus-inclusive score back, so later readers of _totalScore, including
		// ClickedFacebook, see the figure shown here.
		LevelManager.GetInstance()._totalScore = score;

	
		AssignButtonFunctions();
	}

	public void InitializeForDebug(int levelId)
	{
		int score = 1000; 
		_texts["text_totalvalue"].SetText(score.ToString("$#,0"));   
		AssignButtonFunctionsDebug();
	}


	void SetFailTextures()
	{

		// Swaps the result stamp to the no-bonus sprite within the stamp's current collection.
		int sprite = _sprites["result"].GetSpriteIdByName ("stamp_no_bonus");


		_sprites["result"].SwitchCollectionAndSprite(_sprites["result"].Collection, sprite);
	} 


	public void ShowInMap(int score, int level, int townid){

		_inMap = true;

		_texts["text_totalvalue"].SetText(score.ToString("$#,0"));  

		// The window is shown first, then its buttons are relabelled, the past result is stored
		// and the black fade is raised behind it.
		this.Show ();
		_buttons["button_continue"].SetTextWithId("PLAY_BUTTON");
		_buttons["button_retry"].SetTextWithId ("BACK_BUTTON");

		data_score = score;
		data_level = level;
		data_townid = townid;
		AssignButtonFunctions();
		
		UIManager.GetInstance().ShowBlackFade ();

	}

	public override void AssignButtonFunctions()
	{

		_buttons["button_continue"]._buttonPressedEvent = ClickedContinue;
		_buttons["button_retry"]._buttonPressedEvent = ClickedRetry;
		_buttons["button_fb"]._buttonPressedEvent = ClickedFacebook; 
	}
	
	public void AssignButtonFunctionsDebug()
	{
		_buttons["button_continue"]._buttonPressedEvent = ClickedDebug;
		_buttons["button_retry"]._buttonPressedEvent = ClickedDebug;
		
	}
	public void ClickedContinue()
	{    		 

		_clickedContinue = true;
		_retryTriggered = false;

		InputManager.GetInstance().PopLayer(eInputLayers.SUMMARY);
		Hide ();


	}
	public void ClickedRetry()
	{  
		_retryTriggered = true;
		_clickedContinue = false;
		InputManager.GetInstance().PopLayer(eInputLayers.SUMMARY);
		Hide ();


	}

	public void ClickedDebug()
	{  
		InputManager.GetInstance().PopLayer(eInputLayers.SUMMARY);
		Hide ();
		UIManager.GetInstance().HideBlackFade ();
	}

	public void ClickedFacebook()
	{
		if (_inMap) {
			// From the map the stored past result is posted; after a level the values are read
			// fresh from LevelManager instead.
			FacebookObjectAdapter.Instance.PostOldScoreToWall (data_score, data_level, data_townid);
		} else {
			int data_score = LevelManager.GetInstance ()._totalScore;
			int data_index = LevelManager.GetInstance ()._levelIndex + 1; // it takes the deafult value so add 1
			int data_town = LevelManager.GetInstance ()._townID;

			FacebookObjectAdapter.Instance.PostScoreToWall (data_score, data_index, data_town);
		}
		// Hiding the button prevents a second post from it.
		_buttons ["button_fb"].SetVisible (false);
	}

	/// <summary>
	/// Escape triggers the retry handler in the map, where that button is labelled back, and
	/// continue after a level; only Escape returns true, marking the key as handled.
	/// </summary>
	public override bool ClickedButton (KeyCode keycode) {
		if (keycode == KeyCode.Escape) { // android key 
			if (_inMap) { // the back button
				ClickedRetry ();
			} else { // continue
				ClickedContinue ();
			}
			return true;
		}
		return false;
	}

	public void Hidden()
	{  
		// In debug mode no level flow runs and only the state is reset. After a level, retry calls
		// PlayLevel(false) and continue calls LevelEnded(true); from the map, continue calls
		// PlayLevel(true) and either choice restores the normal black layer.
		if (!UIManager.GetInstance().DebugMode)
		{
			if (!_inMap)
			{
				if(_retryTriggered)
				{
					LevelManager.GetInstance().PlayLevel(false);

				}
				if(_clickedContinue)
				{
					LevelManager.GetInstance().LevelEnded(true);

				}
			}
			else
			{
				if(_clickedContinue)
				{
					LevelManager.GetInstance().PlayLevel(true);
				}
				UIManager.GetInstance().SetBlackLayer(GlobalVariables.BLACK_LAYER);
			}
		}
		_state = WindowState.HIDDEN;
	}

    public void Shown()
    {
        RefreshButtonHitboxes();
		if (UIManager.GetInstance().DebugMode)
		{
			// Debug mode uses PROCESS_THIS_LAYER_IF_HIT; otherwise PROCESS_THIS_LAYER_ONLY is used
			// until a click handler pops the layer.
			InputManager.GetInstance().PushLayer(eInputLayers.SUMMARY, this, LayerControl.PROCESS_THIS_LAYER_IF_HIT);
		}
		else{
			InputManager.GetInstance().PushLayer(eInputLayers.SUMMARY, this, LayerControl.PROCESS_THIS_LAYER_ONLY);
			if (_inMap)
			{
				UIManager.GetInstance().SetBlackLayer(GlobalVariables.BLACK_LAYER2);
			}
		}
    }

    public override void Destroy()
	{
		GameObject.Destroy(_gameObject);
	}

    
}
