// Stand-in for GoogleMobileAds (Google Mobile Ads Unity plugin): the ad types the game names; it loads no ads.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
    }

    public class BannerView
    {
    }

    public class NativeExpressAdView
    {
    }

    public class RewardBasedVideoAd
    {
    }

    public class InterstitialAd
    {
        public event EventHandler<EventArgs> OnAdClosed;
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
    }
}
