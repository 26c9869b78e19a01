/// <summary>
/// Map update state for a focused town: Start must run before Update, because it fetches the
/// WorldMapManager instance that receives every frame and mouse event through its focused-town
/// handlers, and presses and releases return false.
/// </summary>
public class MapFocusedState : MapUpdateState
{
	private WorldMapManager _worldMapManager;

	public void Start()
	{
		if (_worldMapManager == null)
		{
			_worldMapManager = WorldMapManager.GetInstance();
		}
	}

	public void Update()
	{
		_worldMapManager.Update();
	}

	public bool MouseDown(float x, float y)
	{
		_worldMapManager.MouseDownFocusedTown(x, y);
		return false;
	}

	public bool MouseUp(float x, float y)
	{
		_worldMapManager.MouseUpFocusedTown(x, y);
		return false;
	}

	public void MouseMove(float x, float y)
	{
		_worldMapManager.MouseMoveFocusedTown(x, y);
	}

	public void Destroy()
	{
		_worldMapManager = null;
	}
}
