/*
 * Stand-in for the Google Mobile Ads SDK's banner view. No ad service is reached: a load succeeds at
 * once for any ad unit id (an empty one fails), and showing or hiding writes what the screen would do.
 */
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        readonly string adUnitId;
        readonly AdSize adSize;
        readonly AdPosition position;

#pragma warning disable CS0067 // some are raised only by a tap on the ad, which nothing makes here
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;
#pragma warning restore CS0067

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.adUnitId = adUnitId;
            this.adSize = adSize;
            this.position = position;
        }

        public void LoadAd(AdRequest request)
        {
            if (string.IsNullOrEmpty(adUnitId))
            {
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "Invalid ad unit id" });
                return;
            }
            Debug.Log("[GoogleMobileAds] banner " + adUnitId + " loaded (" + request + ")");
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Show()
        {
            Debug.Log("[GoogleMobileAds] banner " + adUnitId + " " + adSize + " shown at " + position);
        }

        public void Hide()
        {
            Debug.Log("[GoogleMobileAds] banner " + adUnitId + " hidden");
        }

        public void Destroy()
        {
            Debug.Log("[GoogleMobileAds] banner " + adUnitId + " destroyed");
        }
    }
}
