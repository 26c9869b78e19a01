/*
 * Hosts the makeup microgame as a window: it builds the game object from a prefab, hands itself to
 * the MakeupFace component as its owner, and forwards setup, show and pointer events to it while
 * the base class handles the tutorial, timer and input layers.
 */
using UnityEngine;

public class MakeupGame : MicrogamesWindow
{
	private const string INSTRUCTION_TEXT = "MICROGAME_MAKEUP";

	//compositions
	private MakeupFace _makeupFace;

	public MakeupGame()
	{
        string prefabPath = "GMPrefabs/Microgame_phone/MakeupGame";
        // The shared static collection path is set here, before any face or menu item builds a
        // sprite name from it.
        MakeupFaceItem.COLLECTION_NAME = "SpriteCollections/microgames_phone/makeup_phone";
       
         
		GameObject prefab = PrefabManager.GetInstance().GetPrefab(prefabPath);
		_gameObject = (GameObject)GameObject.Instantiate(prefab);
		_gameObject.name = "MakeupGame";

		_uiType = UI_Type.MG_MAKEUP;
	}

	public override void Initialize()
	{
		_makeupFace = _gameObject.GetComponentInChildren<MakeupFace>();
		_makeupFace.SetMainWindow(this);
		_makeupFace.Initialize();

		// InitializeBase runs last because it deactivates the game object, and that must come
		// after the face component has been found and initialized.
		InitializeBase();
	}

	public override void SetupMobileScaling()
	{
        if(AppManager.GetInstance().IsPhone() == false)
        {
            float scale = GlobalVariables.MICROGAME_SCALE_INCREASE;
            _gameObject.transform.localScale = new Vector3(scale, scale, 1);
        }
	}

	public override void SetupMicrogame_Test(int testLevel)
	{
		_testMode = true;
		_gameObject.SetActive(true);
		SetupBase(INSTRUCTION_TEXT, null);

		_makeupFace.Setup_Test(testLevel);
	}

	public override void SetupMicrogame(Station station)
	{
		_station = station;

		SetupBase(INSTRUCTION_TEXT, station);

		_makeupFace.Setup(_station._zombie);
	}

	public override void AssignButtonFunctions()
	{

	}

	public override void Destroy()
	{
	}

	public override void Shown()
	{
		ShownBase();
		_makeupFace.Shown();
		float time = _makeupFace.GetGameTime();
		// The countdown length comes from the round data loaded during setup, so Shown must follow
		// a setup call.
		_timer.StartTimer(time);
	}

	public override bool MouseDown(float x, float y)
	{
		if (!_paused)
		{
			_makeupFace.MouseDown(x, y);
		}

		return base.MouseDown(x, y);
	}

	public override void MouseMove(float x, float y)
	{
		if (_paused)
			return;

		_makeupFace.MouseMove(x, y);
		base.MouseMove(x, y);
	}

	public override bool MouseUp(float x, float y)
	{
		if (!_paused)
			_makeupFace.MouseUp(x, y);

		return base.MouseUp(x, y);
	}
}
