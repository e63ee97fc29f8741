/*
 * Stand-in for the Google Mobile Ads SDK's reward event args: what a watched video pays out.
 */
using System;

namespace GoogleMobileAds.Api
{
    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }
}
