/*
 * Central build and service settings read through static members: app identity, platform versions,
 * server, analytics, geo-lookup, Facebook, ads, rate-us text, billing products and store links.
 * Static initializers run in the order written. Values such as AppShortNameOnDevice,
 * AndroidPackageName, BundleId, DeepLinkScheme and the store links are built once from the fields
 * above them when the class is first used. Changing isDemo or IsDevMode at runtime after that does
 * not rebuild them, and AppVersion and BuildNumber become platform-specific only after
 * SetPlatformValues runs.
 */
using GoogleMobileAds.Api;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using UnityEngine;

public class OGKey 
{
    /// <summary>
    /// Not readonly, but read by readonly initializers below, so only its value at type
    /// initialization affects the package name and short name.
    /// </summary>
    public static bool isDemo = false;
    public static bool IsDevMode = false;

    public static readonly int GameFps = 60;
    public static bool isPortrait = true;
    public static readonly bool EnableAllTech = true;
    public static readonly bool EnableTechLogs = false; 

    /// <summary>
    /// These are defaults until SetPlatformValues copies the iOS or Android pair over them.
    /// </summary>
    public static string AppVersion = "1.0";
    public static int BuildNumber = 1;

    // Basic Project Info
    public static readonly string Sku = "tablefull";
    /// <summary>
    /// With IsDevMode false this yields the display name; with it true, the Sku is shown instead.
    /// </summary>
    public static readonly string AppShortNameOnDevice = IsDevMode? Sku: "Ping Pong King";
    public static readonly string AppStoreTitle = "Not_yet_set";
    public static readonly string ProjectVersionCode = "m11";
    public static readonly int GameDBClassVersionNum = 1;

    // iOS Specific (used in iOS only)
    public static readonly string IOSAppVersion = "1.0";
    public static readonly int IOSBuildNumber = 1;
    public static readonly string IOSAppId = "Not_yet_set";
    public static readonly int IOSDeepLinkSchemeIndex = 0;

    // Android Specific (used in Android only)
    public static readonly string AndroidAppVersion = "1.0";
    public static readonly int AndroidBuildNumber = 2;

    // OG Server Settings
    public static readonly string OGServerApiPath     = "https://server.example/api/v4";
    public static readonly string OGServerApiKey = "YOUR_SERVER_API_KEY";

    public static readonly string NoInternetTitle     = "Unable to Connect to Internet";
    public static readonly string NoInternetMessage   = "Sorry, we are unable to connect you to the internet for now. Please check your internet connection and try again later.";
    public static readonly string NoInternetPositiveButton    = "OK";

    // Remote Config - Default Values
    public static readonly string OGRemoteSku = Sku;
    public static readonly string OGRemoteServerPath = OGServerApiPath;

    // [Datastore]
    public static readonly bool OGDatastoreSaveAsXml = false;
    public static readonly bool EnableOGDatastoreCountLog = false;

    // [Tuner]
    public static readonly bool EnableOGTuner = false;

    // [AppFlyers]
    public static readonly bool EnableOGAppsFlyer = false;
    public static readonly string OGAppsFlyerDevKey = string.Empty;

    // [Analytics]
    public static readonly bool EnableOGAnalytics = true;
    public static readonly bool EnableSamplingUser = false;
    public static readonly string OGAnalyticsUrl = "https://analytics.example";
    public static readonly string OGAnalyticsApiKey = "YOUR_ANALYTICS_API_KEY";

    // [Geoip]
    public static readonly bool EnableOGGeoip = true;
    public static readonly string OGGeoipUrl = "https://geoip.maxmind.com/geoip/v2.1/country/me";
    public static readonly string OGGeoipUserId = "YOUR_GEOIP_USER_ID";
    public static readonly string OGGeoipLicenseKey = "YOUR_GEOIP_LICENSE_KEY";

    // [Facebook]
    public static readonly bool EnableOGFacebook = true;
    public static readonly string FacebookAppID = "YOUR_FACEBOOK_APP_ID";
    public static readonly string FacebookAppNamespace = "rentelortablefull";

    // [Crashlytics]
    public static readonly bool EnableOGCrashlytics = false;

    // [Ad]
    public static bool EnableOGAd { get { return TechMgr.Remote.Config.EnableOGAdAndroid; } }
    public static readonly string OGAdIOSBannerUnitId = string.Empty;
    public static readonly string OGAdIOSInterstitialUnitId = string.Empty;
    public static readonly string OGAdIOSVideoUnitId = string.Empty;

    public static readonly string OGAdAndroidBannerUnitId = string.Empty;
    public static readonly string OGAdAndroidInterstitialUnitId = string.Empty;
    public static readonly string OGAdAndroidVideoUnitId = "YOUR_ADMOB_VIDEO_UNIT_ID";

    public static readonly bool OGAdEnableVungleMediation = false;
    public static readonly string[] OGAdIOSVungleInterstitialID = new string[1] { string.Empty };
    public static readonly string[] OGAdIOSVungleVideoID = new string[1] { string.Empty };
    public static readonly string[] OGAdAndroidVungleInterstitialID = new string[1] { string.Empty };
    public static readonly string[] OGAdAndroidVungleVideoID = new string[1] { string.Empty };

    public static readonly AdPosition OGAdBannerPosition = AdPosition.Bottom;

    /// <summary>
    /// AdSize takes width then height, so the native slot is 300 by 100 density-independent pixels,
    /// placed at the bottom of the screen.
    /// </summary>
    public static readonly AdSize OGAdNativeSize = new AdSize(300, 100);
    public static readonly AdPosition OGAdNativePosition = AdPosition.Bottom;

