using UnityEngine;
using Application = UnityEngine.Application;
using Debug = UnityEngine.Debug;
using System.Collections.Generic;
using System.Diagnostics;
using Utilities;

#if UNITY_EDITOR
using UnityEditor;
#endif


public class SplashScene : MonoBehaviour
{
    [SerializeField]
    private BlackSidePost sideposts;
    [SerializeField]
    private FacebookObjectAdapter fbAdapter;

    private GameObject _parent;
    private BlackFadeState _splashState;
    private float _splashTime;
    private float _timer;
    
    private List<GMSprite> _sprites = new List<GMSprite>();
    private int _focusedSprite;

    private bool _haltSplashScreen = false;

    private bool _initialized;
    void Awake()
    {
        _initialized = false;

        AppManager appInstance = AppManager.GetInstance();
        Language.CurrentLanguage();
        DontDestroyOnLoad(fbAdapter.gameObject);
    }

    void Initialize()
    {
        _initialized = true;

        // Determine device, and set posts on or off.
        DeviceData device = AppManager.GetInstance().GetDeviceData();
        if (device != null)
        {
            if (sideposts != null && device.Type != DeviceType.GENERIC)
            {
                sideposts.gameObject.SetActive(false);
            }
        }

        LevelManager.GetInstance()._currentScene = SceneType.MAINMENU;
        VelrivexAndroidHook hook = VelrivexAndroidHook.GetInstance();
        
        hook.SyncPackageFull();

        AppManager.GetInstance().PrepareCameraForScene();
        
        _parent = Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/Splash")) as GameObject;
        
        float ratio = AppManager.GetInstance().GetDeviceResolution().y /768f;
        float aspect =  (AppManager.GetInstance().GetDeviceResolution().x )/ (1024f * ratio);

        if(GlobalVariables.DEVICE_SCREEN_RESOLUTION.y < 540f)
        {
            aspect = 1.1f;
        }
        
        for( int i = 1; i <= 2; i ++)
        {
            Transform t = _parent.transform.FindChild("splashsprite"+ i.ToString());
            GMSprite sprite = t.gameObject.GetComponent<GMSprite>();
            sprite.SetAlpha( 0);
            sprite.transform.localScale = new Vector3(aspect,aspect,1);
            _sprites.Add(sprite);
        }
        
        _splashTime = 0.6f;
        _timer = 0;
        _focusedSprite = 0;
        _splashState = BlackFadeState.HIDDEN;
    }

    public void ResumeSplashScreen()
    {
        _haltSplashScreen = false;
    }

    int CountOtherGM2()
    {
        Process currentProcess = Process.GetCurrentProcess();
        
        Process[] allProcesses = Process.GetProcesses();

        int goodInstances = 0;

        for (int i = 0; i < allProcesses.Length; i++)
        {
            string name = string.Empty;
            bool passed = true;

            try
            {
                name = allProcesses[i].ProcessName;
            }
            catch (System.InvalidOperationException)
            {
                passed = false;
            }

            if (passed)
            {

                if (name == currentProcess.ProcessName)
                {
                    goodInstances++;
                }
            }
        }
        
        return goodInstances;
    }
    
    void Update()
    {
        if (!_initialized)
        {
            Initialize();
        }
        else
        {
            if (_haltSplashScreen)
            {
                Debug.Log("Splash screen halted");
                return;
            }

            if (Input.GetMouseButtonUp(0) && GlobalVariables.ALLOW_CHEATS)
            {
                _timer = 0;
                
                if (_focusedSprite < _sprites.Count)
                {
                    _sprites[_focusedSprite].SetVisible(false);
                }
                
                _focusedSprite += 1;
                
                _splashState = BlackFadeState.HIDDEN;
            }

            if (_splashState == BlackFadeState.HIDDEN)
            {
                if (_focusedSprite >= _sprites.Count)
                {
                    CutSceneManager.GetInstance().SetCutScene("Intro");
                    Application.LoadLevel("CutScene");
                    return;
                }

                _splashState = BlackFadeState.FADING_IN;
                _timer = 0;
                _sprites[_focusedSprite].SetAlpha(_timer / _splashTime);
            }
            else if (_splashState == BlackFadeState.FADING_IN)
            {
                _timer += Time.deltaTime;
                if (_timer >= _splashTime)
                {
                    _timer = _splashTime * 2;
                    _splashState = BlackFadeState.SHOWN;
                    _sprites[_focusedSprite].SetAlpha(1f);
                }
                else
                {
                    _sprites[_focusedSprite].SetAlpha(_timer / _splashTime);
                }
            }
            else if (_splashState == BlackFadeState.SHOWN)
            {
                _timer -= Time.deltaTime;
                if (_timer <= 0)
                {
                    _splashState = BlackFadeState.FADING_OUT;
                    _timer = _splashTime;
                }
            }
            else if (_splashState == BlackFadeState.FADING_OUT)
            {
                _timer -= Time.deltaTime;
                if (_timer <= 0)
                {
                    _timer = 0;

                    _sprites[_focusedSprite].SetVisible(false);
                    
                    _focusedSprite += 1;
                    
                    _splashState = BlackFadeState.HIDDEN;
                }
                else
                {
                    _sprites[_focusedSprite].SetAlpha(_timer / _splashTime);
                }
            }
        }
    }
}
