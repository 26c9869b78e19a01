/*
 * Builds and runs the main menu scene. Awake instantiates the menu and paywall prefabs under one
 * parent object, finds the named buttons, wires their press callbacks, registers the popup windows
 * with UIManager, works out whether a profile must be created, reports corrupted save data, and
 * starts the Facebook adapter. Pointer events come in through the InputHandler methods, which
 * offer each event to the paywall first and then to other targets, stopping at the first one that
 * consumes it. Update drives controls, profile entry and the logo eye cycle, and OnDisable tears
 * down what Awake built. Facebook actions log in first when needed, resume through OnFBLogin, and
 * then grant profile bonuses.
 */
using Facebook;
using System.Collections.Generic;
using UnityEngine;
using InternalAdLib = SelviTo.InternalAdWindow;
public class MainMenuScene : MonoBehaviour, InputHandler
{
	/// <summary>
	/// Buttons that get pointer routing, InitializeFromPrefab and press callbacks, keyed by their
	/// child object names; the free games, iSplash and rate buttons are hidden in Awake and not
	/// added here.
	/// </summary>
	private Dictionary<string, Button> _buttons = new Dictionary<string, Button>();
	private GameObject _parentObject;
	private InputManager _inputManager;
	private SelectProfileWindow _selectProfiles;
	private CreateProfileWindow _createProfileWindow;
	private GameModeWindow _gameModeWindow;
	private RateWindow _rateWindow;
	private PaywallWindow _paywallWindow;
	/// <summary>
	/// True when no player exists, or when the active profile still carries the default localized
	/// "PLAYER_NAME" name.
	/// </summary>
	private bool _neednewProfile;
	private WorldObject _worldObject;
	private InternalAdLib _adWindow;
	/// <summary>
	/// Written by Callback: an error text, the response text, or a bare success header when a
	/// picture texture was returned.
	/// </summary>
	private string lastResponse = string.Empty;
	/// <summary>
	/// Callback checks this for "/picture" to decide whether the response carries a texture instead
	/// of text.
	/// </summary>
	public string ApiQuery = string.Empty;
	private SpriterAnimatedSprite _logoEye;
	/// <summary>
	/// Step in the logo eye cycle (0 to 3), advanced by UpdateLogoEyeAnimation each time
	/// _logoEyeTimer runs out.
	/// </summary>
	private int _logoEyeState;
	private float _logoEyeTimer;
	private Button _localizationButton;
	private BobbleEffect _logoBobble;
	private Button _googleButton;
	/// <summary>
	/// fbShowPost and fbShowLike record which Facebook action to resume in OnFBLogin after a login
	/// that one of them started.
	/// </summary>
	private bool fbInit = false;
	private bool fbShowPost = false;
	private bool fbShowLike = false;
	private Texture2D lastResponseTexture;
	private void Awake()
	{
		LevelManager.GetInstance()._currentScene = SceneType.MAINMENU;
		AppManager.GetInstance().PrepareCameraForScene();
		_parentObject = new GameObject();
		_parentObject.name = "Main Menu items";
		// Both prefabs are parented under _parentObject so OnDisable can remove the whole menu
		// with a single Destroy call.
		GameObject obj = (GameObject)Object.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/MainMenu/mainmenuUI"));
		obj.transform.parent = _parentObject.transform;
		GameObject obj2 = (GameObject)Object.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/MainMenu/Paywall"));
		obj2.transform.parent = _parentObject.transform;
		_paywallWindow = obj2.GetComponent<PaywallWindow>();
		// Initialized here so the paywall is ready before Awake may show it for a pending
		// freemium-end request.
		_paywallWindow.Initialize();
		// Each name must exist in the prefab; FindChild returns null for a missing child and the
		// GetComponent call on it would then throw.
		Transform transform = obj.transform.FindChild("button_play");
		Transform transform2 = obj.transform.FindChild("button_options");
		Transform transform3 = obj.transform.FindChild("button_howto");
		Transform transform4 = obj.transform.FindChild("button_mail");
		Transform transform5 = obj.transform.FindChild("button_unlock");
		Transform transform6 = obj.transform.FindChild("button_profile");
		Transform transform7 = obj.transform.FindChild("button_freegames");
		Transform transform8 = obj.transform.FindChild("button_isplash");
		Transform transform9 = obj.transform.FindChild("button_rate");
		Transform transform10 = obj.transform.FindChild("button_fblike");
		Transform transform11 = obj.transform.FindChild("button_fb");
		Transform transform12 = obj.transform.FindChild("button_twitter");
		Button component = transform.gameObject.GetComponent<Button>();
		Button component2 = transform2.gameObject.GetComponent<Button>();
		Button component3 = transform3.gameObject.GetComponent<Button>();
		Button component4 = transform4.gameObject.GetComponent<Button>();
		Button component5 = transform5.gameObject.GetComponent<Button>();
		Button component6 = transform6.gameObject.GetComponent<Button>();
		Button component7 = transform7.gameObject.GetComponent<Button>();
		Button component8 = transform8.gameObject.GetComponent<Button>();
		Button component9 = transform9.gameObject.GetComponent<Button>();
		Button component10 = transform10.gameObject.GetComponent<Button>();
		Button component11 = transform11.gameObject.GetComponent<Button>();
		Button component12 = transform12.gameObject.GetComponent<Button>();
		_buttons.Add("button_play", component);
		_buttons.Add("button_options", component2);
		_buttons.Add("button_howto", component3);
		_buttons.Add("button_mail", component4);
		_buttons.Add("button_unlock", component5);
		_buttons.Add("button_profile", component6);
		_buttons.Add("button_fblike", component10);
		_buttons.Add("button_fb", component11);
		_buttons.Add("button_twitter", component12);
		// These three stay hidden and are not stored in _buttons, so they get no initialization,
		// callbacks or pointer events.
		component8.SetVisible(false);
		component7.SetVisible(false);
		component9.SetVisible(false);
		foreach (string key in _buttons.Keys)
		{
			Button button = _buttons[key];
			button.InitializeFromPrefab();
		}
		Transform transform13 = obj.transform.FindChild("logo");
		_logoBobble = transform13.gameObject.AddComponent<BobbleEffect>();
		_logoBobble._speed = 0.02f;
		_logoBobble._offset = 0.03f;
		_logoBobble.StartRandomMovement();
		_logoEye = new SpriterAnimatedSprite("logo_eye");
		Transform transform14 = transform13.FindChild("logo_eye");
		_logoEye._gameObject.transform.parent = transform14;
		_logoEye._gameObject.transform.localPosition = new Vector3(0.01f, -0.01f, -1f);
		_logoEye.Play("spin", false);
		// The eye starts on "spin" at state 0 with one second left, so the first expiry moves it
		// to state 1 ("steady").
		_logoEyeState = 0;
		_logoEyeTimer = 1f;
		_inputManager = InputManager.GetInstance();
		// The layer stack is cleared and this scene pushed as the MAINGAME handler, so the
		// InputHandler methods below receive input.
		_inputManager.ClearLayer();
		_inputManager.PushLayer(eInputLayers.MAINGAME, this, LayerControl.PROCESS_THIS_LAYER_IF_HIT);
		OptionsWindow optionsWindow = new OptionsWindow();
		optionsWindow._ingame = false;
		UIManager.GetInstance().AddWindow(optionsWindow);
		ConfirmationWindow confirmationWindow = new ConfirmationWindow();
		UIManager.GetInstance().AddWindow(confirmationWindow);
		_selectProfiles = new SelectProfileWindow();
		UIManager.GetInstance().AddWindow(_selectProfiles);
		// Closing the profile picker refreshes the name on the profile button through UpdateName.
		_selectProfiles._closedEvent = UpdateName;
		_createProfileWindow = new CreateProfileWindow();
		UIManager.GetInstance().AddWindow(_createProfileWindow);
		_gameModeWindow = new GameModeWindow();
		UIManager.GetInstance().AddWindow(_gameModeWindow);
		_rateWindow = new RateWindow();
		UIManager.GetInstance().AddWindow(_rateWindow);
		_rateWindow._OnRateButtonClicked = GameRated;
		_adWindow = new InternalAdLib();
		UIManager.GetInstance().AddWindow(_adWindow);
		_adWindow._addHitEvent = ShowInternalAd;
		_worldObject = new WorldObject();
		_buttons["button_play"]._buttonPressedEvent = PlayClicked;
		_buttons["button_options"]._buttonPressedEvent = ShowOptions;
		_buttons["button_howto"]._buttonPressedEvent = ShowHelp;
		_buttons["button_unlock"]._buttonPressedEvent = ShowUnlock;
		_buttons["button_profile"]._buttonPressedEvent = ShowProfile;
		_buttons["button_fblike"]._buttonPressedEvent = ShowFacebookLike;
		_buttons["button_fb"]._buttonPressedEvent = ShowFacebook;
		_buttons["button_twitter"]._buttonPressedEvent = ShowTwitter;
		_buttons["button_mail"]._buttonPressedEvent = TellAFriend;
		List<string> allPlayers = PlayerDataManager.GetInstance().GetAllPlayers();
		// With no players at all a new profile is always needed; otherwise one is needed only
		// while the active profile keeps the default name.
		if (allPlayers.Count <= 0)
		{
			_neednewProfile = true;
		}
		else
		{
			_neednewProfile = (PlayerDataManager.GetInstance().GetActiveProfile()._name == Language.Get("PLAYER_NAME"));
		}
		if (PlayerDataManager.GetInstance()._tempProfileAdded || _neednewProfile)
		{
			// Single-profile builds create and activate the fixed profile silently; otherwise the
			// create window opens and the label is set to a single space until a name exists.
			if (GlobalVariables.SINGLE_PROFILE)
			{
				PlayerDataManager.GetInstance().AddPlayer(GlobalVariables.ANDROID_PROFILE, true);
				PlayerDataManager.GetInstance().SetActiveProfile(GlobalVariables.ANDROID_PROFILE);
				component6.SetTextScaled(PlayerDataManager.GetInstance().GetActiveProfile()._name);
			}
			else
			{
				_createProfileWindow.Show(false);
				component6.SetText(" ");
			}
		}
		else
		{
			component6.SetTextScaled(PlayerDataManager.GetInstance().GetActiveProfile()._name);
		}
		// The profile button is hidden in single-profile mode, and ShowProfile also refuses to
		// open the picker there.
		component6.SetVisible(!GlobalVariables.SINGLE_PROFILE);
		// Music restarts only when the menu was not entered from the map or help scene; OnDisable
		// uses the same two scenes to decide whether to stop sounds.
		if (LevelManager.GetInstance()._previousScene != SceneType.MAP && LevelManager.GetInstance()._previousScene != SceneType.HELP)
		{
			AppManager.GetInstance().PlayBGM("mainmenu", true);
		}
		// Main-file corruption takes precedence over player-file corruption; both branches clear
		// _corruptedFiles, and the first also resets the flag, so the warning is shown once.
		if (AppManager.GetInstance()._mainFileCorrupted)
		{
			// The prompt window is reused when UIManager already holds one, otherwise created and
			// registered first.
			PromptWindow promptWindow = (PromptWindow)UIManager.GetInstance().GetWindow(UI_Type.PROMPT);
			if (promptWindow == null)
			{
				promptWindow = new PromptWindow();
				UIManager.GetInstance().AddWindow(promptWindow);
			}
			promptWindow.SetTexts("DATA_CORRUPT_TITLE", "SYSTEM_DATA_CORRUPT");
			UIManager.GetInstance().Show(UI_Type.PROMPT);
			UIManager.GetInstance().ShowBlackFade();
			AppManager.GetInstance()._mainFileCorrupted = false;
			AppManager.GetInstance()._corruptedFiles.Clear();
		}
		else if (AppManager.GetInstance()._corruptedFiles.Count > 0)
		{
			PromptWindow promptWindow2 = (PromptWindow)UIManager.GetInstance().GetWindow(UI_Type.PROMPT);
			if (promptWindow2 == null)
			{
				promptWindow2 = new PromptWindow();
				UIManager.GetInstance().AddWindow(promptWindow2);
			}
			promptWindow2.SetTexts("DATA_CORRUPT_TITLE", "PLAYER_DATA_CORRUPT");
			UIManager.GetInstance().Show(UI_Type.PROMPT);
			UIManager.GetInstance().ShowBlackFade();
			AppManager.GetInstance()._corruptedFiles.Clear();
		}
		bool isFullVersion = GlobalVariables.IS_UNLOCKED || GlobalVariables.IS_FULL_VERSION;
		bool isPurchased = AppManager.GetInstance().Purchased;
		Debug.Log("isFullVersion " + isFullVersion + ", isPurchased " + isPurchased);
		// Unlock shows only when neither purchased nor a full/unlocked build; for example
		// isPurchased false and isFullVersion false gives visible, either true gives hidden.
		_buttons["button_unlock"].SetVisible(!(isPurchased || isFullVersion));
		_buttons["button_fblike"].SetText(string.Empty);
		_buttons["button_fb"].SetText(string.Empty);
		_buttons["button_twitter"].SetText(string.Empty);
		component12.SetVisible(false);
		// These AppManager callbacks let purchase and subscription events update this menu while
		// it is loaded.
		AppManager.GetInstance()._gamePurchased = GamePurchased;
		AppManager.GetInstance()._iSplashSubscribed = ISplashSubscribed;
		LORVOZAFunctions.LogMainMenuShown();
		LORVOZAFunctions.GetPurchaseInfo();
		// The paywall request is consumed here, so it appears once per request.
		if (LevelManager.GetInstance()._showPayWall)
		{
			_paywallWindow.Show();
			LORVOZAFunctions.LogPurchaseShown("FREEMIUM_END");
			LevelManager.GetInstance()._showPayWall = false;
		}
		// The adapter is created once and kept across scene loads; the check below relies on
		// Instance being set once the prefab is instantiated.
		if (FacebookObjectAdapter.Instance == null)
		{
			GameObject gameObject = (GameObject)Object.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/FacebookObjectAdapter"));
			Object.DontDestroyOnLoad(gameObject);
		}
		if (!FacebookObjectAdapter.Instance.HasInit)
		{
			FacebookObjectAdapter.Instance.InitializeFB();
		}
		// If the player is already logged in and has liked the page, this can grant the discount
		// bonus right away.
		SyncUserLikingFB();
	}
	private void SetFreeGamesText(Transform freeGamesButtonXform)
	{
		Transform transform = freeGamesButtonXform.FindChild("free_games");
		GMText component = transform.GetComponent<GMText>();
		component.SetTextScaled(Language.Get("FREE_GAMES"));
	}
	/// <summary>
	/// Splits the localized "LIKE_THIS_GAME" text on '|': no separator puts the whole text on top;
	/// "A|?" gives top "A" and the "?" mark alone; "A|B" gives top "A" and bottom "B". Parts after
	/// the second are ignored.
	/// </summary>
	private void SetRateTexts(Transform rateButtonXform)
	{
		Transform transform = rateButtonXform.FindChild("rate_text_top");
		Transform transform2 = rateButtonXform.FindChild("rate_text_bot");
		Transform transform3 = rateButtonXform.FindChild("rate_text_mark");
		GMText component = transform.GetComponent<GMText>();
		GMText component2 = transform2.GetComponent<GMText>();
		GMText component3 = transform3.GetComponent<GMText>();
		string text = Language.Get("LIKE_THIS_GAME");
		string[] array = text.Split(new char[]
		{
			'|'
		});
		if (array.Length < 2)
		{
			component.SetText(text);
			component2.SetText(string.Empty);
			component3.SetText(string.Empty);
		}
		else if (array[1].Trim() == "?")
		{
			component.SetText(array[0]);
			component2.SetText(string.Empty);
			component3.SetText("?");
		}
		else
		{
			component.SetText(array[0]);
			component2.SetText(array[1]);
			component3.SetText(string.Empty);
		}
	}
	/// <summary>
	/// Runs after Awake, so _adWindow exists; the ad opens only if it was not clicked earlier and
	/// its data loads.
	/// </summary>
	private void Start()
	{
		if (!GlobalVariables.INTERNAL_AD_CLICKED)
		{
			if (_adWindow.LoadAdData())
			{
				_adWindow.Show();
			}
		}
		else
		{
			_adWindow.Hide();
		}
	}
	/// <summary>
	/// Priority is paywall, ad window, the optional button, then menu buttons; menu buttons are
	/// tried only while the profile picker state is 0. The localization button's result is ignored
	/// and the method returns false.
	/// </summary>
	public bool MouseDown(float x, float y)
	{
		if (_paywallWindow.MouseDown(x, y))
		{
			return true;
		}
		if (_adWindow.MouseDown(x, y))
		{
			return true;
		}
		if (_googleButton != null && _googleButton.MouseDown(x, y))
		{
			return true;
		}
		if (_selectProfiles._state == 0)
		{
			foreach (string current in _buttons.Keys)
			{
				if (_buttons[current].MouseDown(x, y))
				{
					return true;
				}
			}
		}
		if (_localizationButton != null)
		{
			_localizationButton.MouseDown(x, y);
		}
		return false;
	}
	/// <summary>
	/// Same order as MouseDown without the ad window; the first button that reports a hit ends the
	/// search.
	/// </summary>
	public bool MouseUp(float x, float y)
	{
		if (_paywallWindow.MouseUp(x, y))
		{
			return true;
		}
		if (_googleButton != null && _googleButton.MouseUp(x, y))
		{
			return true;
		}
		if (_selectProfiles._state == 0)
		{
			foreach (string current in _buttons.Keys)
			{
				if (_buttons[current].MouseUp(x, y))
				{
					return true;
				}
			}
		}
		if (_localizationButton != null)
		{
			_localizationButton.MouseUp(x, y);
		}
		return false;
	}
	/// <summary>
	/// Unlike press and release, every menu button receives the move with no early exit, so each
	/// can update its own state.
	/// </summary>
	public void MouseMove(float x, float y)
	{
		if (_paywallWindow.MouseMove(x, y))
		{
			return;
		}
		if (_googleButton != null && _googleButton.MouseMove(x, y))
		{
			return;
		}
		if (_selectProfiles._state == 0)
		{
			foreach (string current in _buttons.Keys)
			{
				_buttons[current].MouseMove(x, y);
			}
		}
		if (_localizationButton != null)
		{
			_localizationButton.MouseMove(x, y);
		}
	}
	public bool ClickedButton(KeyCode keycode)
	{
		// Escape opens the quit confirmation and reports the key as handled.
		if (keycode == KeyCode.Escape)
		{
			QuitConfirm();
			return true;
		}
		return false;
	}
	private void Update()
	{
		if (Input.GetKeyUp(KeyCode.I) || AppManager.GetInstance().GetCheatKey("I"))
		{
			InputManager.GetInstance().PrintLayers();
		}
		// Controls are updated before the windows so input dispatched this frame is seen by them
		// in the same frame.
		InputManager.GetInstance().UpdateControls();
		_createProfileWindow.Update();
		_worldObject.Udpate();
		_gameModeWindow.Update();
		UpdateLogoEyeAnimation();
	}
	/// <summary>
	/// Cycles the eye animation: state 1 "steady" for 1 to 3 s, state 2 "spin" for 1.1 s, state 3
	/// "steady2" for 2 to 4 s, then "paranoid" for 1.6 s and back to 0. With Random.value 0.37, 3.7
	/// % 2 = 1.7, so "steady" lasts 2.7 s.
	/// </summary>
	public void UpdateLogoEyeAnimation()
	{
		_logoEye.Update();
		_logoEyeTimer -= Time.deltaTime;
		if (_logoEyeTimer <= 0f)
		{
			_logoEyeState++;
			if (_logoEyeState == 1)
			{
				_logoEye.Play("steady", false);
				_logoEyeTimer = Random.value * 10f % 2f + 1f;
			}
			else if (_logoEyeState == 2)
			{
				_logoEye.Play("spin", false);
				_logoEyeTimer = 1.1f;
			}
			else if (_logoEyeState == 3)
			{
				_logoEye.Play("steady2", false);
				_logoEyeTimer = Random.value * 10f % 2f + 2f;
			}
			else
			{
				_logoEyeState = 0;
				_logoEye.Play("paranoid", false);
				_logoEyeTimer = 1.6f;
			}
		}
	}
	private void OnGUI()
	{
		Event current = Event.current;
		// Only letters and digits go to the profile name entry; Backspace and other keys are
		// filtered out here.
		if (current.isKey && !current.isMouse && current.keyCode != KeyCode.Backspace && char.IsLetterOrDigit(current.character))
		{
			_createProfileWindow.AddKey(current.character);
		}
	}
	public void ISplashSubscribed()
	{
		Button button;
		if (_buttons.TryGetValue("button_isplash", out button))
		{
			button.SetVisible(false);
		}
	}
	public void GamePurchased()
	{
		// Reads only the two global flags, while Awake also checks AppManager.Purchased.
		_buttons["button_unlock"].SetVisible(!(GlobalVariables.IS_UNLOCKED || GlobalVariables.IS_FULL_VERSION));
	}
	public void GameRated()
	{
		Button button;
		if (_buttons.TryGetValue("button_rate", out button))
		{
			button.SetVisible(false);
		}
	}
	public void PlayClicked()
	{
		// In BUY_VIEW mode the game mode window must be confirmed first, and confirming it calls
		// GoToMap.
		if (PlayerDataManager.GetInstance().GetActiveProfile()._gameMode == GameMode.BUY_VIEW)
		{
			GameModeWindow gameModeWindow = (GameModeWindow)UIManager.GetInstance().GetWindow(UI_Type.GAMEMODE_WINDOW);
			gameModeWindow._confirmedEvent = GoToMap;
			UIManager.GetInstance().Show(UI_Type.GAMEMODE_WINDOW);
			UIManager.GetInstance().ShowBlackFade();
		}
		else
		{
			GoToMap();
		}
	}
	public void GoToMap()
	{
		LevelManager.GetInstance().GoToMap();
	}
	public void ShowOptions()
	{
		UIManager.GetInstance().Show(UI_Type.OPTIONS_MENU);
		UIManager.GetInstance().ShowBlackFade();
	}
	public void QuitConfirm()
	{
		ConfirmationWindow confirmationWindow = (ConfirmationWindow)UIManager.GetInstance().GetWindow(UI_Type.CONFIRMATION);
		// The confirmation window is shared, so its callbacks and type are overwritten each time;
		// clearing _cancelledEvent stops a handler set by an earlier use from firing.
		confirmationWindow._confirmedEvent = Quit;
		confirmationWindow._cancelledEvent = null;
		confirmationWindow._confirmType = ConfirmType.MAINMENU_EXIT;
		confirmationWindow.SetTexts("CONFIRM_EXIT", "EXIT_PROMPT");
		UIManager.GetInstance().Show(UI_Type.CONFIRMATION);
		UIManager.GetInstance().ShowBlackFade();
	}
	public void ShowHelp()
	{
		LevelManager.GetInstance().GoToHelp();
	}
	public void ShowUnlock()
	{
		_paywallWindow.Show();
		LORVOZAFunctions.LogPurchaseMainMenuShown();
	}
	public void ShowISplash()
	{
		LORVOZAFunctions.ActivateSplash();
	}
	public void ShowFreeGames()
	{
		LORVOZAFunctions.ActivateMoreGames();
	}
	public void ShowRateWindow()
	{
		UIManager.GetInstance().Show(UI_Type.RATE_WINDOW);
		UIManager.GetInstance().ShowBlackFade();
	}
	public void ShowProfile()
	{
		// Single-profile builds have no profile picker, so the request is ignored.
		if (GlobalVariables.SINGLE_PROFILE)
		{
			return;
		}
		UIManager.GetInstance().Show(UI_Type.SELECT_PROFILE);
		UIManager.GetInstance().ShowBlackFade();
	}
	public void TellAFriend()
	{
		LORVOZAFunctions.LogTellAFriendTapped();
		LORVOZAFunctions.StartTellAFriendEmailDraft();
	}
	public void UpdateName()
	{
		_buttons["button_profile"].SetTextScaled(PlayerDataManager.GetInstance().GetActiveProfile()._name);
	}
	public void Quit()
	{
		Debug.Log("QUIT");
		// Quitting goes through VelrivexAndroidHook's minimize call rather than ending the
		// process.
		VelrivexAndroidHook.GetInstance().agiPellaRaWrapper_minimizeApplication();
	}
	public void ClickedLocalization()
	{
		Application.LoadLevel("TestUI");
	}
	private void OnDisable()
	{
		LORVOZAFunctions.DeactivateAds();
		_worldObject.Destroy();
		_worldObject = null;
		// The adapter outlives the scene, so its callbacks into this object are cleared before the
		// scene goes away.
		FacebookObjectAdapter.Instance.onManualLoginEvent = null;
		FacebookObjectAdapter.Instance.onPostToWallEvent = null;
		// Paired with the _previousScene check in Awake so menu music keeps playing into the map
		// and help scenes.
		if (LevelManager.GetInstance()._currentScene != SceneType.MAP && LevelManager.GetInstance()._currentScene != SceneType.HELP)
		{
			AppManager.GetInstance().StopAllSounds();
		}
		_inputManager.PopLayer(eInputLayers.MAINGAME);
		_inputManager.ClearLayer();
		_createProfileWindow = null;
		// UIManager.Reset drops the windows registered in Awake before the prefab parent is
		// destroyed.
		UIManager.GetInstance().Reset();
		Object.Destroy(_parentObject);
	}
	public void FBInitComplete()
	{
		fbInit = true;
		// The auth response is routed to Callback, which stores it in lastResponse.
		FB.GetAuthResponse(Callback);
	}
	public void FBHideUnity(bool isGameShown)
	{
	}
	private void Callback(FBResult result)
	{
		// The texture is cleared first so an error or text response never leaves an older picture
		// in place.
		lastResponseTexture = null;
		if (result.Error != null)
		{
			lastResponse = "Error Response:\n" + result.Error;
			return;
		}
		if (!ApiQuery.Contains("/picture"))
		{
			lastResponse = "Success Response:\n" + result.Text;
			return;
		}
		lastResponseTexture = result.Texture;
		lastResponse = "Success Response:\n";
	}
	public void LogCallback(FBResult response)
	{
		Debug.Log(response.Text);
	}
	public void AuthCallback(FBResult result)
	{
		Debug.Log("AuthCallback() - " + result.Text);
		if (FB.IsLoggedIn)
		{
			Debug.Log("logged in fb: " + FB.UserId);
		}
		else
		{
			Debug.Log("User cancelled login");
		}
	}
	public void ShowFacebookLike()
	{
		Debug.Log("ShowFacebookLike() - LOGIN FB");
		// Not logged in: store the pending like, log in, and resume in OnFBLogin. Already liked:
		// sync to grant the discount. Otherwise open the page.
		if (!FacebookObjectAdapter.Instance.IsLoggedIn)
		{
			FacebookObjectAdapter.Instance.onManualLoginEvent = OnFBLogin;
			fbShowLike = true;
			fbShowPost = false;
			FacebookObjectAdapter.Instance.LoginFB();
		}
		else if (FacebookObjectAdapter.Instance.FbUser.HasLikedPage)
		{
			Debug.Log("ShowFacebookLike() - Has already liked page");
			SyncUserLikingFB();
		}
		else
		{
			Application.OpenURL("https://www.facebook.com/aninogames");
		}
	}
	public void ShowFacebook()
	{
		Debug.Log("ShowFacebook() - LOGIN FB");
		// Not logged in: store the pending post and log in; once logged in, the wall post
		// completes through PostedOnWall.
		if (!FacebookObjectAdapter.Instance.IsLoggedIn)
		{
			Debug.Log("ShowFacebook() - NOT LOGGED IN");
			FacebookObjectAdapter.Instance.onManualLoginEvent = OnFBLogin;
			fbShowLike = false;
			fbShowPost = true;
			FacebookObjectAdapter.Instance.LoginFB();
		}
		else
		{
			FacebookObjectAdapter.Instance.onPostToWallEvent = PostedOnWall;
			FacebookObjectAdapter.Instance.PostGMAndroidToWall();
		}
	}
	public void OnFBLogin()
	{
		// A failed login drops the pending action; after a success the retried method takes its
		// logged-in branch, so it cannot loop back into login.
		if (!FacebookObjectAdapter.Instance.IsLoggedIn)
		{
			Debug.Log("OnFBLogin - CALLBACK FAIL");
			return;
		}
		if (fbShowPost)
		{
			ShowFacebook();
		}
		else if (fbShowLike)
		{
			ShowFacebookLike();
		}
	}
	/// <summary>
	/// The discount flag is read before activation, so the popup appears only when it flips from
	/// false to true: had none and liked page activates and shows the bonus; already had it does
	/// nothing.
	/// </summary>
	public void SyncUserLikingFB()
	{
		Debug.Log("SyncUserLikingFB()");
		if (!FacebookObjectAdapter.Instance.HasInit)
		{
			Debug.Log("SyncUserLikingFB() - not INIT");
			return;
		}
		if (!FacebookObjectAdapter.Instance.IsLoggedIn)
		{
			Debug.Log("SyncUserLikingFB() - NOT LOGGED IN");
			return;
		}
		bool hasUpgradeDiscounts = PlayerDataManager.GetInstance().GetActiveProfile().HasUpgradeDiscounts;
		bool hasLikedPage = FacebookObjectAdapter.Instance.FbUser.HasLikedPage;
		Debug.Log("SyncUserLikingFB() - HAS LIKED: " + hasLikedPage);
		if (!hasUpgradeDiscounts && hasLikedPage)
		{
			PlayerDataManager.GetInstance().GetActiveProfile().ActivateUpgradeDiscounts();
			Debug.Log("SyncUserLikingFB() - ACTIVATING DISCOUNTS ");
		}
		if (!hasUpgradeDiscounts && PlayerDataManager.GetInstance().GetActiveProfile().HasUpgradeDiscounts)
		{
			AppManager.GetInstance().PlaySFX("acheivement", false);
			ConfirmationWindow confirmationWindow = (ConfirmationWindow)UIManager.GetInstance().GetWindow(UI_Type.CONFIRMATION);
			confirmationWindow._confirmedEvent = null;
			confirmationWindow._cancelledEvent = null;
			confirmationWindow._confirmType = ConfirmType.NONE;
			confirmationWindow.SetTexts("BONUS_RECEIVED", "BONUS_FB_LIKE");
			UIManager.GetInstance().Show(UI_Type.CONFIRMATION);
		}
	}
	public void PostedOnWall()
	{
		// Activation runs on every post, but the sound and popup appear only the first time the
		// boost turns on.
		bool hasPowerUpBoost = PlayerDataManager.GetInstance().GetActiveProfile().HasPowerUpBoost;
		PlayerDataManager.GetInstance().GetActiveProfile().ActivatePowerupBoost();
		if (!hasPowerUpBoost && PlayerDataManager.GetInstance().GetActiveProfile().HasPowerUpBoost)
		{
			AppManager.GetInstance().PlaySFX("acheivement", false);
			ConfirmationWindow confirmationWindow = (ConfirmationWindow)UIManager.GetInstance().GetWindow(UI_Type.CONFIRMATION);
			confirmationWindow._confirmedEvent = null;
			confirmationWindow._cancelledEvent = null;
			confirmationWindow._confirmType = ConfirmType.NONE;
			confirmationWindow.SetTexts("BONUS_RECEIVED", "BONUS_FB_SHARE");
			UIManager.GetInstance().Show(UI_Type.CONFIRMATION);
		}
	}
	public void ShowTwitter()
	{
		Debug.Log("Show Twitter");
		VelrivexAndroidHook.GetInstance().agiPellaRaWrapper_ShowTwitter();
	}
	public void ShowInternalAd()
	{
		LORVOZAFunctions.LogInternalAds();
		// The ad click is logged and the link from the loaded ad data is opened.
		Application.OpenURL(_adWindow.GetLink());
	}
	private void LoginCallback(FBResult result)
	{
		Debug.Log("LoginCallback");
		if (FB.IsLoggedIn)
		{
			OnLoggedIn();
		}
	}
	private void OnLoggedIn()
	{
		Debug.Log("Logged in. ID: " + FB.UserId);
	}
}
