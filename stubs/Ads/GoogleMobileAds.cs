// Stand-in for Google's AdMob SDK (GoogleMobileAds.Api): no ad ever loads; every LoadAd raises OnAdFailedToLoad on the next frame.
using System;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top, Bottom }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public static class MobileAds
    {
        /// <summary>
        /// Does nothing in this stub, whereas the real SDK initializes Mobile Ads.
        /// </summary>
        public static void Initialize(string appId) { }
    }

    public class InterstitialAd
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public InterstitialAd(string adUnitId) { }
        public void LoadAd(AdRequest request) { AdNetwork.Fail(() => OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = AdNetwork.Error })); }
        /// <summary>
        /// Always false in this stub; in the real SDK it turns true once an ad has loaded.
        /// </summary>
        public bool IsLoaded() { return false; }
        public void Show() { }
    }

    public class RewardedAd
    {
        public event EventHandler<EventArgs> OnAdLoaded, OnUserEarnedReward, OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public RewardedAd(string adUnitId) { }
        public void LoadAd(AdRequest request) { AdNetwork.Fail(() => OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = AdNetwork.Error })); }
        public bool IsLoaded() { return false; }
        public void Show() { }
    }

    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public BannerView(string adUnitId, AdSize size, AdPosition position) { }
        public void LoadAd(AdRequest request) { AdNetwork.Fail(() => OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = AdNetwork.Error })); }
        public void Show() { }
        public void Hide() { }
        public void Destroy() { }
    }
}
