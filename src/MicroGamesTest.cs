using UnityEngine;

/// <summary>
/// MicroGamesTest
/// To be used as a test Mono class for the microgames.
/// </summary>
public class MicroGamesTest : MonoBehaviour, InputHandler {

	/// <summary>
	/// The test level. Overrides the game to set to a particular level.
	/// </summary>
	public int 			_testLevel;
	
	/// <summary>
	/// The type of the test microgame.
	/// </summary>
	public MicrogameType _testMicrogameType;
	
	/// <summary>
	/// The background.
	/// </summary>
	InteriorBackground	_background;
	
	/// <summary>
	/// The micro games window.
	/// </summary>
	MicrogamesWindow	microGamesWindow;
	
	/// <summary>
	/// The mouse position.
	/// </summary>
	Vector2 			_mousePosition;
	
	/// <summary>
	/// The frame delay.
	/// </summary>
	float				_frameDelay;

	GMAnimation _ultraLoca;
	GMAnimation _omz;

	void Awake()
	{

		LevelManager.GetInstance()._currentScene = SceneType.MAINMENU;
		
		AppManager.GetInstance().PrepareCameraForScene();
		
		_background = InteriorBackground.GetInstance();
		_background.Load( "town1", true );

		// Only the eight listed types are handled. Any other value leaves microGamesWindow null,
		// and Initialize then throws.
		switch(_testMicrogameType)
		{
			case MicrogameType.CHEMICAL_Z:
				microGamesWindow = new ChemicalZ();
				break;
			case MicrogameType.CLEANSING:
				microGamesWindow = new CleansingGame();
				break;
			case MicrogameType.FEEDING:
				microGamesWindow = new FeedingGame();
				break;
			case MicrogameType.FIXBONES:
				microGamesWindow = new FixBones();
				break;
			case MicrogameType.TOOTHBRUSH:
				microGamesWindow = new ToothbrushGame();
				break;
			case MicrogameType.PHOTO:
				microGamesWindow = new PhotoGame();
				break;
			case MicrogameType.FLOWER:
				microGamesWindow = new FlowerArrangement();
				break;
			case MicrogameType.MAKEUP:
				microGamesWindow = new MakeupGame();
				break;
		}
		
		// The window is set up and added to the UI before the test level is applied and it is
		// shown.
		microGamesWindow.Initialize();
		microGamesWindow.SetupMobileScaling();
		
		UIManager.GetInstance().AddWindow( microGamesWindow );
		microGamesWindow.SetupMicrogame_Test( _testLevel );
		 
		// Input goes to the microgame window on its own layer. This class's handlers do nothing.
		InputManager.GetInstance().PushLayer ( eInputLayers.MICROGAME, (InputHandler)microGamesWindow, LayerControl.PROCESS_THIS_LAYER_IF_HIT );
		
		UIManager.GetInstance().Show( microGamesWindow._uiType );
		
	}
	
	void Start () {
	}
	
	// Update is called once per frame
	void Update ()
	{		
		// _mousePosition is stored every frame but nothing in this class reads it.
		_mousePosition.x = Input.mousePosition.x;
		_mousePosition.y = Input.mousePosition.y;
		
		InputManager.GetInstance().UpdateControls();
	}
	
	#region INPUT_EVENTS
	public void MouseMove( float x, float y )
	{
	}
	
	public bool MouseDown( float x, float y )
	{	
		return false;
	}
	
	public bool MouseUp( float x, float y )
	{
		return false;
	}
	
	public bool ClickedButton ( KeyCode keycode )
	{
		return false;
	}
	#endregion
	
	public void OnDisable()
	{
		_background.Destroy();
		_background = null;
	}
}
