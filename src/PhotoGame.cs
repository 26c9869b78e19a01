/*
 * Wraps a PhotoBooth in a microgame window. The constructor instantiates the photo prefab, and
 * Initialize hands the window to the booth so the booth can report a win or loss, then runs the
 * base setup. The setup methods configure the base with the instruction key and then the booth.
 * Shown starts the booth before starting the window timer with the booth's game time, and mouse
 * input goes to the booth unless paused.
 */
using UnityEngine;
using System;

public class PhotoGame : MicrogamesWindow
{
	private const string INSTRUCTION_TEXT = "MICROGAME_PHOTO";

	private PhotoBooth _photoBooth;
	
	public PhotoGame() 
	{
		string objPath = "GMPrefabs/Microgame_phone/PhotoGame";
		_gameObject = (GameObject)UnityEngine.Object.Instantiate (PrefabManager.GetInstance().GetPrefab(objPath));
		_gameObject.name = "PhotoGame";
		_uiType = UI_Type.MG_PHOTO;
	}

	public override void Initialize()
	{
		_photoBooth = _gameObject.GetComponentInChildren<PhotoBooth>();
		_photoBooth.Initialize(this);

		InitializeBase();
	}

	public override void SetupMobileScaling()
	{
		// Enlarges the whole game only when not running on a phone.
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
		_photoBooth.Setup_Test(testLevel);
	}
	
	public override void SetupMicrogame(Station station)
	{
		_station = station;

		SetupBase(INSTRUCTION_TEXT, station);
		_photoBooth.Setup(_station._zombie);
	}

	public override void Shown()
	{
		ShownBase();

		_photoBooth.Shown();

		// The round length comes from the photo data loaded during setup, so setup must run before
		// Shown.
		float time = _photoBooth.GameTime;
		_timer.StartTimer(time);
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
			// The booth's result is ignored; the return value always comes from the base window.
			_photoBooth.MouseUp(x, y);
		}
		return base.MouseUp (x,y);
	}

	public override void MouseMove (float x, float y)
	{
		if(_paused)
		{
			return;
		}
		
		_photoBooth.MouseMove(x, y);
		base.MouseMove (x,y);
	}
	
	public override bool MouseDown(float x, float y)
	{		
		if(!_paused)
		{
			_photoBooth.MouseDown(x, y);
		}
		
		return base.MouseDown(x,y);
	}
	
	public override void Destroy()
	{
		UnityEngine.Object.Destroy(_gameObject);
	}
}
