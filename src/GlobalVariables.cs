/*
 * Holds the game's process-wide settings as static fields: fixed constants, tuning values, and
 * device-dependent values that start at iPad-sized defaults. DetectAndroidType reads the display
 * and system info to fill the device fields and pick a DeviceType. SyncWithDeviceData then copies
 * a DeviceData's screen size, input ratios and flags into these fields and into ScreenUtils, and
 * derives scale and hit-test values from them. SetupUiAdjustmentVariables and PrepareForMapEditor
 * can later overwrite the input ratios, so whichever of these calls runs last decides them.
 */
using UnityEngine;

public class GlobalVariables
{
	public const bool IS_VELRIVEX_ONLY = true;

	public const string FLURRY_ANALYTICS_FULL = "YOUR_FLURRY_API_KEY_FULL";

	public const string FLURRY_ANALYTICS_FREE = "YOUR_FLURRY_API_KEY_FREE";

	public static DeviceType DEVICE_TYPE = DeviceType.GENERIC;

	public static string DEVICE_MODEL = "none";

	public static string DEVICE_NAME = "none";

	public static Vector2 DEVICE_SCREEN_RESOLUTION = new Vector2(1024f, 600f);

	public static int DEVICE_MEMORY = 128;

	public static LanguageCode CURRENT_LANGUAGE = LanguageCode.EN;

	public static bool IS_IPAD = false;

	public static bool IS_FULL_VERSION = true;

	public static bool IS_UNLOCKED = true;

	public static bool IS_WEAK_DEVICE = false;

	public static bool IS_ANDROID = true;

	public static bool IS_HD = false;

	public static AndroidBundleType ANDROID_TYPE = AndroidBundleType.GOOGLE_FULL;

	public static bool INTERNAL_AD_CLICKED = false;

	public const float BONNIE_RECHARGE_DELAY = 10f;

	public const int BONNIE_MAX_LEVEL = 3;

	public static int MAX_ASSISTANTS = 4;

	public static int SURVEY_TOWN_LIMIT = 3;

	public static int FULL_TOWN_LIMIT = 10;

	public static string AppDataLocation = "/Velrivex Games/Grave Mania 2 Android Full";

	public static readonly Vector2 MOBILE_ZOMBIE_OFFSET = new Vector2(0f, 100f);

	public const bool ALLOW_CRITICAL_CHEATS = false;

	public const string CHEAT_NAME = "cheatos";

	public static bool ALLOW_CHEATS = false;

	public static bool ALLOW_CHEAT_DISPLAY = false;

	public static bool ALLOW_DEBUG_ASSETS = false;

	public static bool INSTANT_TASK = false;

	public static float INSTANT_TASKTIME = 0.05f;

	public static bool LOAD_LANGUAGE_EXTERNALLY = false;

	public static bool DISPLAY_LANGUAGE_ID = false;

	public static Color YELLOW_TIMER = new Color(0.9f, 1f, 0f, 1f);

	public static Color GREEN_TIMER = new Color(0.12f, 1f, 0f, 1f);

	public static float GREEN_YELLOW_DIFF = 0.72f;

	public static Color PURPLE_TIMER = new Color(0.9f, 0.1f, 1f, 1f);

	public static string DEFAULT_PROFILE = "New_Player";

	public static string ANDROID_PROFILE = "AndroidLoca";

	public static string BLANK_PROFILE = string.Empty;

	public static int MAX_PROFILE_CHARACTERS = 10;

	public static bool SINGLE_PROFILE = true;

	public const int GRID_WIDTH = 6;

	/// <summary>
	/// Recomputed on each read from IS_IPAD, so it follows the latest SyncWithDeviceData: 6 rows on
	/// a tablet and 5 otherwise, against a fixed width of 6.
	/// </summary>
	public static int GRID_HEIGHT
	{
		get
		{
			return IS_IPAD ? 6 : 5;
		}
	}

	public const int MATCH3_TOWN_START = 3;

	public const int MATCH3_TOWN_END = 9;

	public static float BONNIE_WHACK_RANGE = 60f;

	public static float BONNIE_WHACK_RANGE_WORLD = 0.12f;

	public static float CLICK_RANGE = 10f;

	public static float ZOMBIE_BITE_ZOMBIE_RANGE = 75f;

	public const float SCREENWIDTH_IPAD = 1024f;

	public const float SCREENHEIGHT_IPAD = 768f;

	public const float SCREENWIDTH_IPHONE = 960f;

	public const float SCREENHEIGHT_IPHONE = 640f;

