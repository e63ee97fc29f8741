/*
 * Stand-in for the Google Mobile Ads SDK's rewarded video, one shared object. No ad service is
 * reached: a load succeeds at once for any ad unit id (an empty one fails), and showing a loaded
 * video opens it, pays its reward and closes it.
 */
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class RewardBasedVideoAd
    {
        static RewardBasedVideoAd instance;

        string adUnitId;
        bool loaded;

#pragma warning disable CS0067 // some are raised only by a tap on the ad, which nothing makes here
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;
#pragma warning restore CS0067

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
            if (string.IsNullOrEmpty(adUnitId))
            {
                loaded = false;
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "Invalid ad unit id" });
                return;
            }
            Debug.Log("[GoogleMobileAds] rewarded video " + adUnitId + " loaded (" + request + ")");
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
                return;
            loaded = false;
            Debug.Log("[GoogleMobileAds] rewarded video " + adUnitId + " shown");
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdRewarded?.Invoke(this, new Reward { Type = "Reward", Amount = 1 });
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
