/*
 * Controls a paywall overlay. Initialize finds the close and unlock buttons by child name, wires
 * them up, localizes the texts and leaves the window hidden. After that, the owner forwards input
 * through the mouse and key methods. Each mouse method returns false while the window is hidden so
 * the caller can route the event elsewhere, and true to consume it. Unlocking hides the window and
 * starts the purchase flow.
 */
using System;
using UnityEngine;

public class PaywallWindow : MonoBehaviour {

    private Button _buttonClose;
    private Button _buttonUnlock;

    public void Initialize() {

        Transform paywallBaseFlipped = gameObject.transform.FindChild("center_objects");
        _buttonClose = gameObject.transform.FindChild("button_close").GetComponent<Button>();
        _buttonUnlock = paywallBaseFlipped.transform.FindChild("button_unlock").GetComponent<Button>();
        Transform restorePurchaseText = gameObject.transform.FindChild("text_restore_purchase");
        restorePurchaseText.gameObject.SetActive(false);

        _buttonClose.InitializeFromPrefab();
        _buttonUnlock.InitializeFromPrefab();

        _buttonClose._buttonPressedEvent = new Button.ButtonPressEvent(OnClose);
        _buttonUnlock._buttonPressedEvent = new Button.ButtonPressEvent(OnUnlock);

        // Each text's current content is used as its localization key. Names containing message
        // are wrapped to their bounds, and names containing TextMesh are left as they are.
        GMText[] texts = this.gameObject.GetComponentsInChildren<GMText>();
        foreach (GMText text in texts) {
            if (text.name.Contains("message")) {
                text.WrapTextFromBounds(Language.Get(text.text));
            } else if (!text.name.Contains("TextMesh")) {
                text.SetText(Language.Get(text.text));
            }
        }
        Hide();
    }

    public void Show() {
        gameObject.SetActive(true);
    }

    public void Hide() {
        gameObject.SetActive(false);
    }

    public void OnClose() {
        Hide();
    }

    public void OnUnlock() {
        Hide();
        LORVOZAFunctions.ActivateGamePurchase();
    }

    public void OnRestore() {
        LORVOZAFunctions.ValidatePurchaseStatus();
    }

    public bool MouseDown(float x, float y) {
        if (!gameObject.activeSelf) {
            return false;
        }
        _buttonClose.MouseDown(x, y);
        _buttonUnlock.MouseDown(x, y);
        return true;
    }

    public bool MouseUp(float x, float y) {
        if (!gameObject.activeSelf) {
            return false;
        }
        _buttonClose.MouseUp(x, y);
        _buttonUnlock.MouseUp(x, y);
        // A release within a quarter of the screen width and an eighth of its height re-checks
        // purchase status; at 1024 by 768 that means x up to 256 and y up to 96.
        if (x <= GlobalVariables.SCREENWIDTH/4f && y <= GlobalVariables.SCREENHEIGHT/8f) {
            OnRestore();
        }
        return true;
    }

    public bool MouseMove(float x, float y) {
        if (!gameObject.activeSelf) {
            return false;
        }
        _buttonClose.MouseMove(x, y);
        _buttonUnlock.MouseMove(x, y);
        return true;
    }

    /// <summary>
    /// Escape closes the window and is reported as handled even if the window is already hidden.
    /// </summary>
    public bool ClickedButton(KeyCode keycode) {
        if (keycode == KeyCode.Escape) {
            OnClose();
            return true;
        }
        return false;
    }
    
}
