/*
 * Draws a full-screen confirmation prompt with an explanatory label and two buttons, one to exit
 * and one to continue. The layout is computed from the screen size captured in Start. Sizes shrink
 * when the captured height is under 768.
 */
using UnityEngine;

public class testscript : MonoBehaviour
{
    /// <summary>
    /// Read only once in Start. Later resolution changes do not affect the layout.
    /// </summary>
    private Vector2 resolution;
    public GUIStyle guiStyle;	
	public GUIStyle buttonStyle;	
 
    private string strExitDownloader = "Are you sure you want to exit the downloader? Any progress will be lost.";
    private string strKilltDownloader = "Killing downloader application.";
    private string strContinueButton = "CONTINUE DOWNLOAD";
    private string strExitButton = "EXIT APPLICATION";

    private string strWarning = "Use GooglePlayDownloader only on Android device!";
    private string strWarningStorage = "External storage is not available!";
    private string strWarningWifi = "The game needs to download additional game content. It's recommended to use WIFI connection.";
    private string strStartButton = "START DOWNLOAD";

	void Start ()
	{
        resolution = new Vector2(Screen.width, Screen.height);
	}
	
	// Update is called once per frame
	void Update ()
	{
	}


	void OnGUI()
	{
        float sw 		= resolution.x;
        float sh 		= resolution.y;
        
        float sw_2 = sw/2;
        float sh_2 = sh/2;
		
		GUI.color = Color.white;
		
		// GUIStyle is a reference type, so these settings change the style object held by guiStyle
		// itself, not a copy.
		GUIStyle _labelStyle = guiStyle;
		_labelStyle.fontSize = 28;
		_labelStyle.alignment = TextAnchor.MiddleCenter;
		_labelStyle.wordWrap = true;
		_labelStyle.normal.textColor = Color.white;
		
		
		
		
        // Example at 1024×768: the label is 768 wide at x 128 and y 115.2. The buttons are about
        // 302 wide at y 537.6, exit at x 562 and continue at about x 160, each 50 from the centre
        // line.
        float w = sw * 0.75f;
        float h = 100;
        float marginTop = sh * 0.15f;
        float marginBottom = sh * 0.70f;
        float buttonWidth = sw * 0.295f;

        string warningMessage = "";

        bool anyWarnings = false;
        float buttonHeight = 80;
        int fontSize = 30;
        float buffer = 50;
		
		if(resolution.y<768)
		{
			_labelStyle.fontSize = 20;
			buttonWidth = 200;
			buttonHeight = 40;
			fontSize = 14;
			buffer = 20;
		}
	
		
		GUI.Label(new Rect(sw_2-w/2, marginTop, w, h), strExitDownloader, _labelStyle);
		// Sets the button font size on the shared skin, so it applies to every GUI.Button drawn
		// with that skin afterwards.
		GUI.skin.button.fontSize = fontSize;
        if(GUI.Button(new Rect(sw_2+buffer, marginBottom, buttonWidth, buttonHeight), strExitButton))
        {
            Debug.LogWarning(strKilltDownloader);
        } else if(GUI.Button(new Rect(sw_2-buttonWidth-buffer, marginBottom, buttonWidth, buttonHeight), strContinueButton))
        {
        }
		
	}
}
