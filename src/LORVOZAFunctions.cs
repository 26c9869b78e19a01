/*
 * Wraps platform services (ads, rating, support pages, email, in-app purchase and analytics
 * events) behind static methods that forward to the VelrivexAndroidHook singleton. Most methods
 * first check AllowLORVOZAFunction. The hook is called only in a built player that is neither the
 * Windows player nor a Nook; elsewhere the call does nothing or returns a fallback value. A few
 * methods also serve Nook devices through AllowLORVOZAFunctionNookOnly. ValidatePurchaseStatus
 * writes the purchase state into GlobalVariables, deriving IS_FULL_VERSION, IS_UNLOCKED and
 * ANDROID_TYPE from the bundle type and the store's unlock status.
 */
using System;
using UnityEngine;

public class LORVOZAFunctions {

    private const string UNLOCK_SUFFIX = "seunlock";

    //Product IDs
    private const string IPADFREE_PRODUCTID = "pandemicipadfree";
    private const string IPHONEFREE_PRODUCTID = "pandemiciphonefree";

    //AppStore Names
    private const string IPAD_APPSTORE_NAME = "grave-mania-pandemic-pandemonium-hd";
    private const string IPHONE_APPSTORE_NAME = "grave-mania-pandemic-pandemonium";

    //AppIds
    private const string IPAD_APPID = "YOUR_IPAD_APP_ID";
    private const string IPHONE_APPID = "YOUR_IPHONE_APP_ID";

    //Names
    private const string IPAD_NAME = "Grave Mania: Pandemic Pandemonium HD";
    private const string IPHONE_NAME = "Grave Mania: Pandemic Pandemonium";

    //Flurry IDs
    private const string FLURRYID_AMAZON_FREE = "YOUR_FLURRY_AMAZON_FREE_ID";
    private const string FLURRYID_AMAZON_FULL = "YOUR_FLURRY_AMAZON_FULL_ID";
    private const string FLURRYID_GOOGLE_FREE = "YOUR_FLURRY_GOOGLE_FREE_ID";
    private const string FLURRYID_GOOGLE_FULL = "YOUR_FLURRY_GOOGLE_FULL_ID";

    public LORVOZAFunctions() {
    }

    /// <summary>
    /// True only in a built player that is neither the Windows player nor a Nook; the hook calls
    /// throughout this class are gated on it.
    /// </summary>
    public static bool AllowLORVOZAFunction() {
        return !Application.isEditor && Application.platform != RuntimePlatform.WindowsPlayer && !GlobalVariables.IsNook();
    }

    /// <summary>
    /// Nook counterpart with the same editor and Windows exclusions but requiring IsNook, so it and
    /// AllowLORVOZAFunction are never both true.
    /// </summary>
    public static bool AllowLORVOZAFunctionNookOnly() {
        return !Application.isEditor && Application.platform != RuntimePlatform.WindowsPlayer && GlobalVariables.IsNook();
    }
    
    /// <summary>
    /// Unlike most gated calls, a Nook outside the editor also qualifies, so device type and
    /// weak-device detection run there too.
    /// </summary>
    public static void SetDeviceInfoFromDeviceType() {
        bool shouldReport = AllowLORVOZAFunction() || (GlobalVariables.IsNook() && !Application.isEditor);
        if (shouldReport) {
            GlobalVariables.DetectDeviceType();
            GlobalVariables.DetectWeakDevice();
        }
    }

    /// <summary>
    /// This only re-runs ValidatePurchaseStatus, which repeats the same platform check itself.
    /// </summary>
    public static void SetDeviceInfoFromBundleID() {
        if (AllowLORVOZAFunction()) {
            LORVOZAFunctions.ValidatePurchaseStatus();
        }
    }

    /// <summary>
    /// Overwrites IS_UNLOCKED with the store's status without touching IS_FULL_VERSION or
    /// ANDROID_TYPE; ValidatePurchaseStatus updates all three.
    /// </summary>
    public static void SetDeviceUnlockInfo() {
        if (AllowLORVOZAFunction()) {
            GlobalVariables.IS_UNLOCKED = VelrivexAndroidHook.GetInstance().agiVelrivexAndroidIAP_checkStatus();
        }
    }
    