	public const float SCREENHEIGHT_WORLD = 2f;

	/// <summary>
	/// Starts at the default screen height, 768. SCREENHEIGHT is declared further down and static
	/// fields initialize in textual order, so it would still read 0 here.
	/// </summary>
	public static float FLOORY = GlobalVariables.SCREENHEIGHT_IPAD;

	public static float FLOORY_WORLD = 1f;

	public static float FLOORZ = 0f;

	public static float Z_MULTIPLIER = 0.01f;

	public static float DEBUG_LAYER = 500f;

	public static float BLACK_LAYER = 49.5f;

	public static float BLACK_LAYER2 = 80f;

	public static float FOCUSEDTOWN_LAYER = 60f;

	public static float UI_LAYER = 100f;

	public static float BUBBLE_LAYER = 30f;

	public static float MICROGAME_LAYER = 50f;

	public static float EFFECTS_LAYER = 10f;

	public static float TEXT_LAYER_OFFSET = -16f;

	public static int LAST_TOWN = 10;

	public static float PATIENCE_SPEED = 0.08f;

	public static Vector3 PLACEHOLDER_SCALE = new Vector3(0.85f, 0.85f, 1f);

	public static Vector3 PLACEHOLDER_ZOMBIE_SCALE = new Vector3(1.1f, 1.1f, 1f);

	public static float HITTEST_INCREASE = 0f;

	public static float MICROGAME_SCALE_INCREASE = 1f;

	public const float HOOK_SPEED_DOWN = 750f;

	public const float HOOK_SPEED = 500f;

	/// <summary>
	/// Start at the 1024x768 reference size and are replaced by the device's maintained size in
	/// SyncWithDeviceData. SCALE_X and SCALE_Y are measured against the same reference.
	/// </summary>
	public static float SCREENWIDTH = 1024f;

	public static float SCREENHEIGHT = 768f;

	public static float SCALE_X = 1f;

	public static float SCALE_Y = 1f;

	/// <summary>
	/// SyncWithDeviceData, PrepareForMapEditor and SetupUiAdjustmentVariables each write these
	/// ratios, so the last call wins.
	/// </summary>
	public static float INPUT_XRESRATIO = 1f;

	public static float INPUT_YRESRATIO = 1f;

	public static float DELTA_HALFWIDTH_WORLD = 0f;

	public static float DELTA_HALFHEIGHT_WORLD_TOP = 0f;

	public static float DELTA_HALFHEIGHT_WORLD_BOT = 0f;

	public static bool ALLOW_TWEENING = false;

	public static float STATION_FOCUS_SCALE = 1.1f;

	public static float FOCUSED_TOWN_SCALE = 1f;

	public static float CUTSCENE_ROOT_SCALE = 1f;

	public static float BUTTON_SCALE_TIME = 0.2f;

	public const float BG_WORLD_SPEED = 1f;

	public static float ZOMBIE_CHASE_REFRESH = 0.5f;

	public static int TASK_QUEUE_MAX = 10;

	public static float WHACK_MIN_PATIENCE_RATE = 8f;

	public static float WHACK_MAX_PATIENCE_RATE = 15f;

	public static int WRONG_ZOMBIE_PLACEMENT = 3;

	/// <summary>
	/// Checks only ANDROID_TYPE and accepts both the free and the full bundle of that kind.
	/// </summary>
	public static bool IsNook()
	{
		return ANDROID_TYPE == AndroidBundleType.NOOK_FREE || ANDROID_TYPE == AndroidBundleType.NOOK_FULL;
	}

	public static bool IsSmallNook()
	{
		// Reads DEVICE_TYPE, so it only reports true after DetectAndroidType has chosen
		// ANDROID_1610_1440x816.
		return DEVICE_TYPE == DeviceType.ANDROID_1610_1440x816;
	}

	public static void DetectDeviceType()
	{
		DetectAndroidType();
	}

