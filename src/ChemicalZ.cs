/*
 * Hosts the ChemicalZ pipe microgame window: it loads its prefab, prepares every ChemicalZGrid
 * found under it, and at setup makes the grid that accepts the level the active one. Showing the
 * window starts the timer from that grid's game time, and mouse input goes to the active grid
 * while the game is not paused.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChemicalZ : MicrogamesWindow
{
    private const string INSTRUCTION_TEXT = "MICROGAME_CHEMICALZ";
    private List<ChemicalZGrid> _gridList;
    private ChemicalZGrid _chemZGrid;

    public ChemicalZ()
    {
        string path = "GMPrefabs/Microgame_phone/ChemicalZ";
        _gameObject = (GameObject)MonoBehaviour.Instantiate(PrefabManager.GetInstance().GetPrefab(path));
        _gameObject.name = "ChemicalZ";
        _uiType = UI_Type.MG_CHEMICALZ;
    }

    public override void Initialize()
    {
        InitializeBase();

        _gridList = new List<ChemicalZGrid>();
        // Inactive grids are included, so every grid in the prefab is prepared and kept.
        ChemicalZGrid[] grids = _gameObject.GetComponentsInChildren<ChemicalZGrid>(true);
        foreach (ChemicalZGrid grid in grids)
        {
            grid.Initialize();
            grid.SetMainWindow(this);
            _gridList.Add(grid);
        }
    }

    public override void SetupMobileScaling()
    {
        if (!AppManager.GetInstance().IsPhone())
        {
            // On larger screens the window is scaled up on x and y, with z left at 1.
            float scale = GlobalVariables.MICROGAME_SCALE_INCREASE;
            _gameObject.transform.localScale = new Vector3(scale, scale, 1f);
        }
    }

    //Used to setup thre microgame without a station
    public override void SetupMicrogame_Test(int testLevel)
    {
        _testMode = true;

        _gameObject.SetActive(true);
        SetupBase(INSTRUCTION_TEXT, null);
        foreach (ChemicalZGrid grid in _gridList)
        {
            if (grid.Setup_Test(testLevel))
            {
                _chemZGrid = grid;
            }
        }
    }

    //Used by the normal flow to setup microgame with a setup
    public override void SetupMicrogame(Station station)
    {
        _station = station;

        SetupBase(INSTRUCTION_TEXT, station);

        // Each grid is offered the station's zombie; if more than one accepts, the last one to
        // return true becomes the active grid.
        foreach (ChemicalZGrid grid in _gridList)
        {
            if (grid.Setup(_station._zombie))
            {
                _chemZGrid = grid;
            }
        }
    }

    public override void Shown()
    {
        ShownBase();

        _chemZGrid.RefreshHitBoxes();

        float gameTime = _chemZGrid.GetGameTime();

        if(_hasTutorial)
        {
            // For example, a grid time of 8 becomes 80 when a tutorial is showing.
            gameTime *= 10; //Give it plenty of time
        }

        _timer.StartTimer(gameTime);
    }

    public override void AssignButtonFunctions()
    {
    }

    public void AssignSpriteFunctions()
    {
    }

    //Passes the input to the grid unless paused
    public override bool MouseUp(float x, float y)
    {
        if (!_paused)
        {
            _chemZGrid.MouseUp(x, y);
        }

        return base.MouseUp(x, y);
    }

    //Called when cursor is moving
    public override void MouseMove(float x, float y)
    {
        // Unlike MouseUp and MouseDown, a move while paused also skips the base handler.
        if (_paused)
        {
            return;
        }

        _chemZGrid.MouseMove(x, y);

        base.MouseMove(x, y);
    }

    //Passes the input to the grid unless paused
    public override bool MouseDown(float x, float y)
    {
        if (!_paused)
        {
            _chemZGrid.MouseDown(x, y);
        }

        return base.MouseDown(x, y);
    }

    //Destroys the microgame
    public override void Destroy()
    {
        UnityEngine.Object.Destroy(_gameObject);
    }

}
