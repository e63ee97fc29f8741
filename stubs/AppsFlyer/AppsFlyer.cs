/*
 * Stand-in for the AppsFlyer attribution SDK's static calls. The attribution service is not reached:
 * each call writes what it would send.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AppsFlyer
{
    public static void setAppsFlyerKey(string key)
    {
        Debug.Log("[AppsFlyer] dev key " + key);
    }

    public static void setAppID(string appId)
    {
        Debug.Log("[AppsFlyer] app id " + appId);
    }

    public static void init(string devKey, string callbackObjectName)
    {
        Debug.Log("[AppsFlyer] would start tracking with dev key " + devKey + ", callbacks to " + callbackObjectName);
    }

    public static void updateServerUninstallToken(string token)
    {
        Debug.Log("[AppsFlyer] would send uninstall token " + token);
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        Debug.Log("[AppsFlyer] would send event " + eventName + " {" +
                  string.Join(", ", eventValues.Select(v => v.Key + ": " + v.Value)) + "}");
    }
}
