/*
 * Wraps a ToothbrushStage in a microgame window. The constructor instantiates the toothbrush
 * prefab, and Initialize runs the base setup, then finds the stage, gives it this window and
 * initializes it. The setup methods configure the base and then the stage, from a test level or a
 * station's zombie. Shown starts the timer with the stage's game time, places the stains and drag
 * arrow and switches to the drag cursor. Mouse input reaches the stage only while not paused.
 */
using UnityEngine;

public class ToothbrushGame : MicrogamesWindow
{
	private const string INSTRUCTION_TEXT = "MICROGAME_TOOTHBRUSH";
	private ToothbrushStage _toothbrushStage;

	public ToothbrushGame()
		: base()
	{
		string objPath = "GMPrefabs/Microgame_phone/Toothbrush";
		_gameObject = (GameObject)UnityEngine.Object.Instantiate(PrefabManager.GetInstance().GetPrefab(objPath));
		_gameObject.name = "Toothbrush";
		_uiType = UI_Type.MG_TOOTHBRUSH;
	}

	public override void Initialize()
	{
		InitializeBase();
		
		// The object is activated briefly because GetComponentInChildren without includeInactive
		// skips inactive objects; it is hidden again afterwards.
		_gameObject.SetActive(true);
		_toothbrushStage = _gameObject.GetComponentInChildren<ToothbrushStage>();
		_toothbrushStage.SetMainWindow(this);
		_toothbrushStage.Initialize();
		_gameObject.SetActive(false);
	}

	public override void SetupMobileScaling()
	{
		if (!AppManager.GetInstance().IsPhone())
		{
			float scale = GlobalVariables.MICROGAME_SCALE_INCREASE;
			_gameObject.transform.localScale = new Vector3(scale, scale, 1);
		}
	}

	public override void SetupMicrogame_Test (int testLevel)
	{
		_testMode = true;
		_gameObject.SetActive (true);
		
		SetupBase(INSTRUCTION_TEXT, null);
		_toothbrushStage.Setup_Test(testLevel);
	}
	
	public override void SetupMicrogame(Station station)
	{
		_station = station;
		
		SetupBase(INSTRUCTION_TEXT, station);
		_toothbrushStage.Setup(station._zombie);
	}

	public override void Shown()
	{
		ShownBase();
		
		// The timer starts from the level's time, so setup must run before Shown.
		float time = _toothbrushStage.GetGameTime();
		_timer.StartTimer(time);

		_toothbrushStage.SetStains();
		_toothbrushStage.SetDragArrow();
		
		SetCustomCursor(CursorType.DRAG);
	}

	public override void AssignButtonFunctions()
	{
		
	}
	public void AssignSpriteFunctions()
	{
		
	}

	public override bool MouseUp(float x, float y)
	{
		if(!_paused)
		{
			// The stage's result is ignored; the base window decides the return value.
			_toothbrushStage.MouseUp(x, y);
		}
		return base.MouseUp (x,y);
	}
	
	public override void MouseMove (float x, float y)
	{
		if(_paused)
		{
			return;
		}

		_toothbrushStage.MouseMove(x, y);
		base.MouseMove (x,y);
	}
	
	public override bool MouseDown(float x, float y)
	{		
		if(!_paused)
		{
			_toothbrushStage.MouseDown(x, y);
		}

		return base.MouseDown(x,y);
	}
	
	public override void Destroy()
	{
		UnityEngine.Object.Destroy(_gameObject);
	}
}