    /// <summary>
    /// Both branches make the same call, so the draft opens on regular devices and on Nook alike,
    /// with an empty first argument and the localized subject and body.
    /// </summary>
    public static void StartTellAFriendEmailDraft() {
        if (AllowLORVOZAFunction()) { 
            VelrivexAndroidHook.GetInstance().agiPellaRaWrapper_SendEmail(string.Empty, GetEmailSubject(), GetEmailBody());
        } else if (AllowLORVOZAFunctionNookOnly()) {
            VelrivexAndroidHook.GetInstance().agiPellaRaWrapper_SendEmail(string.Empty, GetEmailSubject(), GetEmailBody());
        }
    }

    /// <summary>
    /// Takes the localized template and replaces every occurrence of the literal text game_name
    /// with the HD or phone title, then every occurrence of device with GetDeviceName. For example,
    /// the template "Playing game_name on my device" with IS_HD false on a device named X of model
    /// Y gives "Playing Grave Mania: Pandemic Pandemonium on my X Y"; in the editor the device part
    /// becomes [EDITOR].
    /// </summary>
    private static string GetEmailSubject() {
        string subject = Language.Get("TELL_A_FRIEND_SUBJECT");
        if (GlobalVariables.IS_HD) {
            subject = subject.Replace("game_name", IPAD_NAME);
        } else {
            subject = subject.Replace("game_name", IPHONE_NAME);
        }
        subject = subject.Replace("device", GetDeviceName());
        Debug.Log("Preparing email subject : " + subject);
        return subject;
    }

    /// <summary>
    /// Returns the localized body unchanged; unlike the subject, no placeholders are substituted.
    /// </summary>
    private static string GetEmailBody() {
        string emailBody = Language.Get("TELL_A_FRIEND_BODY");
        Debug.Log("Preparing email body : " + emailBody);
        return emailBody;
    }
    
    /// <summary>
    /// Reports false whenever the platform check fails, so callers in the editor, Windows player or
    /// Nook treat the user as not subscribed.
    /// </summary>
    public static bool IsUserSubscribedToiSplash() {
        if (AllowLORVOZAFunction()) { 
            return VelrivexAndroidHook.GetInstance().agiPellaRaWrapper_isSubscribedToiSplash();
        }
        return false;
    }

    public static void ActivateSplash() {
        if (AllowLORVOZAFunction()) { 
            VelrivexAndroidHook.GetInstance().agiPellaRaWrapper_enableiSplash();
        }
    }
    
    public static void ActivateSupport() {
        if (AllowLORVOZAFunction()) { 
            VelrivexAndroidHook.GetInstance().agiPellaRaWrapper_showSupport();
        } else if (AllowLORVOZAFunctionNookOnly()) {
            VelrivexAndroidHook.GetInstance().agiPellaRaWrapper_showSupport();
        }
    }

    public static void ShowPrivacyPolicy() {
        if (AllowLORVOZAFunction()) { 
            VelrivexAndroidHook.GetInstance().agiPellaRaWrapper_showPrivacy();
        } else if (AllowLORVOZAFunctionNookOnly()) {
            VelrivexAndroidHook.GetInstance().agiPellaRaWrapper_showPrivacy();
        }
    }

    public static void ShowTermsAndConditions() {
        if (AllowLORVOZAFunction()) { 
            VelrivexAndroidHook.GetInstance().agiPellaRaWrapper_showTerms();
        } else if (AllowLORVOZAFunctionNookOnly()) {
            VelrivexAndroidHook.GetInstance().agiPellaRaWrapper_showTerms();
        }
    }

    public static void ActivateMoreGames() {
        if (AllowLORVOZAFunction()) { 
            VelrivexAndroidHook.GetInstance().agiPellaRaWrapper_moreGames();
        }
    }

    public static void ActivateAds() {
        if (AllowLORVOZAFunction()) { 
            VelrivexAndroidHook.GetInstance().agiPellaRaWrapper_showAds();
        }
    }

    public static void DeactivateAds() {
        if (AllowLORVOZAFunction()) { 
            VelrivexAndroidHook.GetInstance().agiPellaRaWrapper_hideAds();
        }
    }
    
    /// <summary>
    /// Resume and pause make the same show and hide calls as ActivateAds and DeactivateAds and
    /// differ from them only in name.
    /// </summary>
    public static void ResumeAds() {
        if (AllowLORVOZAFunction()) { 
            VelrivexAndroidHook.GetInstance().agiPellaRaWrapper_showAds();
        }
    }

    public static void PauseAds() {
        if (AllowLORVOZAFunction()) { 
            VelrivexAndroidHook.GetInstance().agiPellaRaWrapper_hideAds();
        }
    }

