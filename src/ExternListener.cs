/*
 * Relays each incoming string message to the delegate field of matching name, so other code
 * handles these external callbacks by assigning the fields.
 */
using UnityEngine;

public class ExternListener : MonoBehaviour {
    
    /// <summary>
    /// Each field must be assigned before its method runs, because invoking a null delegate throws
    /// NullReferenceException.
    /// </summary>
    public ExternCallbackEvent _lorvozaOnResumeMode;
    public ExternCallbackEvent _lorvozaOnMainMenuFromGDN;
    public ExternCallbackEvent _lorvozaSplashNotification_Completed;
    public ExternCallbackEvent _processInAppMessage;
    
    public void LORVOZAOnResumeMode(string message) {
        _lorvozaOnResumeMode(message);
    }

    public void LORVOZAOnMainMenuFromGDN(string message) {
        _lorvozaOnMainMenuFromGDN(message);
    }

    public void LORVOZASplashNotification_Completed(string message) {
        _lorvozaSplashNotification_Completed(message);
    }

    public void ProcessInAppMessage(string message) {
        _processInAppMessage(message);
    }
    
    public delegate void ExternCallbackEvent(string message);
}
