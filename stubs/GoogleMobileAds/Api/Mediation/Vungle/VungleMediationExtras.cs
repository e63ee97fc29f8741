/*
 * Stand-in for the Google Mobile Ads Vungle mediation adapter's extras: the Vungle placements an
 * interstitial or rewarded-video request may fill from.
 */
namespace GoogleMobileAds.Api.Mediation.Vungle
{
    public class VungleInterstitialMediationExtras : MediationExtras
    {
        public void SetAllPlacements(string[] placements)
        {
            Extras["allPlacements"] = string.Join(",", placements);
        }
    }

    public class VungleRewardedVideoMediationExtras : MediationExtras
    {
        public void SetAllPlacements(string[] placements)
        {
            Extras["allPlacements"] = string.Join(",", placements);
        }
    }
}
