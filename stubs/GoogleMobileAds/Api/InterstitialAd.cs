/*
 * Stand-in for the Google Mobile Ads SDK's interstitial ad (see MobileAd).
 */
namespace GoogleMobileAds.Api
{
    public class InterstitialAd : MobileAd
    {
        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            Load(request);
        }

        public void Show()
        {
            Open(null);
        }

        public void Destroy()
        {
            loaded = false;
        }
    }
}