    public static void ActivateMainMenuRateTrigger() {
        if (AllowLORVOZAFunction()) { 
            VelrivexAndroidHook.GetInstance().agiPellaRaWrapper_RateGame();
        }
    }

    public static void ActivateTriggerRating() {
        if (AllowLORVOZAFunction()) { 
        }
    }

    /// <summary>
    /// Reports a notable user action by asking the hook to show its rating popup.
    /// </summary>
    public static void UserDidSignificantEvent() {
        if (AllowLORVOZAFunction()) { 
            VelrivexAndroidHook.GetInstance().agiPellaRaWrapper_showRatingPopup();
        }
    }
    
    public static void GetPurchaseInfo(){
        if (AllowLORVOZAFunction()) { 
            VelrivexAndroidHook.GetInstance().agiVelrivexAndroidIAP_getPurchaseInfo();
        }
    }
    
    /// <summary>
    /// Not gated by the platform check. Regular devices use the store purchase, and any Nook,
    /// editor included, opens the Nook shop. Every other case, such as the editor or Windows
    /// player, still calls purchaseItem.
    /// </summary>
    public static void ActivateGamePurchase() {
        if (AllowLORVOZAFunction()) { 
            VelrivexAndroidHook.GetInstance().agiVelrivexAndroidIAP_purchaseItem();
        } else if (GlobalVariables.IsNook()) {
            VelrivexAndroidHook.GetInstance().agiVelrivexAndroid_openNookShop();
        } else {
            VelrivexAndroidHook.GetInstance().agiVelrivexAndroidIAP_purchaseItem();
        }
    }

    /// <summary>
    /// Full bundles (AMAZON_FULL, GOOGLE_FULL, NOOK_FULL) are marked full and unlocked without
    /// asking the store, and they return before the log line. A free bundle asks the store. If it
    /// is unlocked, it is promoted to the full type for the current iapPlatform; otherwise it is
    /// set to that platform's free type. An iapPlatform other than the three listed leaves
    /// ANDROID_TYPE as it was. Example: GOOGLE_FREE with checkStatus true and iapPlatform
    /// GOOGLE_PLAY ends as GOOGLE_FULL with IS_FULL_VERSION true.
    /// </summary>
    public static void ValidatePurchaseStatus() {
        if (AllowLORVOZAFunction()) {
            // Reset first so that a free bundle the store reports as locked ends up not full.
            GlobalVariables.IS_FULL_VERSION = false; //Default
            if (GlobalVariables.ANDROID_TYPE == AndroidBundleType.AMAZON_FULL ||
                GlobalVariables.ANDROID_TYPE == AndroidBundleType.GOOGLE_FULL ||
                GlobalVariables.ANDROID_TYPE == AndroidBundleType.NOOK_FULL) {
                GlobalVariables.IS_FULL_VERSION = true;
                GlobalVariables.IS_UNLOCKED = true;
                return;
            } else { //Free Version
                GlobalVariables.IS_UNLOCKED = VelrivexAndroidHook.GetInstance().agiVelrivexAndroidIAP_checkStatus();
                if (GlobalVariables.IS_UNLOCKED) {
                    GlobalVariables.IS_FULL_VERSION = true;
                    if (VelrivexAndroidHook.iapPlatform == VelrivexAndroidHook.InAppPurchasePlatform.AMAZON) {
                        GlobalVariables.ANDROID_TYPE = AndroidBundleType.AMAZON_FULL;
                    } else if (VelrivexAndroidHook.iapPlatform == VelrivexAndroidHook.InAppPurchasePlatform.GOOGLE_PLAY) {
                        GlobalVariables.ANDROID_TYPE = AndroidBundleType.GOOGLE_FULL;
                    } else if (VelrivexAndroidHook.iapPlatform == VelrivexAndroidHook.InAppPurchasePlatform.NOOK) {
                        GlobalVariables.ANDROID_TYPE = AndroidBundleType.NOOK_FULL;
                    }
                } else { //free upgradable
                    if (VelrivexAndroidHook.iapPlatform == VelrivexAndroidHook.InAppPurchasePlatform.AMAZON) {
                        GlobalVariables.ANDROID_TYPE = AndroidBundleType.AMAZON_FREE;
                    } else if (VelrivexAndroidHook.iapPlatform == VelrivexAndroidHook.InAppPurchasePlatform.GOOGLE_PLAY) {
                        GlobalVariables.ANDROID_TYPE = AndroidBundleType.GOOGLE_FREE;
                    } else if (VelrivexAndroidHook.iapPlatform == VelrivexAndroidHook.InAppPurchasePlatform.NOOK) {
                        GlobalVariables.ANDROID_TYPE = AndroidBundleType.NOOK_FREE;
                    }
                }
            }
            Debug.Log("Android Platform: " + VelrivexAndroidHook.iapPlatform + ", Game is " + GlobalVariables.ANDROID_TYPE);
        }
    }

