/*
 * Stand-in for the Google Mobile Ads SDK's ad request and its builder: the extras and mediation
 * extras one load carries.
 */
using System.Collections.Generic;
using System.Linq;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// ToString lists each extra and mediation extra as key=value for the load log; the real SDK's
    /// request gives only its type name.
    /// </summary>
    public class AdRequest
    {
        readonly Dictionary<string, string> extras;
        readonly List<MediationExtras> mediationExtras;

        AdRequest(Builder builder)
        {
            extras = new Dictionary<string, string>(builder.extras);
            mediationExtras = new List<MediationExtras>(builder.mediationExtras);
        }

        public override string ToString()
        {
            return string.Join(", ", extras.Concat(mediationExtras.SelectMany(m => m.Extras))
                .Select(e => e.Key + "=" + e.Value));
        }

        public class Builder
        {
            internal readonly Dictionary<string, string> extras = new Dictionary<string, string>();
            internal readonly List<MediationExtras> mediationExtras = new List<MediationExtras>();

            public Builder AddExtra(string key, string value)
            {
                extras[key] = value;
                return this;
            }

            public Builder AddMediationExtras(MediationExtras extras)
            {
                mediationExtras.Add(extras);
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest(this);
            }
        }
    }
}
