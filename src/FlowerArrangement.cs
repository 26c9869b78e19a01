/*
 * Wraps the flower-arrangement microgame in the shared microgame window. The constructor
 * instantiates the prefab. Initialize finds the FlowerBoquet child and links it back to this
 * window. The setup methods load level data into the bouquet, either from a test level or from the
 * station zombie's current activity. Shown starts the window timer with the duration taken from
 * that loaded data, so a setup call has to come before Shown. Pointer input reaches the bouquet
 * only while the window is not paused.
 */
using UnityEngine;

public class FlowerArrangement : MicrogamesWindow
{
    private const string INSTRUCTION_TEXT = "MICROGAME_FLOWER";

    private FlowerBoquet _flowerBoquet;

    public FlowerArrangement()
    {
        string fastCityPresent = "GMPrefabs/Microgame_phone/FlowerArrangement";
        _gameObject = (GameObject)(Object.Instantiate(PrefabManager.GetInstance().GetPrefab(fastCityPresent)));
        _gameObject.name = "FlowerArrangement";
        _uiType = UI_Type.MG_FLOWER;
    }

    public override void Initialize()
    {        
        _flowerBoquet = _gameObject.GetComponentInChildren<FlowerBoquet>();
        // The bouquet keeps this window so it can read its end flag during input and report a win
        // through it.
        _flowerBoquet.SetMainWindow(this);
        _flowerBoquet.Initialize();

        InitializeBase();
    }

    public override void SetupMobileScaling()
    {
        // Only non-phone devices get the enlarged scale; on phones the prefab keeps its own scale.
        if (!AppManager.GetInstance().IsPhone()) {
            float mgScaleIncrease = GlobalVariables.MICROGAME_SCALE_INCREASE;
            _gameObject.transform.localScale = new Vector3(mgScaleIncrease, mgScaleIncrease, 1f);
        }
    }

    public override void SetupMicrogame_Test(int testLevel)
    {
        _testMode = true;
        _gameObject.SetActive(true);                
        SetupBase(INSTRUCTION_TEXT, null);
        _flowerBoquet.Setup_Test(testLevel);
    }

    public override void SetupMicrogame(Station station) {
        _station = station;    
        SetupBase(INSTRUCTION_TEXT, station);
        _flowerBoquet.Setup(_station._zombie);
    }

    public override void AssignButtonFunctions() {}

    public override void Destroy() {}

    public override void Shown()
    {
        ShownBase();
        _flowerBoquet.Shown();

        // Start the timer (need flowerData values)
        float time = _flowerBoquet.GameTime;
        _timer.StartTimer(time);
    }

    public override bool MouseUp(float x, float y)
    {
        if (!_paused) {
            _flowerBoquet.MouseUp(x, y);
        }

        return base.MouseUp(x, y);
    }

    public override void MouseMove(float x, float y)
    {
        // Unlike MouseDown and MouseUp, a paused move also skips the base handler.
        if (_paused) {
            return;
        }            

        _flowerBoquet.MouseMove(x, y);
        base.MouseMove(x, y);
    }

    public override bool MouseDown(float x, float y)
    {
        if (!_paused) {
            _flowerBoquet.MouseDown(x, y);
        }

        return base.MouseDown(x, y);
    }
}
