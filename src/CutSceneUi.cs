/*
 * Drives a cutscene screen. On Awake it takes over input, instantiates the cutscene prefab (a
 * phone variant on phones), wires its skip, next and ok buttons, and shows the first localized
 * text. Each continue advances textIndex through textList, moves the text and replays child
 * animations; past the last step it leaves, with or without a fade. A continue comes from the next
 * or ok button, from a tap outside the buttons once the continue timer has finished, or from a
 * per-step auto timer. Leaving tears down the prefab and input layer and picks the following scene
 * from CutSceneManager and LevelManager state.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CutSceneUi : MonoBehaviour, InputHandler
{
    public string skipScene;
    public string nextScene;
    public int textXPosition = 500;
    public int textYPosition = 90;
    private GameObject _parent;
    public bool fadeOutOnContinue = true;
    public string textId;
    public List<string> textList;
    public List<Vector2> positions;
    public bool useSkipContinueButton = true;
    public bool hideSkipButton;
    public bool loadAnimationSteps;
    public float continueTime = 1.0f;
    private float textWidthRatio = 0.8f;
    private Button skipButton;
    private Button continueButton;
    private Button okButton;
    private GameObject blackbar;
    private FadeTransition fadeTransition;
    private GMText text;
    /// <summary>
    /// Current step; it also indexes positions and autoContinueTimer.
    /// </summary>
    private int textIndex = 0;
    /// <summary>
    /// Runs for continueTime after each step; taps outside the buttons only advance once it has
    /// finished.
    /// </summary>
    private NumericProcess transitionTimer;
    public List<float> autoContinueTimer;
    /// <summary>
    /// Seconds counted toward the current step's auto-continue time.
    /// </summary>
    private float polledTime = 0f;

    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        // Clearing first leaves this component as the only MAINGAME handler, so its MouseDown,
        // MouseUp, MouseMove and ClickedButton receive the input.
        InputManager.GetInstance().ClearLayer();
        InputManager.GetInstance().PushLayer(eInputLayers.MAINGAME, this,
                LayerControl.PROCESS_THIS_LAYER_IF_HIT);

        string cutscenePrefab = "GMPrefabs/Cutscene";
        if (AppManager.GetInstance().IsPhone())
        {
            textWidthRatio = 0.92f;
            cutscenePrefab += "_iPhone";
        }

        // PrepareButtons and the "text" lookup below both search this instance's children, so it
        // must exist first.
        _parent = (GameObject)Instantiate(PrefabManager.GetInstance().GetPrefab(cutscenePrefab));
        PrepareButtons();

        fadeTransition = gameObject.AddComponent<FadeTransition>();

        Transform textT = _parent.transform.FindChild("text");
        text = textT.gameObject.GetComponent<GMText>();

        PrepareText();
        AppManager.GetInstance().PlayBGM("cinematic", true);
    }

    public void PrepareText()
    {
        // A null textList shows nothing. An empty list falls back to textId, and an empty or null
        // id falls back to a fixed tutorial key.
        if (textList != null)
        {
            string textStringId;
            if (textList.Count == 0)
            {
                textStringId = textId;
            }
            else
            {
                textStringId = textList[textIndex];
            }

            if (textStringId == null || textStringId == string.Empty)
            {
                textStringId = "TUTORIAL1_NODE1";
            }
            LoadText(textStringId);
        }
    }
    private void PrepareButtons()
    {
        Transform skipB = _parent.transform.FindChild("skip");
        skipButton = skipB.gameObject.GetComponent<Button>();
        skipButton._buttonPressedEvent = StartFadeToSkipScene;

        Transform continueB = _parent.transform.FindChild("next");
        continueButton = continueB.gameObject.GetComponent<Button>();
        continueButton._buttonPressedEvent = StartFadeToNextScene;

        Transform okB = _parent.transform.FindChild("ok");
        okButton = okB.gameObject.GetComponent<Button>();
        okButton._buttonPressedEvent = OkButtonAction;

        // Built with the continueTime current at this point; each later step resets it with
        // continueTime.
        transitionTimer = new NumericProcess(0.0f, 1.0f, continueTime);

        Transform black = _parent.transform.FindChild("black");
        blackbar = black.gameObject;

        skipButton.InitializeFromPrefab();
        continueButton.InitializeFromPrefab();
        okButton.InitializeFromPrefab();

        PrepareButtonText();
    }

    public void PrepareButtonText()
    {
        if (useSkipContinueButton)
        {
            skipButton.SetVisible(hideSkipButton == false);
            continueButton.SetVisible(true);
            okButton.SetVisible(false);

            skipButton.SetToDefault();
            continueButton.SetToDefault();
        }
        else
        {
            skipButton.SetVisible(false);
            continueButton.SetVisible(false);
            okButton.SetVisible(true);
            okButton.SetToDefault();
        }
        // Credits overrides both modes: only the ok button stays visible, the black bar is hidden,
        // and ok skips instead of continuing.
        if (CutSceneManager.GetInstance()._currentCutscene == "Credits")
        {
            skipButton.SetVisible(false);
            continueButton.SetVisible(false);
            blackbar.SetActive(false);
            okButton.SetVisible(true);
            okButton._buttonPressedEvent = StartFadeToSkipScene;
        }
    }

    public void StartFadeToSkipScene()
    {
        // Both buttons are disabled while the fade runs; LoadSkipScene is called from the fade's
        // callback once it ends.
        skipButton.SetDisabled(true);
        continueButton.SetDisabled(true);
        fadeTransition.SetAfterFadeCallback(LoadSkipScene);
        fadeTransition.Activate();
        AppManager.GetInstance().StopAllSounds();
    }

    public void LoadSkipScene()
    {
        GoToNextScene();
    }

    public void StartFadeToNextScene()
    {
        // With three entries, indices 0 and 1 step forward and index 2 leaves the scene. An empty
        // list gives Count - 1 = -1, so the first continue leaves at once.
        if (textIndex < textList.Count - 1)
        {
            textIndex++;
            string textStringId = textList[textIndex];
            LoadText(textStringId);
            playAnimations();
            // Restarting the timer blocks tap-to-continue for another continueTime.
            transitionTimer.Reset(continueTime);
        }
        else
        {
            if (fadeOutOnContinue)
            {
                skipButton.SetDisabled(true);
                continueButton.SetDisabled(true);
                fadeTransition.SetAfterFadeCallback(LoadNextScene);
                fadeTransition.Activate();
                AppManager.GetInstance().StopAllSounds();
            }
            else
            {
                // Without a fade, the buttons are hidden and the next scene loads in the same
                // call.
                skipButton.SetVisible(false);
                continueButton.SetVisible(false);
                LoadNextScene();
            }
        }
    }

    public void playAnimations()
    {
        if (loadAnimationSteps == false)
        {
            return;
        }
        // Animated children are looked up in an "AnimatedObjects" child of this object's parent.
        // Each step calls PlayAnimation on every CutSceneAnimationHandler below it and ShowText on
        // every CutSceneTextHandler below it, so each text handler moves one entry per step.
        if (transform.parent == null)
        {
            Debug.Log("parent is NULL");
            return;
        }
        Transform mainGameObjects = transform.parent.FindChild("AnimatedObjects");

        if (mainGameObjects == null)
        {
            Debug.Log("AnimatedObjects is NULL");
            return;
        }
        CutSceneAnimationHandler[] objects = mainGameObjects.gameObject.GetComponentsInChildren<CutSceneAnimationHandler>();
        foreach (CutSceneAnimationHandler o in objects)
        {
            o.PlayAnimation();
        }

        CutSceneTextHandler[] textObjects = mainGameObjects.gameObject.GetComponentsInChildren<CutSceneTextHandler>();
        foreach (CutSceneTextHandler o in textObjects)
        {
            o.ShowText();
        }
    }

    public void OkButtonAction()
    {
        // The buttons are hidden first, since leaving without a fade tears them down.
        skipButton.SetVisible(false);
        continueButton.SetVisible(false);
        StartFadeToNextScene();

    }

    private void LoadNextScene()
    {
        GoToNextScene();
    }

    /// <summary>
    /// Destroys the cut scene objects and moves to the next scene.
    /// </summary>
    public void GoToNextScene()
    {
        // Leaving toward skipScene sets LevelManager's current scene to the type CutSceneManager
        // stored.
        if (CutSceneManager.GetInstance()._nextScene == skipScene)
        {
            LevelManager.GetInstance()._currentScene = CutSceneManager.GetInstance()._nextSceneType;
        }

        // Teardown runs before the branches, so the prefab and the input layer are gone whichever
        // scene follows.
        DestroyCutScene();
        CutSceneManager.GetInstance()._nextScene = string.Empty;
        // Level-end cutscenes for town ids 3 through 9 return to the match-3 game. Otherwise the
        // Ending cutscene, then Credits, then skipScene are tried in that order.
        if (CutSceneManager.GetInstance().IsCutsceneLevelEnd() &&
            LevelManager.GetInstance()._townID >= 3 &&
            LevelManager.GetInstance()._townID <= 9)

        {
            LevelManager.GetInstance().GoToMatch3(-1);
        }
        else if (CutSceneManager.GetInstance()._needEnding)
        {
            (CutSceneManager.GetInstance()).SetCutScene("Ending");
            Application.LoadLevel("CutScene");
        }
        else if (CutSceneManager.GetInstance()._needCredits)
        {
            LevelManager.GetInstance().GotoCredits();
        }
        else
        {

            Application.LoadLevel(skipScene);
        }
    }

    /// <summary>
    /// Loads the text with "textID" from the language files and starts the
    /// text
    /// </summary>
    /// <param name="textID">The text ID.</param>
    private void LoadText(string textID)
    {
        if (text == null)
        {
            Debug.Log ("text is NULL");
        }
        if (textID == null)
        {
            Debug.Log ("textID is NULL");
        }
        text.WrapTextFromBounds(Language.Get(textID));

        // Positions are optional per step; a step without an entry keeps the previous position.
        if (positions.Count > textIndex)
        {
            text.SetPosition(positions[textIndex].x, positions[textIndex].y);
        }

        text.SetVisible(true);
    }


    /// <summary>
    /// Update this instance.
    /// </summary>
    private void Update()
    {
        UpdateButtons();

        // A positive time for the current step advances it after that many seconds; zero or a
        // missing entry waits for input. For example, timers [2, 0] advance step 0 after 2 seconds
        // and then wait on step 1.
        if (textIndex < autoContinueTimer.Count && autoContinueTimer[textIndex] > 0.0f)
        {
            polledTime += Time.deltaTime;
            if (polledTime >= autoContinueTimer[textIndex])
            {
                StartFadeToNextScene();
                // Reset after advancing, so the next step counts from zero.
                polledTime = 0.0f;
            }
        }
        // The continue timer only runs in skip/continue mode.
        if (useSkipContinueButton && !transitionTimer.IsFinished())
        {
            transitionTimer.Update();
        }
    }

    private void UpdateButtons()
    {
        InputManager.GetInstance().UpdateControls();
    }

    public bool MouseDown(float x, float y)
    {
        skipButton.MouseDown(x, y);
        continueButton.MouseDown(x, y);
        okButton.MouseDown(x, y);
        return true;
    }

    public bool MouseUp(float x, float y)
    {
        bool skipHit = skipButton.MouseUp(x, y);
        bool continueHit = continueButton.MouseUp (x, y);
        bool okHit = okButton.MouseUp(x, y);

        // A release that hits none of the three buttons counts as continue, but only in
        // skip/continue mode and after the continue timer has finished.
        if (!skipHit && !continueHit && !okHit && useSkipContinueButton &&
                transitionTimer.IsFinished())
        {
            StartFadeToNextScene();
        }

        return true;
    }

    public void MouseMove(float x, float y)
    {
        skipButton.MouseMove(x, y);
        continueButton.MouseMove(x, y);
        okButton.MouseMove(x, y);
    }

    public bool ClickedButton(KeyCode keycode)
    {
        // Escape acts like the skip button; any other key is reported as unhandled by returning
        // false.
        if (keycode == KeyCode.Escape)
        {
            StartFadeToSkipScene();
            return true;
        }
        return false;
    }

    private void DestroyCutScene()
    {
        // Empties the step lists and drops the button and text references, then clears the input
        // layer, destroys the prefab and unloads unused assets.
        if (textList != null)
        {
            textList.Clear();
        }

        if (positions != null)
        {
            positions.Clear();
        }

        if (autoContinueTimer != null)
        {
            autoContinueTimer.Clear();
        }

        skipButton = null;
        continueButton = null;
        text = null;
        okButton = null;
        InputManager.GetInstance().ClearLayer();

        Destroy(_parent);
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
    }
}
