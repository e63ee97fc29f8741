/*
 * The device's native UI: alerts, the on-screen keyboard, the share sheet and the app store. The
 * device is not rebuilt: each call writes what the device would show, and the device's answer
 * comes back by method name on this plugin's object, as native code sends it (OnAlertDismissed with
 * the button index, OnKeyboardDone with the text typed).
 */
using UnityEngine;

public class OGNativeHelper : BasePlugin
{
    public delegate void OnAlertDismissedDelegate(int buttonIndex);

    private OnAlertDismissedDelegate alertDismissed;
    private OnKeyboardDoneEvent keyboardDone;

    public void ShowAlert(string title, string message, string button0, string button1, OnAlertDismissedDelegate onDismissed = null)
    {
        alertDismissed = onDismissed;
        Debug.LogFormat("[OGNativeHelper] Alert: {0}\n{1}\n[0] {2}{3}", title, message, button0,
            string.IsNullOrEmpty(button1) ? string.Empty : "   [1] " + button1);
    }

    public void OpenKeyboard(string text, OnKeyboardDoneEvent onDone, TouchScreenKeyboardType keyboardType,
        bool autocorrection, bool multiline, bool secure, bool alert, string placeholder)
    {
        keyboardDone = onDone;
        Debug.LogFormat("[OGNativeHelper] Keyboard ({0}{1}{2}): [{3}] placeholder [{4}]", keyboardType,
            multiline ? ", multiline" : string.Empty, secure ? ", secure" : string.Empty, text, placeholder);
    }

    public void ShareGIFLink(string text, string link)
    {
        Debug.LogFormat("[OGNativeHelper] Share: {0} {1}", text, link);
    }

    public void OpenDeviceAppStore(string iosAppId, string androidPackageName)
    {
        if (OGPlatform.IsIOS)
            Application.OpenURL("itms-apps://itunes.apple.com/app/id" + iosAppId);
        else
            Application.OpenURL("market://details?id=" + androidPackageName);
    }

    public void OnAlertDismissed(string buttonIndex)
    {
        OnAlertDismissedDelegate callback = alertDismissed;
        alertDismissed = null;
        if (callback != null)
            callback(int.Parse(buttonIndex));
    }

    public void OnKeyboardDone(string text)
    {
        OnKeyboardDoneEvent callback = keyboardDone;
        keyboardDone = null;
        if (callback != null)
            callback(text);
    }
}