    // [CrossSell]
    public static readonly bool EnableOGCrossSell = false;
    public static readonly string OGCrossSellPriorityKey = Sku;

    // [RateUs]
    public static readonly bool EnableOGRateUs = false;
    /// <summary>
    /// Rate-us texts come in incentivized, non-incentivized and non-five-star sets. Strings holding
    /// {0} are composite-format patterns and need string.Format with one argument. Formatted with
    /// the remote default OGRateUsIncentCoins of 20, the incentivized thank title reads "20 Free
    /// Coins".
    /// </summary>
    public static readonly string OGRateUsAskTitleIncent = "One Time Offer";
    public static readonly string OGRateUsAskMessageIncent = "Rate Us 5★ and get {0} FREE coins instantly!\n\nOffer limited to this prompt only";
    public static readonly string OGRateUsThankTitleIncent = "{0} Free Coins";
    public static readonly string OGRateUsThankMessageIncent = "Thank you for your kind rating! We have added {0} free coins for you.";
    public static readonly string OGRateUsAskTitleNonIncent = "Love This Game?";
    public static readonly string OGRateUsAskMessageNonIncent = "Rate us 5★, please?  :)";
    public static readonly string OGRateUsThankTitleNonIncent = "Greatly Appreciated!";
    public static readonly string OGRateUsThankMessageNonIncent = "Thank you for your kind rating!";
    public static readonly string OGRateUsAskTitleNon5Star = "Love This Game?";
    public static readonly string OGRateUsAskMessageNon5Star = "Rate us, please?  :)";
    public static readonly string OGRateUsThankTitleNon5Star = "Greatly Appreciated!";
    public static readonly string OGRateUsThankMessageNon5Star = "Thank you for your kind rating!";

    // [IAP]
    public static readonly bool EnableOGBilling = false;
    public static readonly string OGIapAndroidInAppBillingBase64EncodedRSAPublicKey = string.Empty;

    /// <summary>
    /// A mutable list, not readonly, of store products. It has two consumable coin packs that can
    /// be bought repeatedly and one non-consumable ad removal that is owned once. PriceString is
    /// fixed display text, not a price fetched from the store.
    /// </summary>
    public static List<OGBillingProductData> OGBillingProductDataList = new List<OGBillingProductData>
    {
        new OGBillingProductData { Id = "coin_50",   ProductType = ProductType.Consumable, PriceString = "US$0.99" },
        new OGBillingProductData { Id = "coin_100",  ProductType = ProductType.Consumable, PriceString = "US$1.99" },
        new OGBillingProductData { Id = "removeads", ProductType = ProductType.NonConsumable, PriceString = "US$0.99"},
    };

    // [Promotion]
    public static readonly bool EnableOGPromotion = false;

    // [CloudData]
    public static readonly bool EnableOGCloudData = false;

    // [GoogleAnalytics]
    public static readonly bool EnableOGGoogleAnalytics = false;

    // [DynamicLink Info]
    public static readonly bool EnableOGDynamicLink = false;

    // AndroidPackageName
    public static readonly string AndroidPackageName = isDemo ? "com.norteren." + Sku : "com.rentelor." + Sku;

    // BundleId
    public static readonly string BundleId = AndroidPackageName;

    // DynamicLink Schemes (Dynamic Link Schemes are not allow to contain . or _ characters. They must be unique.)
    public static readonly string DeepLinkScheme = "comrentelor" + Sku;
    /// <summary>
    /// Built from the same prefix as DeepLinkScheme plus IOSDeepLinkSchemeIndex passed through
    /// OGTechUtil.PadZero with width 4.
    /// </summary>
    public static readonly string DeepLinkSchemeIOS9Index = "comrentelor" + OGTechUtil.PadZero(IOSDeepLinkSchemeIndex, 4);

    // iOS Web / Mac / iPad Links
    public static readonly string ItunesLinkForWeb = "https://itunes.apple.com/us/app/id" + IOSAppId + "?mt=8";
    /// <summary>
    /// Both iTunes links splice IOSAppId into the path and differ only in scheme. The https form
    /// opens in a browser; the itms-apps form opens the store app on the device.
    /// </summary>
    public static readonly string ItunesLinkForIOSDevice = "itms-apps://itunes.apple.com/us/app/id" + IOSAppId + "?mt=8";

    // Android Web / Tablet Links
    public static readonly string GooglePlayLinkForWeb = "https://play.google.com/store/apps/details?id=" + BundleId;
    /// <summary>
    /// Both Play links end in BundleId, which equals AndroidPackageName, so they follow the isDemo
    /// choice made at initialization.
    /// </summary>
    public static readonly string GooglePlayLinkForAndroidDevice = "market://details?id=" + BundleId;

    /// <summary>
    /// Overwrites AppVersion and BuildNumber from the matching platform constants, which gives
    /// "1.0" and 2 on Android. On any other platform the defaults "1.0" and 1 stay. Code that reads
    /// these before this call sees the defaults.
    /// </summary>
    public static void SetPlatformValues()
    {
        if (OGPlatform.IsIOS)
        {
            AppVersion = IOSAppVersion;
            BuildNumber = IOSBuildNumber;
        }
        else if (OGPlatform.IsAndroid)
        {
            AppVersion = AndroidAppVersion;
            BuildNumber = AndroidBuildNumber;
        }
    }
}
