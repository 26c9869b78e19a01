/*
 * Declares native entry points that are linked into the player itself ("__Internal") and called
 * through P/Invoke. They cover menu buttons, subscription and purchase status, ad-update control,
 * app and device information, and analytics-style event logging. The C# side holds no logic: each
 * call goes straight to the symbol named in EntryPoint. On a build where the symbol is absent, the
 * call throws EntryPointNotFoundException, so callers have to restrict these calls to builds that
 * include the native code.
 */
using UnityEngine;
using System.Runtime.InteropServices; // required for [DllImport] attribute

public class XCodeExternFunctions {
  /// <summary>
  /// Each EntryPoint repeats the method name, so renaming a C# method does not change which native
  /// symbol it binds to.
  /// </summary>
  [DllImport ("__Internal", EntryPoint = "moreGamesButtonPressedX")]
  public static extern void moreGamesButtonPressedX();
  [DllImport ("__Internal", EntryPoint = "isUserSubscribedX")]
  public static extern bool isUserSubscribedX();
  [DllImport ("__Internal", EntryPoint = "iSplashButtonPressedX")]
  public static extern void iSplashButtonPressedX();
  [DllImport ("__Internal", EntryPoint = "supportButtonPressedX")]
  public static extern void supportButtonPressedX();
  [DllImport ("__Internal", EntryPoint = "showPrivacyButtonPressedX")]
  public static extern void showPrivacyButtonPressedX();
  [DllImport ("__Internal", EntryPoint = "showTermsButtonPressedX")]
  public static extern void showTermsButtonPressedX();
  [DllImport ("__Internal", EntryPoint = "tellAFriendButtonPressedX")]
  public static extern void tellAFriendButtonPressedX(string address, string subject, string body);
  [DllImport ("__Internal", EntryPoint = "triggerRatingX")]
  public static extern void triggerRatingX();
  [DllImport ("__Internal", EntryPoint = "mainMenuRateAppTriggerX")]
  public static extern void mainMenuRateAppTriggerX();
  /// <summary>
  /// The start, stop, resume and pause calls only forward to native code; the C# side keeps no ad
  /// state of its own.
  /// </summary>
  [DllImport ("__Internal", EntryPoint = "startAdsUpdateX")]
  public static extern void startAdsUpdateX();
  [DllImport ("__Internal", EntryPoint = "stopAdsUpdateX")]
  public static extern void stopAdsUpdateX();
  [DllImport ("__Internal", EntryPoint = "resumeAdsUpdateX")]
  public static extern void resumeAdsUpdateX();
  [DllImport ("__Internal", EntryPoint = "pauseAdsUpdateX")]
  public static extern void pauseAdsUpdateX();
  [DllImport ("__Internal", EntryPoint = "getPurchaseInfoX")]
  public static extern void getPurchaseInfoX();
  [DllImport ("__Internal", EntryPoint = "activateGamePurchaseX")]
  public static extern void activateGamePurchaseX();
  [DllImport ("__Internal", EntryPoint = "validatePurchaseStatusX")]
  public static extern void validatePurchaseStatusX();
  [DllImport ("__Internal", EntryPoint = "checkPurchaseStatusX")]
  public static extern bool checkPurchaseStatusX();
  [DllImport ("__Internal", EntryPoint = "getBundleIdX")]
  public static extern string getBundleIdX();
  [DllImport ("__Internal", EntryPoint = "getVersionNumberX")]
  public static extern string getVersionNumberX();
  [DllImport ("__Internal", EntryPoint = "getCurrentLanguageX")]
  public static extern string getCurrentLanguageX();
  [DllImport ("__Internal", EntryPoint = "getDeviceNameX")]
  public static extern string getDeviceNameX();
  [DllImport ("__Internal", EntryPoint = "logMainMenuShownX")]
  public static extern void logMainMenuShownX();
  [DllImport ("__Internal", EntryPoint = "logRateMainMenuCanceledX")]
  public static extern void logRateMainMenuCanceledX();
  [DllImport ("__Internal", EntryPoint = "logOptionsShownX")]
  public static extern void logOptionsShownX();
  [DllImport ("__Internal", EntryPoint = "logPurchaseSuccessfulX")]
  public static extern void logPurchaseSuccessfulX();
  [DllImport ("__Internal", EntryPoint = "logPurchaseSuccessfulWithIDX")]
  public static extern void logPurchaseSuccessfulWithIDX(string iapID);
  [DllImport ("__Internal", EntryPoint = "logPurchaseMainMenuShownX")]
  public static extern void logPurchaseMainMenuShownX();
  [DllImport ("__Internal", EntryPoint = "logPurchasePayWallShownX")]
  public static extern void logPurchasePayWallShownX(string paywallID);
  [DllImport ("__Internal", EntryPoint = "logLevelStartX")]
  public static extern void logLevelStartX(string levelID);
  [DllImport ("__Internal", EntryPoint = "logLevelFinishedX")]
  public static extern void logLevelFinishedX(string levelID);
  [DllImport ("__Internal", EntryPoint = "logMiniGameStartX")]
  public static extern void logMiniGameStartX(string miniGameID);
  [DllImport ("__Internal", EntryPoint = "logMiniGameSkippedX")]
  public static extern void logMiniGameSkippedX(string miniGameID);
  [DllImport ("__Internal", EntryPoint = "logMiniGameFinishedX")]
  public static extern void logMiniGameFinishedX(string miniGameID);
  [DllImport ("__Internal", EntryPoint = "logAchievementEarnedX")]
  public static extern void logAchievementEarnedX(string achievementID);
  [DllImport ("__Internal", EntryPoint = "logTellAFriendTappedX")]
  public static extern void logTellAFriendTappedX();
  [DllImport ("__Internal", EntryPoint = "logIAPButtonTappedX")]
  public static extern void logIAPButtonTappedX(int purchaseButton);
  [DllImport ("__Internal", EntryPoint = "logGameCompletedX")]
  public static extern void logGameCompletedX();
}
