/*
 * The plugin interfaces (the calls game code makes on each plugin) and the delegates the plugins
 * hand their results through.
 */
using System.Collections.Generic;

public delegate void OGAdDelegate();
public delegate void OGAdDelegateFail(string message);
/// <summary>
/// This reports the reward's type and its amount.
/// </summary>
public delegate void OGAdDelegateReward(string type, double amount);

/// <summary>
/// Only the code and isSuceess must be given. The other values default to not used, not exceeded,
/// not expired, a quantity of 0, no expiry date, and a reward of 1 "coin".
/// </summary>
public delegate void OGPromotionDel(string promotion_code, bool isSuceess, bool isUsed = false, bool isDifferentSku = false, bool isDisableCode = false, bool isExceed = false, int code_redemption_quantity = 0, bool isExpired = false, string promotion_expiry_date = "", int reward_quantity = 1, string reward_currency = "coin");

public delegate void OnKeyboardDoneEvent(string text);

/// <summary>
/// GameMgr calls LoadVideo at Init and again after each video closes, so one video is loaded ahead
/// of time.
/// </summary>
public interface IOGAd
{
    void LoadVideo();
    bool HasVideo();
    void ShowVideo();
}

public interface IOGAnalytics
{
    void LogEvent(string eventName, List<AnalyticsAutoDB.Event.Value> values);
    void PostDataToServer();
}

public interface IOGRateUs
{
    void ShowRateUs();
    void ShowRateUsIfConditionOk(List<int> showInAppTimeMinuteList);
}

public interface IOGPromotion
{
    void Redeem(OGPromotionDel onRedeemComplete);
}

public interface IOGAppsFlyer
{
    /// <summary>
    /// Revenue is passed as a string, and currency defaults to "USD" when left out.
    /// </summary>
    void SendRevenueEvent(string itemId, string itemType, string revenue, string currency = "USD");
}
