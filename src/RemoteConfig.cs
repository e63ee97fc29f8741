/// <summary>
/// Holds remote configuration values with local defaults: ad switches per platform, refresh
/// intervals in hours, rate-us mode and coin reward, and analytics sampling and upload settings.
/// InReview checks whether the Android app version appears as a substring of
/// InReviewAppVersionsAndroid. With the defaults that list is "{1.0}", which contains "1.0", so
/// InReview starts true.
/// </summary>
public class RemoteConfig
{
    // [Real]
    public int ConfigVersion;
    public string Sku = OGKey.Sku;
    public string ConfigSource = "local";
    public string InReviewAppVersionsIOS = "{" + OGKey.IOSAppVersion + "}";
    public string InReviewAppVersionsAndroid = "{" + OGKey.AndroidAppVersion + "}";

    // [OGAd]
    public bool EnableOGAdAndroid = true;
    public bool EnableOGAdIOS = false;

    // [OG Server]
    public int OGRemoteConfigRefreshRateInHours = 4;

    // [CrossSell]
    public int OGCrossSellDownloadConfigOnlyAfterXHours = 4;

    // [RateUs]
    public string OGRateUsMode = "NonIncent";
    public int OGRateUsMaxNumOfFeedbackPrompt = 1;
    public int OGRateUsIncentCoins = 20;

    // [Facebook]
    public int OGFacebookRequestMeGapInHours = 4;

    // [Analytics]
    public bool OGAnalyticsEnable = true;
    public string OGAnalyticsAndroidDisabledVersion = "{}";
    public string OGAnalyticsIOSDisableVersion = "{}";
    public float OGAnalyticsSamplingProbability = 0f;
    public int OGAnalyticsUploadIntervalInSeconds = 0;

    public bool InReview
    {
        get
        {
            return InReviewAppVersionsAndroid.Contains(OGKey.AndroidAppVersion + "");
        }
    }
}
