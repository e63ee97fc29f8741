/*
 * Stand-in for the Google Mobile Ads SDK's rewarded video, one shared object (see MobileAd): showing
 * a loaded video pays its reward between opening and closing.
 */
using System;

namespace GoogleMobileAds.Api
{
    public class RewardBasedVideoAd : MobileAd
    {
        static RewardBasedVideoAd instance;

        public event EventHandler<Reward> OnAdRewarded;

        public static RewardBasedVideoAd Instance
        {
            get { return instance ?? (instance = new RewardBasedVideoAd()); }
        }

        RewardBasedVideoAd()
        {
        }

        internal static void ResetAll()
        {
            instance = null;
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            this.adUnitId = adUnitId;
            Load(request);
        }

        public void Show()
        {
            Open(() => OnAdRewarded?.Invoke(this, new Reward { Type = "Reward", Amount = 1 }));
        }
    }
}
