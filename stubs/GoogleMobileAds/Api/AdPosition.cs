/*
 * Stand-in for the Google Mobile Ads SDK's banner screen positions (the one the game uses).
 */
namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        Bottom,
    }
}
