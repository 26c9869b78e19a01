/*
 * A MicrogamesWindow that loads the cleansing prefab, connects its CleansingCorpse to the shared
 * window base, and passes mouse input on while the game is not paused. Shown starts the timer from
 * the level's game time.
 */
using UnityEngine;

public class CleansingGame : MicrogamesWindow {

	private CleansingCorpse _corpse;
	
	private const string INSTRUCTION_TEXT = "MICROGAME_CLEAN";
	
	public CleansingGame ()
	{
		string prefabName = ("GMPrefabs/Microgame_phone/CleansingGame");
		
		_gameObject = (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab(prefabName));
		_gameObject.name = "CleansingGame";
		
		_uiType = UI_Type.MG_CLEANSING;
	}
	
	public override void Initialize ()
	{
		_corpse = _gameObject.GetComponentInChildren<CleansingCorpse>();
		// The corpse needs its parent window before its own Initialize runs, because later calls
		// use that window.
		_corpse.SetParentWindow(this);
		_corpse.Initialize();
		
		InitializeBase ();
	}
	
	public override void SetupMobileScaling ()
	{
		if(!AppManager.GetInstance().IsPhone()){
			float scale = GlobalVariables.MICROGAME_SCALE_INCREASE;
			_gameObject.transform.localScale = new Vector3(scale, scale, 1);
		}
	}
	
	public override void SetupMicrogame_Test (int testLevel)
	{
		_testMode = true;
		
		_gameObject.SetActive(true);
		SetupBase(INSTRUCTION_TEXT, null);
		
		_corpse.Setup_Test(testLevel);
	}
	
	public override void SetupMicrogame (Station station)
	{
		_station = station;
		
		SetupBase(INSTRUCTION_TEXT, _station);
		
		_corpse.Setup(_station._zombie);
	}
	
	public override void AssignButtonFunctions ()
	{
	}

	
	public override void Destroy ()
	{
	}
	
	public override void Shown ()
	{
		ShownBase ();
		
		_corpse.Show();
		
		float time = _corpse.GetGameTime();
		if (_hasTutorial)
		{
			// With a tutorial the time limit is ten times longer, so a level time of 5 becomes 50.
			time *= 10.0f;
		}
		_timer.StartTimer(time);
	}
	
	public override bool MouseDown (float x, float y)
	{
		// The corpse's result is ignored, and the base class always gets the event, paused or not.
		if(!_paused)
			_corpse.MouseDown(x, y);
		return base.MouseDown (x, y);
	}
	
	public override void MouseMove (float x, float y)
	{
		if(_paused) return;

		_corpse.MouseMove(x, y);
		base.MouseMove (x, y);
	}
	
	public override bool MouseUp (float x, float y)
	{
		if(!_paused)
			_corpse.MouseUp(x, y);
		return base.MouseUp (x, y);
	}
}
