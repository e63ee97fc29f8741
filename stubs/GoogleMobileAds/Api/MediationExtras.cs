/*
 * Stand-in for the Google Mobile Ads SDK's mediation extras: settings a request carries to a
 * mediated ad network.
 */
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public abstract class MediationExtras
    {
        internal readonly Dictionary<string, string> Extras = new Dictionary<string, string>();
    }
}
