/*
 * Creates a fixed set of plugin components as children of this object, starts them, and exposes
 * each one through a static property. Init must run first. It loads platform values, creates every
 * plugin, starts the core ones unconditionally, and starts each optional one only when the master
 * switch and that plugin's own flag are both set. It then wires the backdoor callbacks. Pause
 * events are forwarded in a fixed order: stats, cloud data and native helper first, then the
 * remaining plugins, then analytics and datastore last.
 */
using System;
using Stores;
using UnityEngine;
using System.Collections.Generic;

public class TechMgr : Singleton<TechMgr>
{
    public static readonly string EngineVersion = "10.6";
	/// <summary>
	/// Built once from EngineVersion at type load, giving "OGEngine-v10.6".
	/// </summary>
	public static readonly string EngineVersionString = string.Format("OGEngine-v{0}", EngineVersion);
	public static readonly string EngineTestedOnUnityVersion = "2017.3.0f3";

    /// <summary>
    /// These static fields are assigned only in Init, so every property below returns null until
    /// Init has run, and a second Init would replace them.
    /// </summary>
    static private OGNativeHelper _nativeHelper = null;
	static private OGBackdoor _backdoor = null;
	static private OGDatastore _datastore = null;
	static private OGRemote _remote = null;
    static private OGAd _ad = null;
	static private OGStats _stats = null;
    static private NOGCloudData.OGCloudData _cloudData = null;
    static private OGCrossSell _crossSell = null;
    static private OGDynamicLink _dynamicLink = null;
    static private OGFacebook _facebook = null;
    static private OGGeoip _geoip = null;
    static private OGGoogleAnalytics _googleAnalytics = null;
    static private OGBilling _billing = null;
	static private OGPromotion _promotion = null;
	static private OGAnalytics _analytics = null;
	static private OGTuner _Tuner = null;
    static private OGRateUs _rateUs = null;
    static private OGCrashlytics _crashlytics = null;

	/// <summary>
	/// Holds the plugins in creation order, which sets the order for core start-up, backdoor
	/// registration and pause forwarding.
	/// </summary>
	private List<BasePlugin> Plugins;

	private TechMgr() {}

	public void Init()
	{
        CheckUnityVersion();

		// Runs before any OGKey flag below is read, so the log and enable switches reflect the
		// platform values.
		OGKey.SetPlatformValues();

		Plugins = new List<BasePlugin>();

		// Passing true marks a plugin as core: datastore, stats, remote, backdoor and native
		// helper. Tuner is created first but is optional.
		_Tuner = AddPlugin<OGTuner>();
		_datastore = AddPlugin<OGDatastore>(true);
		_stats = AddPlugin<OGStats>(true);
		_remote = AddPlugin<OGRemote>(true);
		_analytics = AddPlugin<OGAnalytics>();
        _googleAnalytics = AddPlugin<OGGoogleAnalytics>();
        _backdoor = AddPlugin<OGBackdoor>(true);
		_nativeHelper = AddPlugin<OGNativeHelper>(true);
        _ad = AddPlugin<OGAd>();
        _crashlytics = AddPlugin<OGCrashlytics>();
        _dynamicLink = AddPlugin<OGDynamicLink>();
        _cloudData = AddPlugin<NOGCloudData.OGCloudData>();
        _crossSell = AddPlugin<OGCrossSell>();
        _geoip = AddPlugin<OGGeoip>();
        _billing = AddPlugin<OGBilling>();
		_promotion = AddPlugin<OGPromotion>();
        _rateUs = AddPlugin<OGRateUs>();
        _facebook = AddPlugin<OGFacebook>();

        // Every plugin gets the log flag, even one that is never started; core plugins start here
        // in list order.
        foreach(BasePlugin plugin in Plugins) {
            plugin.LogEnabled = OGKey.EnableTechLogs;

            if (plugin.IsCorePlugin)
            {
				InitPlugin(plugin);
			}
		}

        // An optional plugin whose flags are off still exists as a component, but its Init is
        // never called. The start order here differs from the creation order.
        if (OGKey.EnableAllTech)
        {
            if (OGKey.EnableOGAd)
            {
                InitPlugin(_ad);
            }
            if (OGKey.EnableOGCloudData)
            {
                InitPlugin(_cloudData);
            }
            if (OGKey.EnableOGCrossSell)
            {
                InitPlugin(_crossSell);
            }
            if (OGKey.EnableOGGeoip)
            {
                InitPlugin(_geoip);
            }
            if (OGKey.EnableOGBilling)
            {
                InitPlugin(_billing);
            }
			if (OGKey.EnableOGPromotion)
			{
				InitPlugin(_promotion);
			}
            if (OGKey.EnableOGAnalytics)
            {
                InitPlugin(_analytics);
            }
            if (OGKey.EnableOGTuner)
            {
                InitPlugin(_Tuner);
            }
            if (OGKey.EnableOGRateUs)
            {
                InitPlugin(_rateUs);
            }
            if (OGKey.EnableOGFacebook)
            {
                InitPlugin(_facebook);
            }
			if (OGKey.EnableOGDynamicLink)
			{
				InitPlugin(_dynamicLink);
			}
			if (OGKey.EnableOGGoogleAnalytics)
			{
				InitPlugin(_googleAnalytics);
			}
			if (OGKey.EnableOGCrashlytics)
			{
				InitPlugin(_crashlytics);
			}
		}

		// Init Game Backdoor
		_backdoor.SetKnobPosition(BackdoorKnobPosition.TopRight);
		_backdoor.SetKnobTextColor(Color.black);
        // Delegates fire in the order they were added, so GameMgr's handler runs before the plugin
        // buttons are populated.
        _backdoor.onBackdoorAuthorizedDelegate += Singleton<GameMgr>.Instance.OnBackdoorAuthorizedDelegate;
        _backdoor.onBackdoorAuthorizedDelegate += OGBackdoor_PopulateBackdoorButtons;
	}

