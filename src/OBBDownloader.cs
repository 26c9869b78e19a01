/*
 * Shows a full-screen expansion-file screen that waits for the main OBB file and then loads the
 * splash scene. Start caches the screen size and scales the GUI styles. OnGUI draws either the
 * quit prompt, toggled by Escape in Update, or the download status with a start button. The start
 * button, CommenceDownload, or finding the file already present each launch the loadLevel
 * coroutine. That coroutine polls GooglePlayDownloader for the main OBB path, loads the file
 * through WWW and switches scenes on success. The downloadStarted flag lets only one coroutine
 * perform the load.
 */
using System;
using  System.Collections;
using UnityEngine;

public class OBBDownloader : MonoBehaviour
{
	public UnityEngine.Texture2D background;
	public GUIStyle guiStyle;
	public GUIStyle buttonStyle;
	private bool showQuitPrompt = false;
	private const int MAX_PIXEL = 1920;
	private Vector2 resolution;

	private string strExitDownloader = "Are you sure you want to exit the downloader? Any progress will be lost.";
	private string strKilltDownloader = "Killing downloader application.";
	private string strContinueButton = "CONTINUE DOWNLOAD";
	private string strExitButton = "EXIT APPLICATION";
	private string strWarning = "Use GooglePlayDownloader only on Android device!";
	private string strWarningStorage = "External storage is not available!";
	private string strWarningWifi = "The game needs to download additional game content. It's recommended to use WIFI connection.";
	private string strStartButton = "START DOWNLOAD";

	/// <summary>
	/// The size is read once here; OnGUI lays out with these cached values, not the live Screen
	/// size.
	/// </summary>
	void Start () {
		resolution = new Vector2(Screen.width, Screen.height);
		Debug.LogWarning("Screen Dimensions: " + resolution.x + ", " + resolution.y);

		AdjustFontWidthBasedOnReso();
		AdjustButtonBasedonReso();
	}

	private const String NEXTSCENE = "SplashScene";
	void log(String t){ logtxt+=t+"\n"; print ("MYLOG: "+t); }

	private string expPath;
	private string logtxt;
	private bool alreadyLogged = false;
	private bool downloadStarted = false;

	/// <summary>
	/// Integer division makes the factor a whole step: 0 below 1920 pixels wide, and 1 from 1920 to
	/// 3839. So a size of 20 stays 20 at 1280 wide and becomes 40 at 1920 or 2560.
	/// </summary>
	public void AdjustFontWidthBasedOnReso(){
		int startSize = guiStyle.fontSize;
		int endSize = startSize + (startSize * ((int)resolution.x / MAX_PIXEL));
		guiStyle.fontSize = endSize;
	}

	public void AdjustButtonBasedonReso(){
		int startSize = buttonStyle.fontSize;
		int endSize = startSize + (startSize * ((int)resolution.x / MAX_PIXEL));

		RectOffset overflow = buttonStyle.overflow;
		// Overflow scales linearly with width, 45 pixels per side horizontally and 10 vertically
		// at 1920 wide, rounded up; at 1280 wide this gives 30 and 7.
		int newLeft = Mathf.CeilToInt(resolution.x * 1/1920f * 45);
		int newRight = Mathf.CeilToInt(resolution.x * 1/1920f * 45);
		int newTop = Mathf.CeilToInt(resolution.x * 1/1920f * 10);
		int newBottom = Mathf.CeilToInt(resolution.x * 1/1920f * 10);

		overflow.left = newLeft;
		overflow.right = newRight;
		overflow.top = newTop;
		overflow.bottom = newBottom;

		buttonStyle.fontSize = endSize;
		buttonStyle.overflow = overflow;

		Debug.LogWarning("New overflow left: " + buttonStyle.overflow.left);
		Debug.LogWarning("New overflow right: " + buttonStyle.overflow.right);
	}

    void Update() {

        if (Input.GetKeyUp(KeyCode.Escape)){

            if (!showQuitPrompt) {
                showQuitPrompt = true;
            } else {
                showQuitPrompt = false;
            }

        }

    }

