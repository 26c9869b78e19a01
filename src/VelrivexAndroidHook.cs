/*
 * Passes calls from C# into the game's Android Java layer through Unity's AndroidJavaClass and
 * AndroidJavaObject, as a lazily created singleton. The private constructor reads the running
 * package name and derives the purchase platform and a full-version flag from substrings of it,
 * then publishes that flag to GlobalVariables.IS_UNLOCKED. Init fetches the activity object on
 * Android outside the Nook path, and adds an Amazon purchase object when that platform was chosen.
 * Nook builds instead call a static method on a separate activity class for each request.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class VelrivexAndroidHook
{
	private static VelrivexAndroidHook lorvozaHook;
	private bool initialized = false;
	/// <summary>
	/// True when the package name contains "full" or, after SyncPackageFull, when AppManager
	/// reports a purchase; agiVelrivexAndroidIAP_resetPurchase clears it.
	/// </summary>
	private bool packageFull = false;
	private bool bought = false;
	/// <summary>
	/// Static and reassigned by the constructor, so its initializer only matters before the
	/// singleton exists.
	/// </summary>
	public static InAppPurchasePlatform iapPlatform = InAppPurchasePlatform.GOOGLE_PLAY;


	private AndroidJavaClass lorvozaWrapperClass;
	private AndroidJavaObject velrivexIAPObject;
	private AndroidJavaObject velrivexActivityObject;
	private AndroidJavaObject velrivexFlurryObject;

	public enum InAppPurchasePlatform
    {
        NONE = 0,
        AMAZON	= 1,
        GOOGLE_PLAY	= 2,
        NOOK		= 3,
    }


	string packageName = string.Empty;


	private VelrivexAndroidHook()
	{
		packageName = getPackageId();
		
		Debug.Log("Package ID = " + packageName);

		// The default is Google Play; a name containing "amzn" but not "goog" switches to Amazon,
		// and a name with neither keeps the default.
		iapPlatform = InAppPurchasePlatform.GOOGLE_PLAY;

		if (packageName.Contains("goog"))
			iapPlatform = InAppPurchasePlatform.GOOGLE_PLAY;
		else if (packageName.Contains("amzn"))
			iapPlatform = InAppPurchasePlatform.AMAZON;

		// At this point the full-version flag comes only from the package name; SyncPackageFull
		// later merges in the stored purchase state.
		packageFull = packageName.Contains("full");

		GlobalVariables.IS_UNLOCKED = packageFull;
	}

	public void SyncPackageFull()
	{

		// A full package records the purchase, and a non-full package adopts the recorded
		// purchase. Once true, packageFull is not turned back off here, and IS_UNLOCKED ends up
		// mirroring it.
		if (packageFull && !AppManager.GetInstance().Purchased)
		{
			AppManager.GetInstance().SetAsPurchased();
		}

		if (!packageFull)
		{
			packageFull = AppManager.GetInstance().Purchased;
		}

		GlobalVariables.IS_UNLOCKED = packageFull;
	}

	public static VelrivexAndroidHook GetInstance()
	{
		if (lorvozaHook == null) lorvozaHook = new VelrivexAndroidHook();
		return lorvozaHook;
	}
	
	public static bool IsPlatformAndroid() 
	{
		return Application.platform == RuntimePlatform.Android;
	}


	public void Init()
	{
		Debug.LogWarning("IAP PLATFORM SET: " + iapPlatform);

		// Runs once, and only on Android. Elsewhere velrivexActivityObject stays null.
		if (IsPlatformAndroid() && !initialized)
		{
			if (GlobalVariables.IsNook())
			{
				Debug.LogWarning("using com.aninogames.VelrivexNookActivity");

				// The Nook path marks the hook initialized without setting velrivexActivityObject.
				// Methods that call through that object need the non-Nook path.
				using (AndroidJavaClass acct = new  AndroidJavaClass("com.aninogames.VelrivexNookActivity"))
				{
					initialized=true;
				}
			}
			else
			{
				using (AndroidJavaClass acct = new  AndroidJavaClass("com.aninogames.unity.VelrivexOnlyActivity"))
				{
					velrivexActivityObject = acct.CallStatic<AndroidJavaObject>("getInstance");
					initialized=true;

					Debug.Log ("Using VelrivexOnlyActivity");
				}

				// Only the Amazon platform gets a purchase object; for Google Play,
				// velrivexIAPObject stays null and purchases go through the activity object.
				if (iapPlatform == InAppPurchasePlatform.GOOGLE_PLAY)
				{
					
				}
				else if (iapPlatform == InAppPurchasePlatform.AMAZON)
				{
					using (AndroidJavaClass amzIAP = new  AndroidJavaClass("com.aninogames.amazoniap.VelrivexIAPAmazon"))
					{
						velrivexIAPObject = amzIAP.CallStatic<AndroidJavaObject>("getInstance");
					}
				}
			}
		}
	}

	public void InitFlurry()
	{
		// Needs the activity object from Init. The full key is chosen when either the full-version
		// flag or the unlocked flag is set, so an unlock recorded by SyncPackageFull before this
		// call switches a lite package to the full key.
		velrivexFlurryObject = velrivexActivityObject.CallStatic<AndroidJavaObject>("getFlurryHandler");

		string flurryKey=GlobalVariables.IS_FULL_VERSION || GlobalVariables.IS_UNLOCKED ? "FLURRY_API_KEY_FULL" : "FLURRY_API_KEY_LITE";
		velrivexFlurryObject.Call ("initialize", new object[] { flurryKey });
	}

	public void agiPellaRaWrapper_minimizeApplication()
	{
		velrivexActivityObject.CallStatic("MinimizeApplication");
	}
	public void agiPellaRaWrapper_showSupport()
	{
		if (GlobalVariables.IsNook())
		{	
			using (AndroidJavaClass nookActivity = new AndroidJavaClass("com.aninogames.VelrivexNookActivity"))
			{
				nookActivity.CallStatic("ShowNookLORVOZASupport");
			}
		}
		else
		{
		}
		
	}
	
	public void agiPellaRaWrapper_showPrivacy()
	{
		if (GlobalVariables.IsNook())
		{	
			using (AndroidJavaClass nookActivity = new AndroidJavaClass("com.aninogames.VelrivexNookActivity"))
			{
				nookActivity.CallStatic("ShowNookLORVOZAPrivacyPolicy");
			}
		}
		else
		{
		}

	}

	public void agiPellaRaWrapper_showTerms()
	{
		if (GlobalVariables.IsNook())
		{	
			using (AndroidJavaClass nookActivity = new AndroidJavaClass("com.aninogames.VelrivexNookActivity"))
			{
				nookActivity.CallStatic("ShowNookLORVOZATerms");
			}
		}
		else
		{
		}
	}
	
	public void agiPellaRaWrapper_ReportGameCompleted()
	{
		agiPellaRaWrapper_ReportEvent("GameCompleted");
	}
	
	public void agiPellaRaWrapper_enableiSplash()
	{
	}
	
	public bool agiPellaRaWrapper_isSubscribedToiSplash()
	{
		return false;
	}
	
	public void agiPellaRaWrapper_moreGames()
	{
	}
	
	public void agiPellaRaWrapper_SendEmail(string address, string subject, string body)
	{
		if (GlobalVariables.IsNook())
		{
			using (AndroidJavaClass nookActivity = new AndroidJavaClass("com.aninogames.VelrivexNookActivity"))
			{
				nookActivity.CallStatic("ShowNookLORVOZAEmail", address, subject, body);
			}
		}
		else
		{
			velrivexActivityObject.CallStatic("ShowEmail", address, subject, body);
		}
	}
	
	public void agiPellaRaWrapper_OpenBrowser(string url)
	{
	}
	
	public string agiPellaRaWrapper_GetPackageName()
	{
		// Returns a fixed string, not the name that getPackageId reads from the running activity.
		return "aninogames.gm2";
	}
	
	public void agiPellaRaWrapper_RateGame()
	{
		/*no api implemented*/
	}
	
	public void agiPellaRaWrapper_ShowRatePrompt()
	{
	}
	
	public void agiPellaRaWrapper_ReportEvent_MainMenuShown()
	{
	}

	public void agiPellaRaWrapper_ReportEvent_OptionsShown()
	{
	}

	public void agiPellaRaWrapper_ReportEvent(string eventName)
	{		
		// Does nothing when the activity object is null, as it is off Android.
		if (velrivexActivityObject == null) return;
		velrivexActivityObject.CallStatic("ReportEvent", eventName);
	}

	public void agiPellaRaWrapper_ReportEventWithParams(string eventName, Dictionary<string, string> param)
	{
		// Flattens the pairs as key:value| in the dictionary's enumeration order, e.g. {a:1, b:2}
		// gives "a:1|b:2|"; param must not be null, since it is enumerated before the activity
		// check.
		System.String pString = String.Empty;
		
		foreach (KeyValuePair<string, string> pair in param)
		{
			pString+=pair.Key + ":" + pair.Value + "|";
		}
		
		Debug.Log("agiPellaRaWrapper_ReportEventWithParams - " + eventName + ",  param " + pString);
		
		if (velrivexActivityObject == null) return;
		velrivexActivityObject.CallStatic("ReportEventWithParam", eventName, pString);
		
		Debug.Log("called velrivexActivityclass ReportEventWithParam");
	}
	
	
	public void agiPellaRaWrapper_showRatingPopup()
	{
	}
	
	public void agiPellaRaWrapper_showAds()
	{
		Debug.Log("showing ads");
	}
	
	public void agiPellaRaWrapper_hideAds()
	{
		Debug.Log("hiding ads");
	}
	
	public string agiPellaRaWrapper_getValue(string key)
	{
		return "not allowed";
	}
	
	public bool agiPellaRaWrapper_startDownload(string url,string filename,bool resume)
	{
		return resume;
	}

	public void agiPellaRaWrapper_ShowTwitter()
	{
		velrivexActivityObject.CallStatic("TwitterClicked");
	}

	
	///iAP Methhods
	public void agiVelrivexAndroidIAP_initialize()
	{
		
	}
	
	public void agiVelrivexAndroidIAP_getPurchaseInfo()
	{
	}
	
	public void agiVelrivexAndroidIAP_updateSKUStatus()
	{
	}
	
	public bool agiVelrivexAndroidIAP_checkStatus()
	{
		Debug.Log ("agiVelrivexAndroidIAP_checkStatus()");
		// Reports purchased if the native side says so or the package name marked a full version.
		return velrivexActivityObject.Call<bool>("checkStatus") || packageFull;
	}
	
	public void agiVelrivexAndroidIAP_resetPurchase()
	{
		Debug.Log ("agiVelrivexAndroidIAP_resetPurchase()");
		velrivexActivityObject.Call("resetPurchase");
		
		// Clears only the local flag; GlobalVariables.IS_UNLOCKED keeps its value until
		// SyncPackageFull sets it again.
		packageFull = false;
	}

	public void agiVelrivexAndroidIAP_purchaseItem()
	{
		// Dispatches by the platform picked in the constructor; NONE and NOOK only reach the log
		// line.
		if (iapPlatform == InAppPurchasePlatform.GOOGLE_PLAY)
		{
			velrivexActivityObject.Call("purchaseGoogle");
		}
		else if (iapPlatform == InAppPurchasePlatform.AMAZON)
		{
			velrivexActivityObject.Call("purchaseAmazon");
		}
		else
		{
			
		}


		Debug.Log ("purchasing item");
	}
	
	public static string getPackageId( ) 
	{
		// Reads the package name from Unity's current Android activity; the using blocks dispose
		// both Java references once the string is returned.
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using(AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
				return currentActivity.Call<string>("getPackageName");
			}
		}
	}

	// Bonnie Nook Only
	public void agiVelrivexAndroid_openNookShop()
	{
		Debug.Log("agiVelrivexAndroid_openNookShop()");
		// Does nothing beyond the log line on non-Nook builds.
		if(GlobalVariables.IsNook())
		{
			using (AndroidJavaClass nookActivity = new AndroidJavaClass("com.aninogames.VelrivexNookActivity"))
			{
				nookActivity.CallStatic("ShowNookShop");
			}
		}
	}

	public void agiVelrivexAndroid_GooglePlus()
	{
		Debug.LogWarning("Clicked Google +");
	}


}