	public static void DetectAndroidType()
	{
		UnityEngine.Debug.Log("=================DetectAndroidType()==================");
		Vector2 displayResolution = DEVICE_SCREEN_RESOLUTION;
		// The pixel size comes from AndroidDisplayMetrics, and the swap below puts the larger side
		// first, so a portrait 800x1280 report becomes 1280x800.
		displayResolution = new Vector2(AndroidDisplayMetrics.WidthPixels, AndroidDisplayMetrics.HeightPixels);
		if (displayResolution.x > displayResolution.y)
		{
			DEVICE_SCREEN_RESOLUTION = new Vector2(displayResolution.x, displayResolution.y);
		}
		else
		{
			DEVICE_SCREEN_RESOLUTION = new Vector2(displayResolution.y, displayResolution.x);
		}
		Vector2 screenResolution = new Vector2(UnityEngine.Screen.currentResolution.width, UnityEngine.Screen.currentResolution.height);
		DEVICE_MEMORY = SystemInfo.systemMemorySize;
		DEVICE_MODEL = SystemInfo.deviceModel.ToLower();
		DEVICE_NAME = SystemInfo.deviceName.ToLower();
		UnityEngine.Debug.Log("======> CURRENT RESOLUTION: " + DEVICE_SCREEN_RESOLUTION);
		UnityEngine.Debug.Log("=====>> Screen RESOLUTION: " + screenResolution);
		// If Unity's current resolution is smaller on either axis, it replaces the display size
		// entirely; for example, display 1920x1200 with screen 1280x800 gives 1280x800.
		if (screenResolution.x < DEVICE_SCREEN_RESOLUTION.x || screenResolution.y < DEVICE_SCREEN_RESOLUTION.y)
		{
			DEVICE_SCREEN_RESOLUTION = screenResolution;
		}
		UnityEngine.Debug.Log("======= MEMORY: " + DEVICE_MEMORY);
		UnityEngine.Debug.Log("======= MODEL: " + DEVICE_MODEL);
		UnityEngine.Debug.Log("======= NAME: " + DEVICE_NAME);
		DeviceType previousType = DEVICE_TYPE;
		// Buckets are chosen mostly by width. Height only splits 1280 (below 768 is 16:9), 1440
		// (below 900 is the 816 type) and 1920 (exactly 1080 is 16:9, anything else is 1920x1200).
		// A width that matches no bucket leaves DEVICE_TYPE as it was.
		if (DEVICE_SCREEN_RESOLUTION.x == 854f || DEVICE_SCREEN_RESOLUTION.x == 800f)
		{
			DEVICE_TYPE = DeviceType.ANDROID_169_854x480;
		}
		else if (DEVICE_SCREEN_RESOLUTION.x == 960f)
		{
			DEVICE_TYPE = DeviceType.ANDROID_169_960x540;
		}
		else if (DEVICE_SCREEN_RESOLUTION.x == 1024f)
		{
			DEVICE_TYPE = DeviceType.ANDROID_169_1024x600;
		}
		else if (DEVICE_SCREEN_RESOLUTION.x == 1280f && DEVICE_SCREEN_RESOLUTION.y < 768f)
		{
			DEVICE_TYPE = DeviceType.ANDROID_169_1280x720;
		}
		else if (DEVICE_SCREEN_RESOLUTION.x == 1280f && DEVICE_SCREEN_RESOLUTION.y >= 768f)
		{
			DEVICE_TYPE = DeviceType.ANDROID_1610_1280x800;
		}
		else if (DEVICE_SCREEN_RESOLUTION.x == 1440f && DEVICE_SCREEN_RESOLUTION.y >= 768f)
		{
			if (DEVICE_SCREEN_RESOLUTION.y < 900f)
			{
				DEVICE_TYPE = DeviceType.ANDROID_1610_1440x816;
			}
			else
			{
				DEVICE_TYPE = DeviceType.ANDROID_1610_1440x900;
			}
		}
		else if (DEVICE_SCREEN_RESOLUTION.x == 1920f)
		{
			if (DEVICE_SCREEN_RESOLUTION.y == 1080f)
			{
				DEVICE_TYPE = DeviceType.ANDROID_169_1920x1080;
			}
			else
			{
				DEVICE_TYPE = DeviceType.ANDROID_1610_1920x1200;
			}
		}
		else if (DEVICE_SCREEN_RESOLUTION.x == 2560f && DEVICE_SCREEN_RESOLUTION.y == 1600f)
		{
			DEVICE_TYPE = DeviceType.ANDROID_1610_2560x1600;
		}
		// A result equal to the type held before this call, or GENERIC, ends as GENERIC. Starting
		// from GENERIC, 1280x800 yields ANDROID_1610_1280x800, but a second call that sees the
		// same size yields GENERIC.
		if (previousType == DEVICE_TYPE || DEVICE_TYPE == DeviceType.GENERIC)
		{
			DEVICE_TYPE = DeviceType.GENERIC;
		}
		UnityEngine.Debug.Log("DetectAndroidType() DEVICE_TYPE " + DEVICE_TYPE);
	}

	public static void DetectIOSType()
	{
	}