	void OnGUI(){
		float screenWidth = resolution.x;
		float screenHeight = resolution.y;

		float initialX = screenWidth/2;
		float initialY = screenHeight/2;

		GUI.DrawTexture(new Rect(0, 0, screenWidth, screenHeight), background, ScaleMode.StretchToFill);
		GUI.color = Color.white;
		// GUIStyle is a class, so this is guiStyle itself; these settings change the shared style
		// every frame and replace the font size set in Start.
		GUIStyle textStyleTemp = guiStyle;
		textStyleTemp.fontSize = 28;
		textStyleTemp.alignment = TextAnchor.MiddleCenter;
		textStyleTemp.wordWrap = true;
		textStyleTemp.normal.textColor = Color.white;
		if(resolution.y < 768){
			textStyleTemp.fontSize = 20;
		}

		float labelWidth = 0.75f * screenWidth;
		float labelHeight = 100.0f;
		float labelY = screenHeight * 0.15f;
		// This holds 70% of the screen height and serves as the buttons' top edge.
		float labelX = screenHeight * 0.7f;

		float buttonWidth = 0.295f * screenWidth;
		float buttonHeight = 80.0f;
		int buttonFontSize = 30;
		float spaceBetweenButton = 50.0f;

		// Screens under 768 pixels tall get smaller text, buttons and spacing.
		if(resolution.y < 768){
			textStyleTemp.fontSize = 20;
			buttonWidth = 200.0f;
			buttonHeight = 40.0f;
			buttonFontSize = 14;
			spaceBetweenButton = 20.0f;
		}

        if (showQuitPrompt) {
			GUI.Label(new Rect(initialX - labelWidth/2, labelY, labelWidth, labelHeight), strExitDownloader, textStyleTemp);
			GUI.skin.button.fontSize = buttonFontSize;
            // Exit sits right of center and Continue left of it, each spaced from the middle by
            // spaceBetweenButton.
            if (GUI.Button(new Rect(initialX + spaceBetweenButton, labelX, buttonWidth, buttonHeight), strExitButton)) {
				Debug.LogWarning(strKilltDownloader);
                Application.Quit();
            } else if (GUI.Button(new Rect(initialX - buttonWidth - spaceBetweenButton, labelX, buttonWidth, buttonHeight), strContinueButton)) {
                showQuitPrompt = false;
            }
        }
        else {
			// Off Android the start button is still offered; the return skips the expansion-path
			// checks below.
			if(!GooglePlayDownloader.RunningOnAndroid()){			
				GUI.color = Color.white;
				GUI.Label(new Rect(initialX-labelWidth/2, labelY, labelWidth, labelHeight), "NOT RUNNING ON ANDROID: " + strWarningWifi, textStyleTemp);
				GUI.skin.button.fontSize = 40;
				if(GUI.Button(new Rect(resolution.x/2 - 200.0f, resolution.y * 0.6f, 400.0f, 100.0f), strStartButton)){
					GooglePlayDownloader.FetchOBB();
					StartCoroutine(loadLevel());
				}
				return;
			}
			expPath = GooglePlayDownloader.GetExpansionFilePath();
			if (expPath == null)
				GUI.Label(new Rect(10, 10, screenWidth-10, 20), strWarningStorage);
            else {
                var mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
				var patchPath = GooglePlayDownloader.GetPatchOBBPath(expPath);
				// Runs once, on the first frame with a storage path. It logs the paths and, if the
				// main OBB is already present, starts loading immediately.
				if(!alreadyLogged){
					alreadyLogged = true;
					if(expPath != null){
					Debug.LogWarning ("EXPATH = " + expPath);						
					}
					if(mainPath != null){
						Debug.LogWarning ("MAINPATH = " + mainPath);
						Debug.LogWarning ("MAINPATH SUBSTR = " + mainPath.Substring(expPath.Length));
					}
					else{
						Debug.LogWarning ("MAINPATH (Does not exist) = " + mainPath);
					}
					if(patchPath != null){						
						Debug.LogWarning ("PATCHPATH = " + patchPath);
					}
					else{
						Debug.LogWarning ("PATCHPATH (Does not exist) = " + patchPath);
					}

					if(mainPath != null){
						Debug.LogWarning("Starting routine for loading obb for level!");
						StartCoroutine(loadLevel());
					}

				}
				if(mainPath == null){
					GUI.color = Color.white;
					GUI.Label(new Rect(initialX-labelWidth/2, labelY, labelWidth, labelHeight), "Waiting for download: " + strWarningWifi, textStyleTemp);
					GUI.skin.button.fontSize = 40;
					// Each press starts another coroutine; downloadStarted ensures only the first
					// one to find the file loads it.
					if(GUI.Button(new Rect(resolution.x/2 - 200.0f, resolution.y * 0.6f, 400.0f, 100.0f), strStartButton)){
						GooglePlayDownloader.FetchOBB();
						StartCoroutine(loadLevel());
					}
				}
            }
	    }

	}

	public void CommenceDownload() {
		Debug.LogWarning("COMMENCING DOWNLOAD!");
		GooglePlayDownloader.FetchOBB();
		StartCoroutine(loadLevel());
	}

	/// <summary>
	/// Polls every half second until the main OBB path is non-null, then loads the file URI with
	/// version 0. It switches to NEXTSCENE if WWW reports no error. After an error downloadStarted
	/// stays set, so no other coroutine repeats the load.
	/// </summary>
	protected IEnumerator loadLevel(){
		String mainPath;
		do{
			yield return new WaitForSeconds(0.5f);
			mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
			if(mainPath != null){
				log("waiting mainPath "+mainPath);
			}
		}while(mainPath==null);
		if(!downloadStarted){
			downloadStarted = true;
			string uri = "file://"+mainPath;
			log("downloading "+uri);
			WWW www = WWW.LoadFromCacheOrDownload(uri, 0);
			yield return www;
			if(www.error != null){
				log("wwww error "+www.error);
			}else{
				Application.LoadLevel(NEXTSCENE);
			}
		}
	}
};
