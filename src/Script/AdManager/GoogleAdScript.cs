using GoogleMobileAds.Api;
using System;
using UnityEngine;


public class GoogleAdScript
{
    private InterstitialAd interstitialAd;
    private RewardedAd rewardedAd;
    private BannerView bannerView;
    private bool bannerLoaded;
    public string InterstitialId;
    public string VideoId;
    public string BannerId;


    public GoogleAdScript(string appId)
    {
        // Initialize the Google Mobile Ads SDK.
        MobileAds.Initialize(appId);
    }

    public void RequestBanner(AdPosition adPosition)
    {
        // This is cleared before the new request so ShowBanner refuses until this banner's own
        // OnAdLoaded fires. The previous view is destroyed so only one banner exists.
        bannerLoaded = false;
        if (bannerView != null)
        {
            bannerView.Destroy();
        }
        // BannerId must be set before this call. InterstitialId and VideoId are likewise read when
        // their requests build the ad.
        bannerView = new BannerView(BannerId, AdSize.Banner, adPosition);

        // Set delegates to get notified on changes or when the user interacts with the ad.
        bannerView.OnAdLoaded += delegate (object sender, EventArgs args)
        {
            Debug.Log("Banner loaded.");
            bannerLoaded = true;
            // Banner callback codes are 0 for loaded and 1 for failed.
            AdManager.instance.MobBannerCallBack(0, "Banner ad loaded");
        };
        bannerView.OnAdFailedToLoad += delegate (object sender, AdFailedToLoadEventArgs args)
        {
            Debug.Log("Banner failed to load with error: " + args.Message);
            AdManager.instance.MobBannerCallBack(1, args.Message);
        };
        // Initiate a request to load an ad.
        bannerView.LoadAd(new AdRequest.Builder().Build());
    }


    public bool ShowBanner()
    {
        if (bannerView != null && bannerLoaded)
        {
            bannerView.Show();
            return true;
        }
        return false;
    }
    public bool HideBanner()
    {
        if (bannerView != null)
        {
            bannerView.Hide();
            return true;
        }
        return false;
    }

    public void RequestInterstitial () {
        interstitialAd = new InterstitialAd(InterstitialId);

        // Set delegates to get notified on changes or when the user interacts with the ad.
        interstitialAd.OnAdLoaded += delegate(object sender, EventArgs args) {
            Debug.Log("Interstitial ad loaded.");
            // Interstitial callback codes are 0 for loaded and 1 for a load failure or not being
            // ready when shown.
            AdManager.instance.MobCallBack(0, "Interstitial ad loaded");
        };
        interstitialAd.OnAdFailedToLoad += delegate(object sender, AdFailedToLoadEventArgs args) {
            Debug.Log("Interstitial ad failed to load with error: " + args.Message);
            AdManager.instance.MobCallBack(1, args.Message);
        };
        // Initiate the request to load the ad.
        interstitialAd.LoadAd(new AdRequest.Builder().Build());
    }


    public bool ShowInterstitial()
    {
        // Check if interstitialAd was successfully loaded.
        if (interstitialAd == null)
        {
            // Never requested: this returns false without any callback, unlike the not-loaded case
            // below.
            return false;
        }

        if (interstitialAd.IsLoaded())
        {
            interstitialAd.Show();
            return true;
        }
        AdManager.instance.MobCallBack(1, "not yet");
        return false;
    }


    public void RequesVideo () {
        // Video callback codes are 0 loaded, 1 load failure or not ready, 2 reward earned, 3
        // closed. Code 3 is sent on close whether or not 2 came, so rewards belong on 2.
        rewardedAd = new RewardedAd(VideoId);

        // Set delegates to get notified on changes or when the user interacts with the ad.
        rewardedAd.OnAdLoaded += delegate(object sender, EventArgs args) {
            Debug.Log("Rewarded ad loaded.");
            AdManager.instance.MobVideoCallBack(0, "loaded");
        };
        rewardedAd.OnAdFailedToLoad += delegate(object sender, AdFailedToLoadEventArgs args) {
            Debug.Log("Rewarded ad failed to load with error: " + args.Message);
            AdManager.instance.MobVideoCallBack(1, "error: " + args.Message);
        };
        rewardedAd.OnUserEarnedReward += delegate(object sender, EventArgs args) {
            AdManager.instance.MobVideoCallBack(2, "Complete");
        };
        rewardedAd.OnAdClosed += delegate(object sender, EventArgs args) {
            Debug.Log("Rewarded ad did close.");
            AdManager.instance.MobVideoCallBack(3, "RewardedAdDidClose");
        };
        // Initiate the request to load the ad.
        rewardedAd.LoadAd(new AdRequest.Builder().Build());
    }


    public bool ShowRewardBasedVideo(){
        // Check if rewardedAd was successfully loaded.
        if (rewardedAd == null)
        {
            // Never requested: this returns false without a callback, while the not-loaded case
            // reports code 1.
            return false;
        }
        if (rewardedAd.IsLoaded()) {
            rewardedAd.Show();
            return true;
        }
        AdManager.instance.MobVideoCallBack(1, "not yet");
        return false;
    }
}