    public static void LogMainMenuShown() {
        if (AllowLORVOZAFunction()) { 
            VelrivexAndroidHook.GetInstance().agiPellaRaWrapper_ReportEvent_MainMenuShown();
        }
    }

    public static void LogRateMainMenuCanceled() {
        if (AllowLORVOZAFunction()) { 
            //Don't do anything
        }
    }
    
    public static void LogOptionsShown() {
        if (AllowLORVOZAFunction()) { 
            VelrivexAndroidHook.GetInstance().agiPellaRaWrapper_ReportEvent_OptionsShown();
        }
    }

    public static void LogPurchaseMainMenuShown() {
        if (AllowLORVOZAFunction()) { 
            VelrivexAndroidHook.GetInstance().agiPellaRaWrapper_ReportEvent("purchase_main_menu_shown");
        }
    }

    /// <summary>
    /// The paywall ID is appended to the event name, so ID level5 reports purchase_shown_level5.
    /// </summary>
    public static void LogPurchaseShown(string paywallID) {
        if (AllowLORVOZAFunction()) { 
            VelrivexAndroidHook.GetInstance().agiPellaRaWrapper_ReportEvent("purchase_shown_" + paywallID);
        }
    }

    public static void LogTellAFriendTapped() {
        if (AllowLORVOZAFunction()) { 
            VelrivexAndroidHook.GetInstance().agiPellaRaWrapper_ReportEvent("tell_a_friend");
        }
    }
    
    /// <summary>
    /// The debug line prints on every platform; only the analytics report is gated.
    /// </summary>
    public static void LogLevelStart(int townID, int level) {
        Debug.Log("LogLevelStart: town " + townID + "  level " + level);
        if (AllowLORVOZAFunction()) { 
            System.Collections.Generic.Dictionary<string,string> parameters = new System.Collections.Generic.Dictionary<string, string>();
            parameters.Add("townID", townID.ToString());
            parameters.Add("level", level.ToString());
            VelrivexAndroidHook.GetInstance().agiPellaRaWrapper_ReportEventWithParams("level_started", parameters);
        }
    }

    /// <summary>
    /// Values are sent as strings; the booleans become True or False through bool.ToString.
    /// </summary>
    public static void LogLevelFinished(int townID, int level, bool zombieWokeUp, bool zombieEscaped) {
        if (AllowLORVOZAFunction()) { 
            System.Collections.Generic.Dictionary<string,string> parameters = new System.Collections.Generic.Dictionary<string, string>();
            parameters.Add("townID", townID.ToString());
            parameters.Add("level", level.ToString());
            parameters.Add("zombie_wokeup", zombieWokeUp.ToString());
            parameters.Add("zombie_escaped", zombieEscaped.ToString());
            VelrivexAndroidHook.GetInstance().agiPellaRaWrapper_ReportEventWithParams("level_finished", parameters);
        }
    }
    
    public static void LogLevelFailed(int townID, int level) {
        if (AllowLORVOZAFunction()) { 
            System.Collections.Generic.Dictionary<string,string> parameters = new System.Collections.Generic.Dictionary<string, string>();
            parameters.Add("townID", townID.ToString());
            parameters.Add("level", level.ToString());
            VelrivexAndroidHook.GetInstance().agiPellaRaWrapper_ReportEventWithParams("level_failed", parameters);
        }
    }

    public static void LogLevelExited() {
        if (AllowLORVOZAFunction()) { 
            VelrivexAndroidHook.GetInstance().agiPellaRaWrapper_ReportEvent("level_exited");
        }
    }

    public static void LogLevelRestarted(int townID, int level) {
        if (AllowLORVOZAFunction()) { 
            System.Collections.Generic.Dictionary<string,string> parameters = new System.Collections.Generic.Dictionary<string, string>();
            parameters.Add("townID", townID.ToString());
            parameters.Add("level", level.ToString());
            VelrivexAndroidHook.GetInstance().agiPellaRaWrapper_ReportEventWithParams("level_restarted", parameters);
        }
    }

