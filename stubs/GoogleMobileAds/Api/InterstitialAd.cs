/*
 * Stand-in for the Google Mobile Ads SDK's interstitial ad. No ad service is reached: a load succeeds
 * at once for any ad unit id (an empty one fails), and showing a loaded ad opens and closes it.
 */
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;

#pragma warning disable CS0067 // some are raised only by a tap on the ad, which nothing makes here
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;
#pragma warning restore CS0067

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            if (string.IsNullOrEmpty(adUnitId))
            {
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "Invalid ad unit id" });
                return;
            }
            Debug.Log("[GoogleMobileAds] interstitial " + adUnitId + " loaded (" + request + ")");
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
            Debug.Log("[GoogleMobileAds] interstitial " + adUnitId + " shown");
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy()
        {
            loaded = false;
        }
    }
}