    void CheckUnityVersion()
    {
    }

    /// <summary>
    /// Calls _RegisterBackdoor on every created plugin, including optional ones that were never
    /// started.
    /// </summary>
    void OGBackdoor_PopulateBackdoorButtons()
    {
        foreach (BasePlugin plugin in Plugins)
        {
            plugin._RegisterBackdoor();
        }
    }

    #region Pause/Resume
    /// <summary>
    /// These five plugins are called outside the loop to fix their position in the order, and the
    /// loop skips them by reference so none is notified twice.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        Stats._OnApplicationPause(pauseStatus);
        CloudData._OnApplicationPause(pauseStatus);
        NativeHelper._OnApplicationPause(pauseStatus);

        foreach (BasePlugin plugin in Plugins)
        {
            if (plugin != Stats && plugin != Analytics && plugin != Datastore && plugin != CloudData && plugin != NativeHelper)
            {
                plugin._OnApplicationPause(pauseStatus);
            }
        }

        Analytics._OnApplicationPause(pauseStatus);
        Datastore._OnApplicationPause(pauseStatus);
    }
    #endregion

    /// <summary>
    /// Catches and logs each plugin's failure under its type name so one bad plugin does not stop
    /// the others from starting.
    /// </summary>
    private void InitPlugin(BasePlugin plugin)
    {
        try
        {
            plugin.Init();
        }
        catch (Exception ex)
        {
            Debug.LogErrorFormat("Exception caught({0}): {1}", plugin.GetType().Name, ex.ToString());
        }
	}

	/// <summary>
	/// Creates a child GameObject named "~" plus the type name, for example "~OGAd", adds T as a
	/// component, and records it in Plugins. Plugins must already be allocated, so this works only
	/// after Init creates the list.
	/// </summary>
	private T AddPlugin<T>(bool isCorePlugin = false) where T : BasePlugin
	{
		GameObject GO = new GameObject();
		GO.name = string.Format("~{0}", typeof(T).Name);
		GO.transform.SetParent(this.gameObject.transform);
		T plugin = (T)GO.AddComponent(typeof(T));
		plugin.IsCorePlugin = isCorePlugin;
		Plugins.Add(plugin);
		return plugin;
	}

    /// <summary>
    /// Each accessor returns the stored reference even if that plugin was never started.
    /// </summary>
    public static OGNativeHelper NativeHelper
    {
        get
        {
            return _nativeHelper;
        }
    }

	public static OGBackdoor Backdoor
	{
		get
		{
			return _backdoor;
		}
	}

	public static OGDatastore Datastore
	{
		get
		{
			return _datastore;
		}
	}

	public static OGRemote Remote
	{
		get
		{
			return _remote;
		}
	}

    public static OGAd Ad
    {
        get
        {
            return _ad;
        }
    }
        
    public static OGStats Stats
    {
        get
        {
            return _stats;
        }
    }

    public static NOGCloudData.OGCloudData CloudData
    {
        get
        {
            return _cloudData;
        }
    }

    public static OGCrossSell CrossSell
    {
        get
        {
            return _crossSell;
        }
    }

    public static OGDynamicLink DynamicLink
    {
        get
        {
            return _dynamicLink;
        }
    }

    public static OGFacebook Facebook
    {
        get
        {
            return _facebook;
        }
    }

    public static OGGeoip Geoip
    {
        get
        {
            return _geoip;
        }
    }

    public static OGGoogleAnalytics Googleanalytics
    {
        get
        {
            return _googleAnalytics;
        }
    }

    public static OGBilling Billing
    {
        get
        {
            return _billing;
        }
    }

	public static OGPromotion Promotion
	{
		get
		{
			return _promotion;
		}
	}

	public static OGAnalytics Analytics
	{
		get
		{
			return _analytics;
		}
	}

	/// <summary>
	/// Returns the tuner, which is always created but started only when both its flag and
	/// EnableAllTech are set.
	/// </summary>
	public static OGTuner Tuner
	{
		get
		{
			return _Tuner;
		}
	}

    public static OGRateUs RateUs
    {
        get
        {
            return _rateUs;
        }
    }

    /// <summary>
    /// Crashlytics is created after the ad plugin but, like the other optional plugins, starts only
    /// under its own flag.
    /// </summary>
    public static OGCrashlytics Crashlytics
    {
        get
        {
            return _crashlytics;
        }
    }
}
