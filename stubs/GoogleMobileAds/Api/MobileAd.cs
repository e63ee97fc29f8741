/*
 * Stand-in for what the Google Mobile Ads SDK's ad objects share: their events and a plain ad
 * service. No ad service is reached: a load succeeds at once for any ad unit id (an empty one
 * fails), and showing a loaded ad opens it, pays a video's reward and closes it.
 */
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public abstract class MobileAd
    {
        protected string adUnitId;
        protected bool loaded;

#pragma warning disable CS0067 // some are raised only by a tap on the ad, which nothing makes here
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;
#pragma warning restore CS0067

        protected void Load(AdRequest request)
        {
            loaded = !string.IsNullOrEmpty(adUnitId);
            if (!loaded)
            {
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "Invalid ad unit id" });
                return;
            }
            Debug.Log("[GoogleMobileAds] " + GetType().Name + " " + adUnitId + " loaded (" + request + ")");
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        protected void Open(Action whileOpen)
        {
            if (!loaded)
                return;
            loaded = false;
            Debug.Log("[GoogleMobileAds] " + GetType().Name + " " + adUnitId + " shown");
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            whileOpen?.Invoke();
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
