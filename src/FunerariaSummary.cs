/*
 * Builds an end-of-level summary window from a prefab and fills it with score text, a result icon,
 * up to twenty zombie icons and an optional assistant-part panel. There are four ways to fill it:
 * InitializeSummary for a level just played, InitializeForFailedSideQuest, InitializeForDebug, and
 * ShowInMap, which replays a stored result from the active profile. Show picks which buttons are
 * visible. Shown, the tween's show callback, pushes the SUMMARY input layer and, outside the map,
 * plays the stamp animation before ShowResult reveals the result icon. Button handlers set flags
 * and call Hide, and Hidden reads those flags together with _inMap to choose between replaying the
 * level and ending it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FunerariaSummary : Window
{
	/// <summary>
	/// Set by the retry and map handlers just before Hide, and read later in Hidden once the hide
	/// tween reports completion; HideDebugMode resets both.
	/// </summary>
	private bool			_retryTriggered;
	private bool			_clickedMap;

	/// <summary>
	/// Set by InitializeSummary and InitializeForFailedSideQuest. Show only lets zombie icons
	/// appear when it is true, and SetForSuccesfulSummary hides the prepared-count texts when it is
	/// false.
	/// </summary>
	private bool			_isFuneraria;
	/// <summary>
	/// True after ShowInMap. It changes what Show, Hidden, the Escape key and the Facebook button
	/// do.
	/// </summary>
	private bool			_inMap;

	/// <summary>
	/// Scratch value that each zombie loop overwrites for every slot.
	/// </summary>
	private int				_zombieSpriteID;

	/// <summary>
	/// Gates the stamp animation in Update and in Shown; only InitializeSummary sets it. The butler
	/// flag is set only when the profile reports a new assistant part.
	/// </summary>
	private bool			_showSpriter;
	private bool			_showButlerSpriter;
	/// <summary>
	/// Only created on devices that are not weak, like the two animations below.
	/// </summary>
	private ScheduledEvent	_showResultEvent;
	private SpriterAnimatedSprite	_butlerAnim;
	private SpriterAnimatedSprite	_stampAnim;

	private GMParticles  	_particles;
	
	/// <summary>
	/// Copies of the ShowInMap arguments, used for the Facebook post; data_level holds the 1-based
	/// level number.
	/// </summary>
	private int				data_score;
	private int				data_level;
	private int				data_townid;

	/// <summary>
	/// Defaults to true. Show uses it to choose the button layout, and Escape uses it to choose
	/// between continue and map.
	/// </summary>
	public bool				_success = true;

	public FunerariaSummary()
	{
		_gameObject	= (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/UI/FunerariaSummary"));
		_gameObject.name = "FunerariaSummary";

		// The string-keyed lookups used later (_buttons, _sprites, _texts) rely on these three
		// setup calls running first.
		Button[] resultButtons	= _gameObject.GetComponentsInChildren<Button>();
		GMSprite[] resultSprites = _gameObject.GetComponentsInChildren<GMSprite>();
		GMText[] resultText = _gameObject.GetComponentsInChildren<GMText>();

		SetupButtons(resultButtons);
		SetupSprites(resultSprites);
		SetupText(resultText);

		GMTween resultTween	= _gameObject.GetComponent<GMTween>();
		resultTween.SetupFromAbove(1.76f);
		// These callbacks run when the tween finishes showing or hiding the window.
		resultTween._windowShowEvent	= Shown;
		resultTween._windowHideEvent	= Hidden;

		_state					= WindowState.HIDDEN;
		_uiType					= UI_Type.FUNERARIA_SUMMARY;

		AssignButtonFunctions();
		_gameObject.SetActive(false);

		_retryTriggered			= false;
		_clickedMap				= false;
		_inMap					= false;

		_zombieSpriteID	= _sprites["zombie1"].GetSpriteIdByName("icon_zombie");
		_showSpriter = false;
		_showButlerSpriter = false;

		Transform parent = _gameObject.transform.FindChild("positioning");
		// Weak devices never create the animations or the scheduled event. Every later use in this
		// file checks the same flag: Update returns early, Shown calls ShowResult directly, and
		// ShowResult skips the butler animation.
		if (!GlobalVariables.IS_WEAK_DEVICE)
		{
			_butlerAnim = new SpriterAnimatedSprite("circle", "levelrecap");
			_butlerAnim._gameObject.transform.parent = parent;
			_butlerAnim.SetVisible(false);
			_butlerAnim._gameObject.transform.localPosition = new Vector3(2, 2, 2);

			_stampAnim = new SpriterAnimatedSprite("levelrecap_stamp", "levelrecap");
			_stampAnim._gameObject.transform.parent = parent;
			_stampAnim.SetVisible(false);
			_stampAnim._gameObject.transform.localPosition = new Vector3(2, 2, 2);

			// Once Shown starts the timer, ShowResult runs after 0.5 seconds, giving the stamp
			// animation time to play before the icon appears.
			_showResultEvent = _gameObject.AddComponent<ScheduledEvent>();
			_showResultEvent._time = 0.5f;
			_showResultEvent._event = ShowResult;
		}
	}
	
	/// <summary>
	/// Must run after a level ends and before Show. For example, a total of 900 against a goal of
	/// 1000 sets _success to false, picks the failed icon, and makes Show use the retry/map layout.
	/// </summary>
	public void InitializeSummary()
	{
		Debug.Log ("InitializeSummary");

		int processedZombies		= ZombieManager.GetInstance().CountProcessedZombies();
		int totalZombies			= ZombieManager.GetInstance().CountZombies();
		int totalScore				= LevelManager.GetInstance()._totalScore;

		int perfectScore			= LevelManager.GetInstance()._selectedQueueData._perfectScore;
		int expertScore				= LevelManager.GetInstance()._selectedQueueData._expertScore;
		int goalScore				= LevelManager.GetInstance()._selectedQueueData._goalScore;

		_isFuneraria				= true;

		// Text modification
		string processedZombieText	= Language.Get("SUMMARY_PREPAREDCOUNT");
		processedZombieText			= processedZombieText.Replace("{x}", processedZombies.ToString());
		processedZombieText			= processedZombieText.Replace("{y}", totalZombies.ToString());

		_texts["text_prepared"].SetText(processedZombieText);
		_texts["text_totalvalue"].SetText(totalScore.ToString());

		// icon change depending on result
		_success = totalScore >= goalScore;
		SetResultIcon(totalScore, perfectScore, expertScore, goalScore);
		_showSpriter = true;
		// The icon stays transparent until ShowResult sets its alpha to 1.
		_sprites["result"].SetAlpha(0.0f);

		int zombieCount				= ZombieManager.GetInstance()._zombieList.Count;
		
		// There are twenty fixed slots, named zombie1 to zombie20. Slots past the zombie count are
		// hidden, and zombies past the twentieth get no slot. A FINISHED zombie shows "z" plus its
		// _spriter; any other zombie shows icon_empty.
		for(int i=0; i<20; ++i)
		{
			string objectName		= "zombie" + (i+1);
			GMSprite zombieSprite	= _sprites[objectName];

			if ( i >= zombieCount )
			{
				zombieSprite.SetVisible(false);
			}
			else	
			{
				Zombie zombieData		= ZombieManager.GetInstance()._zombieList[i];
				if ( zombieData._state == ZombieStateType.FINISHED ) {
					_zombieSpriteID		= zombieSprite.GetSpriteIdByName("z" + zombieData._spriter);
				} else {
					_zombieSpriteID		= zombieSprite.GetSpriteIdByName("icon_empty");
				}
				zombieSprite.SwitchCollectionAndSprite(zombieSprite.Collection, _zombieSpriteID);
			}
		}

		// Shows the newly found assistant part's in-game image. That image comes from the
		// assistant database entry for the profile's last assistant ID and part.
		if(PlayerDataManager.GetInstance().GetActiveProfile().HasNewAssistantPart())
		{
			int butlerPart = PlayerDataManager.GetInstance().GetActiveProfile()._lastAssistantPart;
			int butlerID = PlayerDataManager.GetInstance().GetActiveProfile()._lastAssistantID;
			AssistantData data = GMDataManager.GetInstance()._assistantDatabase[butlerID];
			string spriteName = data.GetIngameImageName((AssistantPart)butlerPart);

			int partSpriteID = _sprites["butler"].GetSpriteIdByName(spriteName);
			_sprites["butler"].SwitchCollectionAndSprite(_sprites["butler"].Collection, partSpriteID);
			_texts["text_partfound"].SetText(Language.Get("ASSISTANT_PART_FOUND"));
			_showButlerSpriter = true;
		}
		else
		{
			// With no new part, the butler panel is hidden, and it is also passed to the tween's
			// KeepHidden.
			GMTween tween = _gameObject.GetComponent<GMTween>();

			_sprites["butler"].SetVisible(false);
			_sprites["butler_bg"].SetVisible(false);
			_texts["text_partfound"].SetVisible(false);
			tween.KeepHidden(_sprites["butler"]);
			tween.KeepHidden(_sprites["butler_bg"]);
			tween.KeepHidden(_texts["text_partfound"]);
		}

		ShowParticles();
		// Reassigns the normal handlers, because a previous debug preview may have routed every
		// button to HideDebugMode.
		AssignButtonFunctions();
	}
	
	/// <summary>
	/// Fades all twenty zombie slots to alpha 0 and replaces the title. The total title is wrapped
	/// at 400 and moved to x 0, y -0.12. SetResultIcon(0,100,100,100) always gives icon_failed,
	/// since 0 is below 100. With _success false, Show picks the failed layout and Escape takes the
	/// map path.
	/// </summary>
	public void InitializeForFailedSideQuest()
	{
		_isFuneraria				= true;

		for(int i=0; i<20; ++i)
		{
			string objectName		= "zombie" + (i+1);
			GMSprite zombieSprite	= _sprites[objectName];

			zombieSprite.SetAlpha(0);
		}

		_texts["text_title"].SetText(Language.Get("SQ_FAIL_VIP_TITLE"));
		_texts["text_totaltitle"].WrapText(Language.Get("SQ_FAIL_VIP"), 400.0f);

		Vector3 itemPosition = _texts["text_totaltitle"].gameObject.transform.localPosition; 
		itemPosition.x = 0.0f;
		itemPosition.y = -0.12f;
		_texts["text_totaltitle"].gameObject.transform.localPosition = itemPosition;

		_texts["text_prepared"].SetVisible(false);
		_texts["text_preparedtitle"].SetVisible(false);
		_texts["text_totalvalue"].SetVisible(false);

		_sprites["butler"].SetVisible(false);
		_sprites["butler_bg"].SetVisible(false);
		_texts["text_partfound"].SetVisible(false);
		GMTween tween = _gameObject.GetComponent<GMTween>();
		tween.KeepHidden(_sprites["butler"]);
		tween.KeepHidden(_sprites["butler_bg"]);
		tween.KeepHidden(_texts["text_prepared"]);
		tween.KeepHidden(_texts["text_preparedtitle"]);
		tween.KeepHidden(_texts["text_totalvalue"]);
		tween.KeepHidden(_texts["text_partfound"]);

		// icon change depending on result
		SetResultIcon(0, 100, 100, 100);
		_success = false;
	}
	
	/// <summary>
	/// Returns false if no level queue exists for the ID. Otherwise it previews the level as if
	/// every queued zombie were prepared. It passes the expert score as the player's score, so the
	/// icon is icon_expert, or icon_perfect when the expert score is at least the perfect score.
	/// </summary>
	public bool InitializeForDebug(int levelID)
	{
		LevelQueueData data			= LevelQueueManager.GetInstance().GetLevelQueue(levelID);
		if ( data == null )
		{
			return false;
		}

		// Text modification
		string processedZombieText	= Language.Get("SUMMARY_PREPAREDCOUNT");
		processedZombieText			= processedZombieText.Replace("{x}", data._zombieQueue.Count.ToString());
		processedZombieText			= processedZombieText.Replace("{y}", data._zombieQueue.Count.ToString());

		_texts["text_prepared"].SetText(processedZombieText);
		_texts["text_totalvalue"].SetText(data._goalScore.ToString());
		_texts["text_prepared"].SetVisible(true);
		_texts["text_preparedtitle"].SetVisible(true);

		// icon change depending on result
		SetResultIcon(data._expertScore, data._perfectScore, data._expertScore, data._goalScore);

		for(int i=0; i<20; ++i)
		{
			string objectName		= "zombie" + (i+1);
			GMSprite zombieSprite	= _sprites[objectName];

			if ( i < data._zombieQueue.Count )
			{
				string zombieID = "z" + data._zombieQueue[i]._zombieID;
				// Zombie ID 1 maps to sprite "z1a"; any other ID maps to "z" plus the ID, e.g. 3
				// gives "z3".
				if(data._zombieQueue[i]._zombieID == 1){
					zombieID += "a";
				}
				_zombieSpriteID		= zombieSprite.GetSpriteIdByName(zombieID);
				zombieSprite.SwitchCollectionAndSprite(zombieSprite.Collection, _zombieSpriteID);
				zombieSprite.SetVisible(true);
			}
			else
			{
				zombieSprite.SetVisible(false);
			}
		}

		_sprites["butler"].SetVisible(false);
		_sprites["butler_bg"].SetVisible(false);
		_texts["text_partfound"].SetVisible(false);
		GMTween tween = _gameObject.GetComponent<GMTween>();
		tween.KeepHidden(_sprites["butler"]);
		tween.KeepHidden(_sprites["butler_bg"]);
		tween.KeepHidden(_texts["text_partfound"]);

		// Every button closes the preview. Shown also pushes the input layer with
		// PROCESS_THIS_LAYER_IF_HIT when UIManager is in debug mode.
		AssignButtonDebugFunctions();	
		UIManager.GetInstance().ShowBlackFade();
		return true;
	}

	/// <summary>
	/// levelIndex is 0-based. Show runs before the content is filled, but because _inMap is already
	/// true, Show skips its button and zombie logic. The retry and map buttons are relabelled with
	/// OK/cancel icons, so OK replays the level through Hidden and PlayLevel(true).
	/// </summary>
	public void ShowInMap(int score, int townID, int levelIndex)
	{
		_inMap = true;
		data_score = score;
		data_townid = townID;
		data_level = levelIndex + 1;

		// The format adds a dollar sign and group separators, e.g. 12345 becomes "$12,345".
		_texts["text_totalvalue"].SetText( score.ToString("$#,0") );
		_texts["text_title"].SetText(Language.Get("REPLAY_SUMMARY"));
		_texts["text_totaltitle"].SetText(Language.Get("PREV_SUMMARY_TOTAL"));

		List<string> result			= PlayerDataManager.GetInstance().GetActiveProfile().GetSpritersAt(townID, levelIndex);
		int zombieCount				= result.Count;	
		Show();

		TownData townData			= LevelDataManager.GetInstance().GetTownData(townID);
		LevelData levelData			= LevelDataManager.GetInstance().GetLevelData(townData._levelList[levelIndex]);
		LevelQueueData data			= LevelQueueManager.GetInstance().GetLevelQueue(levelData._queueDataID);
		int perfectScore			= data._perfectScore;
		int expertScore				= data._expertScore;
		int goalScore				= data._goalScore;

		// icon change depending on result
		SetResultIcon(score, perfectScore, expertScore, goalScore);
		
		for(int i=0; i<20; ++i)
		{
			string objectName		= "zombie" + (i+1);
			GMSprite zombieSprite	= _sprites[objectName];
			
			if ( i >= zombieCount )
			{
				zombieSprite.SetVisible(false);
			}
			else	
			{
				string spriter			= result[i];
				// A stored spriter of "0", or one longer than two characters, shows icon_empty;
				// e.g. "7" gives "z7", while "123" gives icon_empty.
				if (spriter == "0" || spriter.Length > 2) {
					_zombieSpriteID		= zombieSprite.GetSpriteIdByName("icon_empty");
				} else {
					_zombieSpriteID		= zombieSprite.GetSpriteIdByName("z" + spriter);
				}
				zombieSprite.SwitchCollectionAndSprite(zombieSprite.Collection, _zombieSpriteID);
			}
		}

		_sprites["butler"].SetVisible(false);
		_sprites["butler_bg"].SetVisible(false);
		_texts["text_partfound"].SetVisible(false);
		_texts["text_preparedtitle"].SetVisible(false);
		_texts["text_prepared"].SetVisible(false);
		GMTween tween = _gameObject.GetComponent<GMTween>();
		tween.KeepHidden(_sprites["butler"]);
		tween.KeepHidden(_sprites["butler_bg"]);
		tween.KeepHidden(_texts["text_partfound"]);
		tween.KeepHidden(_texts["text_preparedtitle"]);
		tween.KeepHidden(_texts["text_prepared"]);
		
		_sprites["button_retry_icon"].SwitchSprite("icon_ok_large");
		_sprites["button_map_icon"].SwitchSprite("icon_cancel_large");

		SetForFailedSummary();
		AssignButtonFunctions();
	}
	
	/// <summary>
	/// Checks thresholds from highest to lowest, and reaching a threshold exactly counts. For
	/// example, with a score of 750, perfect 1000, expert 800 and goal 500, the result is
	/// icon_goal.
	/// </summary>
	public void SetResultIcon(int score, int perfect, int expert, int goal)
	{
		int resultSpriteID			= 0;
		if ( score >= perfect )
		{
			resultSpriteID			= _sprites["result"].GetSpriteIdByName("icon_perfect");
		}
		else if ( score >= expert )
		{
			resultSpriteID			= _sprites["result"].GetSpriteIdByName("icon_expert");
		}
		else if ( score >= goal )
		{
			resultSpriteID			= _sprites["result"].GetSpriteIdByName("icon_goal");
		}
		else
		{
			resultSpriteID			= _sprites["result"].GetSpriteIdByName("icon_failed");
		}
		
		_sprites["result"].SwitchCollectionAndSprite(_sprites["result"].Collection, resultSpriteID);
	}

	/// <summary>
	/// The particle object is created on the first call and reused afterwards. Each call moves it
	/// back to its spot under the window and plays it again.
	/// </summary>
	private void ShowParticles()
	{
		if (GlobalVariables.IS_WEAK_DEVICE)
		{
			return;
		}

		if (_particles == null)
		{	
			_particles				= new GMParticles("levelrecap_fallingparts1");
			_particles._gameObject.transform.parent = _gameObject.transform;
		}

		_particles._gameObject.transform.localPosition		= new Vector3(0.0f,1.0f,1.0f);

		_particles.Play();
	}

	public override void AssignButtonFunctions()
	{
		_buttons["button_continue"]._buttonPressedEvent	= ClickedContinue;
		_buttons["button_retry"]._buttonPressedEvent	= ClickedRetry;
		_buttons["button_map"]._buttonPressedEvent		= ClickedMap;
		_buttons["button_fb"]._buttonPressedEvent		= ClickedFacebook;
	}

	public void AssignButtonDebugFunctions()
	{
		_buttons["button_continue"]._buttonPressedEvent	= HideDebugMode;
		_buttons["button_retry"]._buttonPressedEvent	= HideDebugMode;
		_buttons["button_map"]._buttonPressedEvent		= HideDebugMode;
	}

	/// <summary>
	/// Shows only the continue button. Outside funeraria mode it also hides the prepared-count
	/// texts.
	/// </summary>
	public void SetForSuccesfulSummary()
	{
		_buttons["button_continue"].SetVisible(true);
		_buttons["button_retry"].SetVisible(false);
		_buttons["button_map"].SetVisible(false);

		if (!_isFuneraria)
		{
			_texts["text_prepared"].SetVisible(false);
			_texts["text_preparedtitle"].SetVisible(false);
		}
	}

	public void SetForFailedSummary()
	{
		_buttons["button_continue"].SetVisible(false);
		_buttons["button_retry"].SetVisible(true);
		_buttons["button_map"].SetVisible(true);
	}

	/// <summary>
	/// Ends the level as a success right away, without Hide, so Hidden's flag checks take no part
	/// in this path.
	/// </summary>
	public void ClickedContinue()
	{
		InputManager.GetInstance().PopLayer(eInputLayers.SUMMARY);
		// Escape outside the map also routes here when the shown result was a success.
		LevelManager.GetInstance().LevelEnded(true);
	}

	/// <summary>
	/// The replay itself starts in Hidden, after the hide tween completes.
	/// </summary>
	public void ClickedRetry()
	{
		_retryTriggered			= true;
		InputManager.GetInstance().PopLayer(eInputLayers.SUMMARY);
		Hide();
	}
	
	public void ClickedMap()
	{
		_clickedMap = true;
		InputManager.GetInstance().PopLayer(eInputLayers.SUMMARY);
		Hide();
	}
	
	/// <summary>
	/// In the map it posts the stored past score; otherwise it posts the score of the level just
	/// played. The button is hidden afterwards, which allows one post per showing.
	/// </summary>
	public void ClickedFacebook()
	{
		if (_inMap)
		{
			FacebookObjectAdapter.Instance.PostOldScoreToWall(data_score, data_level, data_townid);
		}
		else
		{
			int score = LevelManager.GetInstance()._totalScore;
			int levelNumber = LevelManager.GetInstance()._levelIndex + 1;
			int town = LevelManager.GetInstance()._townID;
			FacebookObjectAdapter.Instance.PostScoreToWall(score, levelNumber, town);
		}
		_buttons["button_fb"].SetVisible(false);
	}

	/// <summary>
	/// Clears the flags so the next real summary does not start with stale retry, map or in-map
	/// state.
	/// </summary>
	public void HideDebugMode()
	{
		InputManager.GetInstance().PopLayer(eInputLayers.SUMMARY);
		Hide();
		UIManager.GetInstance().HideBlackFade();

		_retryTriggered				= false;
		_clickedMap					= false;
		_inMap = false;
	}

	/// <summary>
	/// Retry takes priority over map. Map outside the map view ends the level as a failure. In the
	/// map view, closing only restores BLACK_LAYER, undoing the BLACK_LAYER2 that Shown set.
	/// </summary>
	public void Hidden()
	{
		if ( _retryTriggered )
		{
			LevelManager.GetInstance().PlayLevel(_inMap);
		}
		else if ( _clickedMap && !_inMap )
		{
			LevelManager.GetInstance().LevelEnded(false);
		}

		if (_inMap)
		{
			UIManager.GetInstance().SetBlackLayer(GlobalVariables.BLACK_LAYER);
		}

		_state					= WindowState.HIDDEN;
	}

	/// <summary>
	/// Reports Escape as handled. In the map, or after a failure, it behaves like the map button;
	/// after a success, like continue.
	/// </summary>
	public override bool ClickedButton(KeyCode keycode)
	{
		if ( keycode == KeyCode.Escape )
		{
			if (_inMap || !_success)
			{
				ClickedMap();
			}
			else
			{
				ClickedContinue();
			}
			return true;
		}
		return false;
	}
	/// <summary>
	/// Because || short-circuits, once one button reports a hit, the remaining buttons do not
	/// receive MouseUp.
	/// </summary>
	public override bool MouseUp(float x, float y)
	{
		bool result					= false;
		foreach(string key in _buttons.Keys)
		{
			result					= result || _buttons[key].MouseUp(x,y);
		}

		return result;
	}

	/// <summary>
	/// In the map view, ShowInMap sets up the content itself. Otherwise the zombie slots become
	/// visible only in funeraria mode and only up to the current zombie count.
	/// </summary>
	public override void Show()
	{
		_gameObject.GetComponent<GMTween>().Show();
		_state						= WindowState.ENTERING;
		
		if ( !_inMap )
		{
			if ( _success)
			{
				SetForSuccesfulSummary();
			}
			else
			{
				SetForFailedSummary();
			}
		
			int zombieCount			= ZombieManager.GetInstance()._zombieList.Count;
			for(int i=0; i<20; ++i)
			{
				string objectName		= "zombie" + (i+1);
				GMSprite zombieSprite	= _sprites[objectName];
				zombieSprite.SetVisible(i < zombieCount && _isFuneraria);
			}
		}
	}

	/// <summary>
	/// Has to be driven every frame by the owner so the stamp and butler animations advance.
	/// </summary>
	public void Update()
	{
		if (GlobalVariables.IS_WEAK_DEVICE)
		{
			return;
		}

		if (_showSpriter)
		{
			_stampAnim.Update();
		}

		if (_showButlerSpriter)
		{
			_butlerAnim.Update();
		}
	}
	
	/// <summary>
	/// In debug mode it returns early, after pushing a layer that only captures hits, and skips the
	/// stamp and the significant-event call. Otherwise input goes to this layer only. The stamp is
	/// placed at the result icon's local position, offset by +0.1 x, -0.2 y and -0.1 z.
	/// </summary>
	public void Shown()
	{
		RefreshButtonHitboxes();
		if (UIManager.GetInstance().DebugMode)
		{
			InputManager.GetInstance().PushLayer(eInputLayers.SUMMARY, this, LayerControl.PROCESS_THIS_LAYER_IF_HIT);
			return;
		}
		else
		{
			InputManager.GetInstance().PushLayer(eInputLayers.SUMMARY, this, LayerControl.PROCESS_THIS_LAYER_ONLY);
			if (_inMap)
			{
				UIManager.GetInstance().SetBlackLayer(GlobalVariables.BLACK_LAYER2);
			}
			else
			{
				if (_showSpriter)
				{
					if (GlobalVariables.IS_WEAK_DEVICE)
					{
						ShowResult();
					}
					else
					{
						GameObject target = _sprites["result"].GetGameObject();
						Vector3 temp = target.transform.localPosition;
						temp.z -= 0.1f;
						temp.y -= 0.2f;
						temp.x += 0.1f;
						_stampAnim._gameObject.transform.localPosition = temp;
						_stampAnim.SetVisible(true);
						_stampAnim.Play("stamp", false);

						_showResultEvent.StartTimer();
					}
				}
			}
		}
		LORVOZAFunctions.UserDidSignificantEvent();
	}

	/// <summary>
	/// Runs after the timer, or directly on weak devices. It reveals the result icon and plays the
	/// hit sound. If a new part was found, it also plays the butler circle animation at the butler
	/// sprite's world position, shifted down 0.15 and by -0.1 z.
	/// </summary>
	public void ShowResult()
	{
		_sprites["result"].SetAlpha(1.0f);
		AppManager.GetInstance().PlaySFX("hit", false);

		if (_showButlerSpriter && !GlobalVariables.IS_WEAK_DEVICE)
		{
			GameObject target = _sprites["butler"].GetGameObject();
			Vector3 temp = target.transform.position;
			temp.z -= 0.1f;
			temp.y -= 0.15f;
			_butlerAnim._gameObject.transform.position = temp;
			_butlerAnim.SetVisible(true);
			_butlerAnim.Play("circle", false);
		}

	}

	public override void Destroy()
	{
		GameObject.Destroy(_gameObject);
	}
}