	public static void DetectWeakDevice()
	{
		// Under 512 MB of system memory counts as weak; exactly 512 does not.
		if (SystemInfo.systemMemorySize < 512)
		{
			IS_WEAK_DEVICE = true;
		}
		else
		{
			IS_WEAK_DEVICE = false;
		}
	}

	public static void SyncWithDeviceData(DeviceData data)
	{
		UnityEngine.Debug.Log("SyncWithDeviceData() - " + data.Type.ToString());
		IS_IPAD = data.IsTablet();
		SCREENWIDTH = data.ScreenMaintained.x;
		SCREENHEIGHT = data.ScreenMaintained.y;
		INPUT_XRESRATIO = data.ScreenRatio.x;
		INPUT_YRESRATIO = data.ScreenRatio.y;
		IS_WEAK_DEVICE = data.IsWeakDevice();
		// IS_HD on the next line reads DEVICE_SCREEN_RESOLUTION rather than data, so
		// DetectAndroidType must run first for it to reflect the real display.
		IS_ANDROID = data.IsAndroid() || Application.platform == RuntimePlatform.Android;
		// A ratio above 4:3 counts as HD. For example, 1280x800 gives 1.6, which is HD,
		// while 1024x768 gives 1.333, which is not.
		IS_HD = IS_ANDROID && DEVICE_SCREEN_RESOLUTION.x / DEVICE_SCREEN_RESOLUTION.y > 4f / 3f;
		// The casts truncate and the halves use integer division, so a width of 1023 gives
		// HALF_WIDTH 511. Pixels per world unit is half the screen height, which matches a world
		// two units tall (SCREENHEIGHT_WORLD); 768 gives 384.
		ScreenUtils.SCREEN_WIDTH = (int)SCREENWIDTH;
		ScreenUtils.SCREEN_HEIGHT = (int)SCREENHEIGHT;
		ScreenUtils.HALF_WIDTH = (int)SCREENWIDTH / 2;
		ScreenUtils.HALF_HEIGHT = (int)SCREENHEIGHT / 2;
		ScreenUtils.NUM_PIXELS_PER_WORLD_UNIT = (int)SCREENHEIGHT / 2;
		// Scales against the 1024x768 reference; a 960x640 screen gives SCALE_X 0.9375 and SCALE_Y
		// about 0.833.
		SCALE_X = SCREENWIDTH / 1024f;
		SCALE_Y = SCREENHEIGHT / 768f;
		// Both scales are reset before the camera check so the 0.85 and 1.1 values of an earlier
		// sync do not carry over.
		FOCUSED_TOWN_SCALE = 1f;
		CUTSCENE_ROOT_SCALE = 1f;
		if (data.CameraSize < 1f)
		{
			FOCUSED_TOWN_SCALE = 0.85f;
			CUTSCENE_ROOT_SCALE = 1.1f;
		}
		// Reset on each sync. Phones get 0.5; Android devices that are not phones get 0.4 and
		// microgames 1.2 times larger. The phone check comes first, so an Android phone keeps a
		// microgame scale of 1.
		HITTEST_INCREASE = 0f;
		MICROGAME_SCALE_INCREASE = 1f;
		if (data.IsPhone())
		{
			HITTEST_INCREASE = 0.5f;
		}
		else if (IS_ANDROID)
		{
			HITTEST_INCREASE = 0.4f;
			MICROGAME_SCALE_INCREASE = 1.2f;
		}
	}

	public static void PrepareForMapEditor(DeviceType targetType, Vector2 currentResolution)
	{
		// Adjusts only when the editor runs at the other device's height: 0.8333 is about 640/768
		// and 1.2 is 768/640. Other combinations leave the ratio untouched.
		if (targetType == DeviceType.IPHONE_4 && currentResolution.y == 768f)
		{
			INPUT_YRESRATIO = 0.8333f;
		}
		else if (targetType == DeviceType.IPAD_1 && currentResolution.y == 640f)
		{
			INPUT_YRESRATIO = 1.2f;
		}
	}

	public static void SetupUiAdjustmentVariables(float deltaHalfWidthWorld, float deltaHalfHeightTop, float deltaHalfHeightBot, float ratioX, float ratioY)
	{
		// Replaces the input ratios that SyncWithDeviceData set, using the values as given.
		DELTA_HALFWIDTH_WORLD = deltaHalfWidthWorld;
		DELTA_HALFHEIGHT_WORLD_TOP = deltaHalfHeightTop;
		DELTA_HALFHEIGHT_WORLD_BOT = deltaHalfHeightBot;
		INPUT_XRESRATIO = ratioX;
		INPUT_YRESRATIO = ratioY;
	}
}
