/*
 * Starts the attribution SDK on devices when the enable keys allow it, forwards push tokens for
 * uninstall measurement, and reports revenue as rich events. The debug panel adds a log toggle and
 * buttons that send fixed sample events through the same SDK calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class OGAppsFlyer : BasePlugin , IOGAppsFlyer
{
    bool tokenSent  = false;


    public override void Init()
    {
        if (OGKey.EnableAllTech == false
        || OGKey.EnableOGAppsFlyer == false)
        {
            return;
        }
        
        // Stops in the editor, so the key, app ID and init calls run only on devices.
        if (Application.isEditor)
        {
            return;
        }

        // The dev key is set here and passed to init again; the Android package name serves as the
        // app ID.
        AppsFlyer.setAppsFlyerKey(OGKey.OGAppsFlyerDevKey);
        AppsFlyer.setAppID(OGKey.AndroidPackageName);

        // The second argument names the object that receives the SDK's callbacks.
        AppsFlyer.init(OGKey.OGAppsFlyerDevKey, "AppsFlyerTrackerCallbacks");


    }

    /// <summary>
    /// Matches the Firebase Messaging token event signature, and each new token is passed on as the
    /// uninstall token.
    /// </summary>
    public void OnTokenReceived(object sender, Firebase.Messaging.TokenReceivedEventArgs token)
    {
        AppsFlyer.updateServerUninstallToken(token.Token);
    }

    /// <summary>
    /// All values are sent as strings, so revenue must already be formatted, e.g. "9.99"; currency
    /// defaults to USD, and the four fields go out under one fixed event name.
    /// </summary>
    public void SendRevenueEvent(string itemId, string itemType, string revenue, string currency = "USD")
    {
        string eventName = "af_level_achieved";
        var eventValue = new Dictionary<string, string>();
        eventValue.Add("af_content_id", itemId);
        eventValue.Add("af_content_type", itemType);
        eventValue.Add("af_revenue", revenue);
        eventValue.Add("af_currency", currency);
        AppsFlyer.trackRichEvent(eventName, eventValue);
    }

    /// <summary>
    /// Fixed sample purchase of 0.99 USD with quantity 1, sent only from the debug panel.
    /// </summary>
    private void _Event()
    {
        var eventValue = new Dictionary<string, string>();
        eventValue.Add("af_currency", "USD");
        eventValue.Add("af_revenue", "0.99");
        eventValue.Add("af_quantity", "1");
        AppsFlyer.trackRichEvent("af_purchase_1", eventValue);
    }

    /// <summary>
    /// Uses custom keys in place of the standard field names, with 30 TWD and quantity 3.
    /// </summary>
    private void _Event2()
    {
        var eventValue = new Dictionary<string, string>();
        eventValue.Add("tester_currency", "TWD");
        eventValue.Add("tester_revenue", "30");
        eventValue.Add("tester_quantity", "3");
        AppsFlyer.trackRichEvent("af_purchase_3", eventValue);
    }

    private void _Revenue()
    {
        string eventName = "af_level_achieved";
        var eventValue = new Dictionary<string, string>();
        eventValue.Add("af_content_id", "1234567");
        eventValue.Add("af_content_type", "category_a");
        eventValue.Add("af_revenue", "1.99");
        eventValue.Add("af_currency", "USD");
        AppsFlyer.trackRichEvent(eventName, eventValue);
    }

    private void _Revenue2()
    {
        string eventName = "af_level_achieved";
        var eventValue = new Dictionary<string, string>();
        eventValue.Add("af_content_id", "tester");
        eventValue.Add("af_content_type", "category_tester");
        eventValue.Add("af_revenue", "390");
        eventValue.Add("af_currency", "TWD");
        AppsFlyer.trackRichEvent(eventName, eventValue);
    }

    /// <summary>
    /// Registers the panel entries whenever EnableOGAppsFlyer is set, regardless of EnableAllTech.
    /// </summary>
    public override void _RegisterBackdoor()
    {
        if (OGKey.EnableOGAppsFlyer == false)
            return;

        TechMgr.Backdoor.AddTitle("[ OGAppsFlyer ]");

        TechMgr.Backdoor.AddButton("Enable/Disable Logs", delegate ()
        {
            // Flips the log flag inherited from the base plugin.
            m_logEnabled ^= true;
            TechMgr.Backdoor.SetStatus("AppsFlyer Log Enabled = " + m_logEnabled);
        });

        TechMgr.Backdoor.AddSpacing();

        TechMgr.Backdoor.AddButton("Test Event", delegate ()
        {
            _Event();
        });

        TechMgr.Backdoor.AddButton("Test Event 2", delegate ()
        {
            _Event2();
        });

        TechMgr.Backdoor.AddButton("Test Revenue", delegate ()
        {
            _Revenue();
        });

        TechMgr.Backdoor.AddButton("Test Revenue 2", delegate ()
        {
            _Revenue2();
        });

        TechMgr.Backdoor.AddSpacing();

        TechMgr.Backdoor.AddButton("Tester Revenue", delegate ()
        {
            SendRevenueEvent("10015050", "tester's coin", "9.99", "USD");
        });
    }
}
