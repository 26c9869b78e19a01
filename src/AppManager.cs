/*
 * Central singleton that builds the app's persistent runtime objects and forwards sound, options,
 * purchase and device queries to them. The first GetInstance call runs the constructor. It checks
 * save files for corruption, creates a root object that survives scene loads with sound, screen
 * and extern-listener children, loads options, and starts the Android hook. The sound calls need
 * the sound manager and the volume methods share the options data. The volume methods keep a
 * temporary pair of volumes for live preview and a committed pair that is saved. Camera and UI
 * offsets are derived from the current device profile against a PC base profile.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class AppManager
{
	/// <summary>
	/// Root object for the sound, screen and extern-listener children; DontDestroyOnLoad on it
	/// keeps them across scene loads.
	/// </summary>
	private GameObject _applicationObject;
	private DeviceData _deviceData;
	/// <summary>
	/// PC profile used as the reference layout in PrepareCameraForScene; it is only assigned by
	/// SetupDeviceData.
	/// </summary>
	private DeviceData _baseDeviceData;
	private SoundManager _soundManager;
	private ScreenManager _screenManager;
	private OptionsData _optionsData;
	private ExternListener _externListener;
	/// <summary>
	/// Filled from CorruptDataChecker.corruptList during construction.
	/// </summary>
	public List<string> _corruptedFiles;
	public bool _mainFileCorrupted;

	private AppManager()
	{
		if(_applicationObject == null) {
			
			Debug.Log("Creating AppManager()");

			// In the editor the device profile is built here; otherwise it is first built by
			// OnApplicationStart further down.
			if(Application.isEditor == true)
			{
				GlobalVariables.DetectDeviceType();
				SetupDeviceData();
			}

// Check for corrupt files
			CorruptDataChecker dataChecker = new CorruptDataChecker();
			dataChecker.CheckFiles();
			_mainFileCorrupted = dataChecker.mainFileCorrupted;
			_corruptedFiles = dataChecker.corruptList;

// Create Application Object
			_applicationObject = new GameObject("ApplicationObject");
			GameObject.DontDestroyOnLoad(_applicationObject);

// Create Sound Manager
			GameObject soundObject = new GameObject("SoundManager");
			soundObject.transform.parent = _applicationObject.transform;
			_soundManager = soundObject.AddComponent<SoundManager>();

// Create Screen Manager
			GameObject screenObject = new GameObject("ScreenManager");
			screenObject.transform.parent = _applicationObject.transform;
			_screenManager = screenObject.AddComponent<ScreenManager>();

			// Options must exist before SinglesReset, which loads them.
			_optionsData = new OptionsData();
			SinglesReset();

// Create Intern Extern Listener
			GameObject externObject = new GameObject("ExternListener");
			externObject.transform.parent = _applicationObject.transform;
			_externListener = externObject.AddComponent<ExternListener>();
			// Routes purchase messages from the listener to ProcessInAppMessage on this instance.
			_externListener._processInAppMessage = ProcessInAppMessage;

// Initialize the Android hook
			Debug.Log("Init Android Hook");
			VelrivexAndroidHook.GetInstance().Init();

			// Runs after the hook's Init. It builds the device profile again and fires
			// _startSplashScreen if one is set, otherwise it logs a warning.
			OnApplicationStart("android");
			VelrivexAndroidHook.GetInstance().InitFlurry();
		}
		else
		{
			_optionsData = new OptionsData();
			SinglesReset();
		}
				
	}
	
	private static AppManager SINGLE_INSTANCE = null;

	/// <summary>
	/// Creates the instance on the first call and returns the same one afterwards.
	/// </summary>
	public static AppManager GetInstance()
	{
		if (SINGLE_INSTANCE == null)
        {
			SINGLE_INSTANCE = new AppManager();
        }
        return SINGLE_INSTANCE;
	}

	public void SinglesReset()
	{
		// ----- Load Options Data -----
		_optionsData.LoadData();
	}

	public bool GetCheatKey(string code)
	{
		return _screenManager.GetCheatKey(code);
	}	

	public bool UseEffects
	{
		get {return _optionsData.UseVFX;}
		set
		{
			_optionsData.UseVFX = value;
		}
	}

	public bool UseBGM
	{
		get {return _optionsData.UseBGM;}
		set
		{
			_optionsData.UseBGM = value;
		}
	}

	public bool UseSFX
	{
		get {return _optionsData.UseSFX;}
		set
		{
			_optionsData.UseSFX = value;
		}
	}

	/// <summary>
	/// The getter reads the temporary (preview) volume while the setter writes the committed one,
	/// so a set is not seen by get until ClearTempVolume copies it back.
	/// </summary>
	public float BGMVolume
	{
		get { return _optionsData.TempBGMVolume; }
		set
		{
			_optionsData.BGMVolume = value;
		}
	}

	public float SFXVolume
	{
		get { return _optionsData.TempSFXVolume; }
		set
		{
			_optionsData.SFXVolume = value;
		}
	}

	public bool Purchased {
		get {
			return _optionsData.Purchased;
		}
	}

	public void SetAsPurchased() {
		Debug.Log("Setting as purchased");
		_optionsData.SetAsPurchased();
	}

	public void ResetPurchase() {
		_optionsData.ResetPurchase();
	}

	public void LoadOptionsData()
	{
		_optionsData.LoadData();
	}

	public void SaveOptionsData()
	{
		_optionsData.SaveData();
	}

	public bool HasSoundManger()
	{
		return _soundManager != null;
	}

	public void PlayBGM(string bgm, bool loop)
	{
		_soundManager.PlayBGM(bgm,loop);
	}

	public void PlaySFX(string sfx, bool loop = false)
	{
		_soundManager.PlaySFX(sfx,loop);
	}

	public void StopSFX(string sfx)
	{
		_soundManager.StopSFX(sfx);
	}

	public void StopAllSFX()
	{
		_soundManager.StopAllSFX();
	}

	public void StopAllSounds()
	{
		_soundManager.StopAllSounds();
	}

	/// <summary>
	/// Pushes the temporary volume (through the BGMVolume getter) to the sound manager, and only
	/// while music is enabled.
	/// </summary>
	public void UpdateBGMVolume()
	{
		if(_optionsData.UseBGM == true)
		{
			_soundManager.SetVolumeBGM(BGMVolume);
		}
	}

	public void UpdateSFXVolume()
	{
		if(_optionsData.UseSFX == true)
		{
			_soundManager.SetVolumeSFX(SFXVolume);
		}
	}

	/// <summary>
	/// Stores the preview volume even when music is off, so turning it on later with ToggleBGM uses
	/// this value.
	/// </summary>
	public void SetTemporaryBGMVolume(float volume)
	{
		if(_optionsData.UseBGM == true)
		{
			_soundManager.SetVolumeBGM(volume);
		}
		_optionsData.TempBGMVolume = volume;
	}

	public void SetTemporarySFXVolume(float volume)
	{
		if(_optionsData.UseSFX == true)
		{
			_soundManager.SetVolumeSFX(volume);
		}
		_optionsData.TempSFXVolume = volume;
	}

	/// <summary>
	/// Changes the flag and the audible volume but does not save; a disabled channel is set to
	/// volume 0.
	/// </summary>
	public void ToggleBGM(bool useBGM)
	{
		_optionsData.UseBGM = useBGM;

		if(useBGM == true)
		{
			_soundManager.SetVolumeBGM(_optionsData.TempBGMVolume);
		}
		else
		{
			_soundManager.SetVolumeBGM(0.0f);
		}
	}

	public void ToggleSFX(bool useSFX)
	{
		_optionsData.UseSFX = useSFX;

		if(useSFX == true)
		{
			_soundManager.SetVolumeSFX(_optionsData.TempSFXVolume);
		}
		else
		{
			_soundManager.SetVolumeSFX(0.0f);
		}
	}

	/// <summary>
	/// Makes the previewed volumes permanent and writes options to storage.
	/// </summary>
	public void CommitTempVolume()
	{
		_optionsData.BGMVolume = _optionsData.TempBGMVolume;
		_optionsData.SFXVolume = _optionsData.TempSFXVolume;
		_optionsData.SaveData();
	}

	/// <summary>
	/// Discards the preview by restoring the committed volumes and reapplying them to enabled
	/// channels.
	/// </summary>
	public void ClearTempVolume()
	{
		_optionsData.TempBGMVolume = _optionsData.BGMVolume;
		_optionsData.TempSFXVolume = _optionsData.SFXVolume;
		UpdateBGMVolume();
		UpdateSFXVolume();
	}

	/// <summary>
	/// The manager is used only to fetch the profile and is destroyed right after. GlobalVariables
	/// is synced so global layout values match the new profile.
	/// </summary>
	public void SetDeviceData(DeviceType type)
	{
		DeviceDataManager manager = new DeviceDataManager();
		_deviceData = manager.GetDeviceData(type);
		GlobalVariables.SyncWithDeviceData(_deviceData);
		manager.Destroy();
		manager = null;
	}

	/// <summary>
	/// Sets both the PC base profile and the detected current profile, which PrepareCameraForScene
	/// needs together.
	/// </summary>
	private void SetupDeviceData()
	{
		DeviceDataManager manager = new DeviceDataManager();
		_baseDeviceData = manager.GetDeviceData(DeviceType.PC);
		_deviceData = manager.GetCurrentDeviceData();
		_deviceData.AdjustDetailsForAndroid();
		GlobalVariables.SyncWithDeviceData(_deviceData);
		manager.Destroy();
		manager = null;
	}

	public DeviceData GetDeviceData()
	{
		return _deviceData;
	}

	public DeviceData GetBaseDeviceData()
	{
		return _baseDeviceData;
	}

	public bool IsPhone()
	{
		bool phone = false;
		
		if(_deviceData != null)
		{
			phone = _deviceData.IsPhone();
		}
		
		return phone;
	}

	public bool IsAndroid()
	{
		bool android = false;
		
		if(_deviceData != null)
		{
			android = _deviceData.IsAndroid();
		}
		
		return android;
	}

	/// <summary>
	/// With no profile loaded the device is treated as weak.
	/// </summary>
	public bool IsWeakDevice()
	{
		if(_deviceData == null)
		{
			return true;
		}
		return _deviceData.IsWeakDevice();
	}

	private Vector2 GetScreenOffsets()
	{
		if(_deviceData == null)
		{
			return Vector2.zero;
		}
		if(_deviceData.ContainsOffsetScene(LevelManager.GetInstance()._currentScene) == true)
		{
			return _deviceData.ScreenOffset;
		}
		return Vector2.zero;
	}

	/// <summary>
	/// Falls back to 1024x768 when no profile is loaded.
	/// </summary>
	public Vector2 GetDeviceResolution()
	{
		Vector2 resolution = new Vector2(1024.0f, 768.0f);
		if(_deviceData != null)
		{
			resolution = _deviceData.ScreenResolution;
		}
		return resolution;
	}

	/// <summary>
	/// Computes the camera position and size, the mouse offset and the UI shift values (x, y, d,
	/// indicator scales) for the current scene. Scenes listed as offset scenes in the profile use
	/// its stored camera settings. Other scenes are scaled against the PC base height, and GENERIC
	/// devices override the horizontal shift last.
	/// </summary>
	public void PrepareCameraForScene()
	{
		Vector2 offset = Vector2.zero;
		Vector3 cameraPos = new Vector3(0.0f,0.0f,-1000.0f);
		float cameraSize = 1.0f;
		float x = 0.0f;
		float y = 0.0f;
		float d = 0.0f;
		float indicatorX = 1.0f;
		float indicatorY = 1.0f;

		if(_deviceData != null)
		{
			// Both profiles are needed here, so SetupDeviceData must have run first.
			float baseRatio = _baseDeviceData.GetAspectRatio();
			float currentRatio = _deviceData.GetAspectRatio();

			float targetRatio = GlobalVariables.DEVICE_SCREEN_RESOLUTION.x / GlobalVariables.DEVICE_SCREEN_RESOLUTION.y;

			if(_deviceData.ContainsOffsetScene(LevelManager.GetInstance()._currentScene))
			{
				offset = _deviceData.ScreenOffset;
				cameraPos = _deviceData.CameraPosition;
				cameraSize = _deviceData.CameraSize;
				
				if(LevelManager.GetInstance()._currentScene == SceneType.MAP)
				{
					// Halves the camera's y on the map scene, and the mouse offset is moved by the
					// same distance in screen units.
					cameraPos.y = cameraPos.y *= 0.5f;
					offset.y -= ScreenUtils.WorldDistanceToScreen(cameraPos.y);
				}
				if (IsAndroid() && cameraSize != 1f){
					// These steps reduce to DEVICE_SCREEN_RESOLUTION.x * ScreenResolution.y /
					// DEVICE_SCREEN_RESOLUTION.y. For example a 1024x768 profile on a 1280x800
					// screen gives 1228.8, and half of what exceeds ScreenMaintained.x becomes x.
					float fScale = GlobalVariables.DEVICE_SCREEN_RESOLUTION.y / _deviceData.ScreenResolution.y ;
					float fResolutionX = _deviceData.ScreenResolution.x * fScale ;
					float fNormalScale = GlobalVariables.DEVICE_SCREEN_RESOLUTION.x /  fResolutionX;
					float diffWidth = _deviceData.ScreenResolution.x * fNormalScale;
					x = ScreenUtils.ScreenDistanceToWorld((diffWidth - _deviceData.ScreenMaintained.x) / 2) ;
				}else{
					x = ScreenUtils.ScreenDistanceToWorld((_deviceData.ScreenResolution.x - _deviceData.ScreenMaintained.x) / 2);
				}

				y = cameraPos.y + ScreenUtils.ScreenDistanceToWorld((_deviceData.ScreenResolution.y - _deviceData.ScreenMaintained.y) / 2);
				d = ScreenUtils.ScreenDistanceToWorld((_deviceData.ScreenResolution.y - _deviceData.ScreenMaintained.y) / 2) - cameraPos.y;
				indicatorX = _deviceData.ScreenRatio.x;
				indicatorY = _deviceData.ScreenRatio.y;			
			}
			else
			{
				// Scales the device to the base height. A 1136x640 device against a 1024x768 base
				// gives scale 1.2 and r 1363.2, so diffWidth is 169.6 and the mouse offset is
				// -169.6 on x.
				float scale =  _baseDeviceData.ScreenResolution.y / _deviceData.ScreenResolution.y;
				float r = scale * _deviceData.ScreenResolution.x;
				float diffWidth = (r - _baseDeviceData.ScreenResolution.x) / 2;			
				
				indicatorX = scale;
				indicatorY = scale;
				
				// On Android, when the real screen's ratio and height differ from the profile, the
				// real screen resolution replaces the profile in the same calculation.
				if(IsAndroid() && (currentRatio != targetRatio))
				{
					if(_deviceData.ScreenResolution.y != GlobalVariables.DEVICE_SCREEN_RESOLUTION.y)
					{
						scale = _baseDeviceData.ScreenResolution.y / GlobalVariables.DEVICE_SCREEN_RESOLUTION.y;
						r = scale * GlobalVariables.DEVICE_SCREEN_RESOLUTION.x;
						indicatorX = scale;
						indicatorY = scale;
						diffWidth = (r - _baseDeviceData.ScreenResolution.x) / 2;
					}
				}
				
				x = ScreenUtils.ScreenDistanceToWorld(diffWidth);
				offset = new Vector2(-diffWidth,0.0f);
			}
			if(_deviceData.Type == DeviceType.GENERIC)
			{
					
				indicatorX = _deviceData.ScreenRatio.x;
				indicatorY = _deviceData.ScreenRatio.y;
				float widthDiff = _deviceData.ScreenResolution.x - _deviceData.ScreenMaintained.x;
				// When the real height is below the maintained height, the width difference is
				// capped at 220. Widths from 1025 to 1243 on screens shorter than 768 use width -
				// 1024 instead, e.g. 1200 gives 176 and x comes from 88.
				if(GlobalVariables.DEVICE_SCREEN_RESOLUTION.y < _deviceData.ScreenMaintained.y) 
				{
					widthDiff = 220;
					if(_deviceData.ScreenResolution.x > 1024) {
						if(_deviceData.ScreenResolution.x < 1244 && GlobalVariables.DEVICE_SCREEN_RESOLUTION.y < 768) {
							widthDiff = _deviceData.ScreenResolution.x-1024;
						}
					}
				}
				Debug.Log("widthDiff = "+widthDiff);
				x = ScreenUtils.ScreenDistanceToWorld(widthDiff/2f);
				y = 0f;
				d = 0f;
			}
		}
		
		// UI adjustments and mouse offsets are applied before the camera moves, and all three use
		// the values picked above.
		GlobalVariables.SetupUiAdjustmentVariables(x,y,d,indicatorX,indicatorY);
		InputManager.GetInstance().SetMouseOffsets(offset);
		
		Camera.mainCamera.transform.position = cameraPos;
		// Only orthographic cameras take the size.
		if(Camera.mainCamera.isOrthoGraphic == true)
		{
			Camera.mainCamera.orthographicSize = cameraSize;
		}
	} 

	/// <summary>
	/// The listed minigame scenes get the bottom-placed watermark prefab and every other scene gets
	/// the default one.
	/// </summary>
	public void AddVelrivexWatermark() {
		if (LevelManager.GetInstance()._currentScene == SceneType.FUNERARIA
		    || LevelManager.GetInstance()._currentScene == SceneType.STONE_DEFENSE
		    || LevelManager.GetInstance()._currentScene == SceneType.RAIL_DEFENSE
		    || LevelManager.GetInstance()._currentScene == SceneType.PUZZLE
		    || LevelManager.GetInstance()._currentScene == SceneType.WHACK_ZOMBIE
		    || LevelManager.GetInstance()._currentScene == SceneType.WHACK_ZOMBIE_PATTERN) {
			GameObject obj = (GameObject) GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/VelrivexWaterMarkBottom"));
		}else{
			GameObject obj = (GameObject) GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/VelrivexWaterMark"));
		}
	}

	public delegate void ExternCallbackEvent();
	public ExternCallbackEvent _startSplashScreen;
	public ExternCallbackEvent _gamePurchased;
	
	/// <summary>
	/// Device info is set up before SetupDeviceData reads it to build the profiles.
	/// </summary>
	public void OnApplicationStart(string message)
	{
		Debug.Log("OnApplicationStart() called with message " + message);
		LORVOZAFunctions.SetDeviceInfoFromBundleID();
		LORVOZAFunctions.SetDeviceInfoFromDeviceType();
		LORVOZAFunctions.SetDeviceUnlockInfo();
		SetupDeviceData();
		
		if(_startSplashScreen != null)
		{
			_startSplashScreen();
		}
		else
		{
			Debug.LogWarning("_startSplashScreen Listener event is not set!");
		}	
	}
	
	/// <summary>
	/// Returns to the main menu only when a scene is active.
	/// </summary>
	public void LORVOZAOnMainMenuFromGDN(string message)
	{
		Debug.Log("LORVOZAOnMainMenuFromGDN called with message " + message);
		if(LevelManager.GetInstance()._currentScene != SceneType.NONE)
		{
			LevelManager.GetInstance().LevelEndToMainMenu();
		}		
	}

	public void LORVOZASplashNotification_Completed(string message)
	{
		Debug.Log("LORVOZASplashNotification_Completed called with message " + message);
		if(_iSplashSubscribed != null)
		{
			_iSplashSubscribed();
		}
	}

	public ExternCallbackEvent _iSplashSubscribed;
	/// <summary>
	/// Matching is by case-sensitive substring. Either "Completed" or "Restored" unlocks the game
	/// and fires _gamePurchased.
	/// </summary>
	public void ProcessInAppMessage(string message) {
		Debug.Log ("ProcessInAppPurchase called with message " + message);
		
		if (message.Contains ("Completed") || message.Contains ("Restored")) {
			GlobalVariables.IS_UNLOCKED = true;
			//simple listener handler
			if(_gamePurchased != null) {
				_gamePurchased();
			}

			// Only a completed purchase is saved to options and synced through the Android hook; a
			// restore only sets the unlocked flag.
			if(message.Contains("Completed")) {
				SetAsPurchased();
				VelrivexAndroidHook.GetInstance().SyncPackageFull();
			}
		}
	}
}
