/*
 * A MicrogamesWindow that loads the feeding prefab, connects its FeedingGamePlate, finds an
 * optional cover sprite, and passes mouse input to the plate while the game is not paused. Shown
 * starts the timer and hides the cover.
 */
using UnityEngine;

public class FeedingGame : MicrogamesWindow {
	
	private FeedingGamePlate _feedingPlate;
	private GMSprite _cover;
	
	private const string INSTRUCTION_TEXT = "MICROGAME_FOOD";
	
	public FeedingGame()
	{
		string prefabString = "GMPrefabs/Microgame_phone/FeedingGame";
		
		_gameObject = (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab(prefabString));
		
		_gameObject.name = "FeedingGame";
		_uiType = UI_Type.MG_FEEDING;
	}
	
	public override void Initialize()
	{
		_feedingPlate = _gameObject.GetComponentInChildren<FeedingGamePlate>();
		_feedingPlate.SetMainWindow(this);
		_feedingPlate.Initialize();
		// Inactive objects are searched too. The first one named "cover" supplies the sprite
		// through GetComponentInChildren, which can also return a sprite on that object itself.
		GMSpriteObject[] sprObjs = _gameObject.GetComponentsInChildren<GMSpriteObject>(true);
		foreach(GMSpriteObject child in sprObjs)
		{
			if (child.name == "cover")
			{
				_cover = child.GetComponentInChildren<GMSprite>();
				break;
			}
		}
		InitializeBase();
	}
	
	public override void SetupMobileScaling()
	{
		if(!AppManager.GetInstance().IsPhone()){
			float scale = GlobalVariables.MICROGAME_SCALE_INCREASE;
			_gameObject.transform.localScale = new Vector3(scale, scale, 1);
		}
	}
	
	public override void SetupMicrogame_Test(int testLevel)
	{
		_testMode = true;
		_gameObject.SetActive(true);
		SetupBase(INSTRUCTION_TEXT, null);
		_feedingPlate.Setup_Test(testLevel);
	}
	
	public override void SetupMicrogame(Station station)
	{
		_station = station;
		SetupBase(INSTRUCTION_TEXT, station);
		_feedingPlate.Setup(_station._zombie);
		
	}
	
	public override void AssignButtonFunctions () {
	}
	
	public override void Destroy(){
	}
		
	public override void Shown()
	{
		ShownBase();
		
		_feedingPlate.Show();
		float time = _feedingPlate.GetGameTime();
		if (_hasTutorial)
		{
			// With a tutorial the time limit is ten times longer, so a level time of 4 becomes 40.
			time *= 10.0f;
		}
		_timer.StartTimer(time);
		
		// The cover is optional, so a prefab with no "cover" object skips this step.
		if (_cover != null){
			_cover.SetVisible(false);
		}
	}
	
	public override bool MouseDown(float x, float y)
	{
		// The plate's result is ignored, and the base class always gets the event, even while
		// paused.
		if(!_paused)
			_feedingPlate.MouseDown(x,y);
		return base.MouseDown(x,y);
	}
	
	public override void MouseMove(float x, float y)
	{	
		if(_paused) return;
		_feedingPlate.MouseMove(x,y);
		base.MouseMove(x,y);
	}
	
	public override bool MouseUp(float x, float y)
	{
		if(!_paused)
			_feedingPlate.MouseUp(x,y);
		return base.MouseUp(x,y);
	}
}
