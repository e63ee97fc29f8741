/*
 * Stand-in for the Google Mobile Ads SDK's banner view (see MobileAd): showing or hiding writes
 * what the screen would do.
 */
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class BannerView : MobileAd
    {
        readonly AdSize adSize;
        readonly AdPosition position;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.adUnitId = adUnitId;
            this.adSize = adSize;
            this.position = position;
        }

        public void LoadAd(AdRequest request)
        {
            Load(request);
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
