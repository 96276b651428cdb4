// Stand-in for Facebook's Audience Network SDK (AudienceNetwork): no ad ever loads; every LoadAd ends in the error delegate on the next frame.
using System;
using UnityEngine;

namespace AudienceNetwork
{
    public enum AdSize { BANNER_HEIGHT_50 }
    public enum AdPosition { CUSTOM, TOP, BOTTOM }

    public class AdView
    {
        public Action AdViewDidLoad, AdViewWillLogImpression, AdViewDidClick;
        public Action<string> AdViewDidFailWithError;
        GameObject handler;
        bool disposed;

        /// <summary>
        /// placementId and size are ignored here, whereas the SDK uses them to choose the ad unit
        /// and the banner size to request.
        /// </summary>
        public AdView(string placementId, AdSize size) { }
        public void Register(GameObject gameObject) { handler = gameObject; }
        public void LoadAd() { AdNetwork.Fail(() => { if (handler && !disposed) AdViewDidFailWithError?.Invoke(AdNetwork.Error); }); }
        /// <summary>
        /// Always false here, and every Show does nothing and returns false; in the SDK, IsValid is
        /// true for a loaded ad and Show displays it.
        /// </summary>
        public bool IsValid() { return false; }
        public bool Show(AdPosition position) { return false; }
        public bool Show(double y) { return false; }
        public void Dispose() { disposed = true; }
        public static implicit operator bool(AdView adView) { return !ReferenceEquals(adView, null) && !adView.disposed; }
    }

    public class InterstitialAd
    {
        public Action InterstitialAdDidLoad, InterstitialAdWillLogImpression, InterstitialAdDidClick, interstitialAdDidClose, interstitialAdActivityDestroyed;
        public Action<string> InterstitialAdDidFailWithError;
        GameObject handler;
        bool disposed;

        public InterstitialAd(string placementId) { }
        public void Register(GameObject gameObject) { handler = gameObject; }
        public void LoadAd() { AdNetwork.Fail(() => { if (handler && !disposed) InterstitialAdDidFailWithError?.Invoke(AdNetwork.Error); }); }
        public bool IsValid() { return false; }
        public bool Show() { return false; }
        public void Dispose() { disposed = true; }
    }

    public class RewardedVideoAd
    {
        public Action RewardedVideoAdDidLoad, RewardedVideoAdWillLogImpression, RewardedVideoAdDidClick, rewardedVideoAdComplete, RewardedVideoAdDidClose, rewardedVideoAdActivityDestroyed;
        public Action<string> RewardedVideoAdDidFailWithError;
        GameObject handler;
        bool disposed;

        public RewardedVideoAd(string placementId) { }
        public void Register(GameObject gameObject) { handler = gameObject; }
        public void LoadAd() { AdNetwork.Fail(() => { if (handler && !disposed) RewardedVideoAdDidFailWithError?.Invoke(AdNetwork.Error); }); }
        public bool IsValid() { return false; }
        public bool Show() { return false; }
        public void Dispose() { disposed = true; }
    }
}
