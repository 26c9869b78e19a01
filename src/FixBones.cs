/*
 * Wraps the bone-fixing microgame as a microgames window: the constructor instantiates the phone
 * prefab, Initialize binds the FixBonesPanel found under it, and the setup methods pass either a
 * test level or the station's zombie to that panel. Shown starts the timer with the level's game
 * time, and the mouse handlers forward input to the panel while not paused before falling through
 * to the base window.
 */
using UnityEngine;

public class FixBones : MicrogamesWindow
{
	private const string INSTRUCTION_TEXT = "MICROGAME_BONES";
	
	private FixBonesPanel panel;
	
	public FixBones()
	{
		// Phone Specific path
		string path = "GMPrefabs/Microgame_phone/FixBones";
		_gameObject = (GameObject)MonoBehaviour.Instantiate(PrefabManager.GetInstance().GetPrefab(path));
		_gameObject.name = "FixBones";
		_uiType = UI_Type.MG_BONES;
	}

	public override void Initialize()
	{
		panel = _gameObject.GetComponentInChildren<FixBonesPanel>();
		panel.Initialize( this );
		
		InitializeBase();
	}
	
	override public void SetupMobileScaling()
	{
		if(!AppManager.GetInstance().IsPhone())
		{
			float scale = GlobalVariables.MICROGAME_SCALE_INCREASE;
			_gameObject.transform.localScale = new Vector3(scale, scale, 1);
		}
	}
	
	public override void SetupMicrogame_Test(int testLevel)
	{
		_testMode = true;
		_gameObject.SetActive(true);
		
		SetupBase( INSTRUCTION_TEXT, null );
		panel.Setup_Test( testLevel );
	}
	
	public override void SetupMicrogame(Station station)
	{
		_station = station;
		SetupBase( INSTRUCTION_TEXT, station );
		
		panel.Setup( _station._zombie );
	}
	
	public override void Shown()
	{
		ShownBase();
		panel.Shown();

		// Get Data from window
		float time = panel.GetGameTime();
		if( _hasTutorial )
		{
			// With a tutorial the limit is ten times longer, for example 5 seconds becomes 50.
			time *= 10;
		}
		_timer.StartTimer( time );
	}

	public override bool MouseDown(float x, float y )
	{
		if(!_paused)
			panel.MouseDown( x, y );
		
		// The panel's result is ignored; the return value comes from the base window.
		return base.MouseDown( x, y );
	}

	public override void MouseMove(float x, float y )
	{
		if(_paused)
			return;

		panel.MouseMove( x, y );
		
		base.MouseMove( x, y );
	}

	public override bool MouseUp(float x, float y )
	{
		if(!_paused)
			panel.MouseUp( x, y );
		
		return base.MouseUp( x, y );
	}
	
	public override void AssignButtonFunctions()
	{
	}
	
	public override void Destroy()
	{
		Object.Destroy(_gameObject);	
	}
}