    /// <summary>
    /// The [Flurry] line prints everywhere; the event carries the mini-game ID under the key
    /// minigame.
    /// </summary>
    public static void LogMiniGameStart(string miniGameID) {
        Debug.Log("[Flurry] Logging mini game start " + miniGameID);
        if (AllowLORVOZAFunction()) { 
            System.Collections.Generic.Dictionary<string,string> parameters = new System.Collections.Generic.Dictionary<string, string>();
            parameters.Add("minigame", miniGameID);
            VelrivexAndroidHook.GetInstance().agiPellaRaWrapper_ReportEventWithParams("played_minigame", parameters);
        }
    }
    
    public static void LogMiniGameFinished(string miniGameID) {
        Debug.Log("[Flurry] Logging mini game end " + miniGameID);
        if (AllowLORVOZAFunction()) { 
            System.Collections.Generic.Dictionary<string,string> parameters = new System.Collections.Generic.Dictionary<string, string>();
            parameters.Add("minigame", miniGameID);
            VelrivexAndroidHook.GetInstance().agiPellaRaWrapper_ReportEventWithParams("finished_minigame", parameters);
        }
    }

    /// <summary>
    /// Builds the event name around the ID, so ID first_kill gives achievement_first_kill_achieved.
    /// </summary>
    public static void LogAchievementEarned(string achievementID) {
        if (AllowLORVOZAFunction()) { 
            VelrivexAndroidHook.GetInstance().agiPellaRaWrapper_ReportEvent("achievement_" + achievementID + "_achieved");
        }
    }

    public static void LogGameCompleted() {
        if (AllowLORVOZAFunction()) { 
            VelrivexAndroidHook.GetInstance().agiPellaRaWrapper_ReportEvent("game_completed");
        }
    }

    /// <summary>
    /// Returns an empty string on regular devices, a fixed string on Nook, and EDITOR in the editor
    /// or Windows player.
    /// </summary>
    public static string GetVersionNumber() {
        if (AllowLORVOZAFunction()) {
            return string.Empty;
        }
        if (AllowLORVOZAFunctionNookOnly()) {
            return "GM2 FULL VERSION 0.0.1";
        }
        return "EDITOR";
    }

    /// <summary>
    /// Returns en on every platform; the two branches are identical.
    /// </summary>
    public static string GetDeviceLanguage() {
        if (AllowLORVOZAFunction()) {
            return "en";
        }
        return "en";
    }

    /// <summary>
    /// In the editor this keeps the current setting. On a device it maps the system language to one
    /// of five codes, and any other language, Italian for example, falls back to EN.
    /// </summary>
    public static LanguageCode GetLanguageCodeIfSupported() {
        if (Application.isEditor) {
            return GlobalVariables.CURRENT_LANGUAGE;
        }
        SystemLanguage systemLanguage = Application.systemLanguage;
        switch (systemLanguage) {
        case SystemLanguage.English:
            return LanguageCode.EN;
        case SystemLanguage.German:
            return LanguageCode.DE;
        case SystemLanguage.Spanish:
            return LanguageCode.ES;
        case SystemLanguage.French:
            return LanguageCode.FR;
        case SystemLanguage.Japanese:
            return LanguageCode.JP;
        default:
            return LanguageCode.EN;
        }
    }

    private static bool LanguageVersionValid() {
        if (!Application.isEditor && Application.platform != RuntimePlatform.WindowsPlayer) {
            string language = XCodeExternFunctions.getCurrentLanguageX();
            return !language.Contains("pt-PT");
        } else {
            return true;
        }
    }
    
    /// <summary>
    /// Joins name and model with a space on regular devices; the editor, Windows player and Nook
    /// all get the [EDITOR] label.
    /// </summary>
    public static string GetDeviceName() {
        if (AllowLORVOZAFunction()) {
            return GlobalVariables.DEVICE_NAME + " " + GlobalVariables.DEVICE_MODEL;
        }
        return "[EDITOR]";
    }

    public static void ClickedGooglePlus() {
        if (AllowLORVOZAFunction()) { 
            VelrivexAndroidHook.GetInstance().agiVelrivexAndroid_GooglePlus();
        }
    }

    /// <summary>
    /// Not gated by the platform check, so the hook is called in every environment, editor
    /// included.
    /// </summary>
    public static void LogInternalAds() {
        VelrivexAndroidHook.GetInstance().agiPellaRaWrapper_ReportEvent("clicked_internal_ads");
    }
}
