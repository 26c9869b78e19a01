/// <summary>
/// Default world map state: forwards frames and mouse input to the WorldMapManager fetched in
/// Start, ignores town input while an unlocked town is shown, and on a completed town click raises
/// _townClickedEvent and plays the click sound.
/// </summary>
public class MapNormalState : MapUpdateState
{
	public delegate void TownClickedEvent();

	private WorldMapManager _worldMapManager;

	public TownClickedEvent _townClickedEvent;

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
		// The press is reported as handled even when it is skipped.
		if (_worldMapManager.IfShowingUnlockedTown())
		{
			return true;
		}
		_worldMapManager.MouseDownTowns(x, y);
		return true;
	}

	public bool MouseUp(float x, float y)
	{
		if (_worldMapManager.IfShowingUnlockedTown())
		{
			return false;
		}
		if (_worldMapManager.MouseUpTowns(x, y))
		{
			if (_townClickedEvent != null)
			{
				_townClickedEvent();
			}
			AppManager.GetInstance().PlaySFX("button_click", false);
		}
		return false;
	}

	public void MouseMove(float x, float y)
	{
		if (!_worldMapManager.IfShowingUnlockedTown())
		{
			_worldMapManager.MouseMoveTowns(x, y);
		}
	}

	public void Destroy()
	{
		_worldMapManager = null;
	}
}
