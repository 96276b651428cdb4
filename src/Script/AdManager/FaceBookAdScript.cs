using AudienceNetwork;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


/// <summary>
/// Wraps Audience Network ads. Every ad registers on AdManager.instance.gameObject and reports to
/// AdManager, so AdManager must already exist before any load.
/// </summary>
public class FaceBookAdScript
{
    private InterstitialAd interstitialAd;
    private RewardedVideoAd rewardedVideoAd;
    private AudienceNetwork.AdView adView;
    private AdPosition currentAdViewPosition;
    private ScreenOrientation currentScreenOrientation;
    private bool isLoaded;
    private bool isVideoLoaded;
    private bool didClose;
    public string InterstitialId;
    public string VideoId;
    public string BannerId;


    public void LoadBanner(AdPosition adPosition)
    {
        // The previous banner is disposed first, so only one AdView is alive at a time.
        if (adView)
        {
            adView.Dispose();
        }
        //Banner.
        adView = new AdView(BannerId, AdSize.BANNER_HEIGHT_50);
        adView.Register(AdManager.instance.gameObject);

        // Set the position where you want the adView to appear.
        currentAdViewPosition = adPosition;

        // Set delegates to get notified on changes or when the user interacts with the ad.
        adView.AdViewDidLoad = delegate ()
        {
            currentScreenOrientation = Screen.orientation;
            Debug.Log("Banner loaded.");
            AdManager.instance.FBannerCallBack(0, "Banner ad loaded");
        };
        adView.AdViewDidFailWithError = delegate (string error)
        {
            Debug.Log("Banner failed to load with error: " + error);
            AdManager.instance.FBannerCallBack(1, error);
        };
        // The position is applied when the impression is logged, not when the view loads. It uses
        // the adPosition passed to this LoadBanner call.
        adView.AdViewWillLogImpression = delegate ()
        {
            Debug.Log("Banner logged impression.");
            setAdViewPosition(adPosition);
        };
        adView.AdViewDidClick = delegate ()
        {
            Debug.Log("Banner clicked.");
        };
        // Initiate a request to load an ad.
        adView.LoadAd();
    }


    public bool ShowBanner(AdPosition adPosition)
    {
        // Returns false when no valid banner exists, so the caller can fall back to the other
        // network.
        if (adView!=null && adView.IsValid())
        {
            adView.Show(adPosition);
            return true;
        }
        return false;
    }
    public bool HideBanner()
    {
        // Disposes the view rather than hiding it, so LoadBanner is needed before it can be shown
        // again. Returns true whenever a view object exists, even one that never loaded.
        if (adView!=null)
        {
            adView.Dispose();
            return true;
        }
        return false;
    }
    public void setAdViewPosition(AdPosition adPosition)
    {
        switch (adPosition)
        {
            case AdPosition.TOP:
                {

                    adView.Show(AdPosition.TOP);
                    // Save the last position where you placed your banner.
                    currentAdViewPosition = AdPosition.TOP;
                    break;
                }
            case AdPosition.BOTTOM:
                {

                    adView.Show(AdPosition.BOTTOM);
                    // Save the last position where you placed your banner.
                    currentAdViewPosition = AdPosition.BOTTOM;
                    break;
                }
            case AdPosition.CUSTOM:
                {
                    adView.Show(100);
                    // Save the last position where you placed your banner.
                    currentAdViewPosition = AdPosition.CUSTOM;
                    break;
                }
        }
    }
    public void OnDestroyBanner()
    {
        // Dispose of banner ad when the scene is destroyed
        if (adView)
        {
            adView.Dispose();
        }
        Debug.Log("AdViewTest was destroyed!");
    }

    /// <summary>
    /// isLoaded becomes true only in the load delegate. A failure reports code 1 to AdManager.
    /// </summary>
    public void LoadInterstitial () {
        interstitialAd = new InterstitialAd(InterstitialId);
        // Register the ad and attach it to this gameobject so it receives unity update events.
        // And it will be cleaned up when the scene ends.
        interstitialAd.Register(AdManager.instance.gameObject);

        // Set delegates to get notified on changes or when the user interacts with the ad.
        interstitialAd.InterstitialAdDidLoad = delegate() {
            Debug.Log("Interstitial ad loaded.");
            isLoaded = true;
            // didClose is reset on load so the activity-destroyed check refers to this ad.
            didClose = false;
            AdManager.instance.FCallBack(0, "Interstitial ad loaded");
        };
        interstitialAd.InterstitialAdDidFailWithError = delegate(string error) {
            Debug.Log("Interstitial ad failed to load with error: " + error);
            AdManager.instance.FCallBack(1, error);
        };
        interstitialAd.InterstitialAdWillLogImpression = delegate() {
            Debug.Log("Interstitial ad logged impression.");
        };
        interstitialAd.InterstitialAdDidClick = delegate() {
            Debug.Log("Interstitial ad clicked.");
        };
        
        interstitialAd.interstitialAdDidClose = delegate() {
            Debug.Log("Interstitial ad did close.");
            // didClose is shared with the rewarded video, so it reflects whichever ad closed last.
            didClose = true;
            if (interstitialAd != null) {
                interstitialAd.Dispose();
            }
        };
        interstitialAd.interstitialAdActivityDestroyed  = delegate() {
            if (!didClose) {
                Debug.Log("Interstitial activity destroyed without being closed first.");
                Debug.Log("Game should resume.");
            }
        };
        // Initiate the request to load the ad.
        interstitialAd.LoadAd();
    }


    public bool ShowInterstitial()
    {
        // Check if interstitialAd was successfully loaded. 
        if (interstitialAd == null)
        {
            return false;
        }

        if (isLoaded && interstitialAd.IsValid())
        {
            interstitialAd.Show();
            // Cleared on show so the same ad is never shown twice. A new load is required.
            isLoaded = false;
            return true;
        }
        AdManager.instance.FCallBack(1, "not yet");
        return false;
    }
    void OnDestroy()
    {
        // Dispose of interstitial ad when the scene is destroyed
        if (interstitialAd != null)
        {
            interstitialAd.Dispose();
        }
        Debug.Log("InterstitialAdTest was destroyed!");

        // Dispose of rewarded video ad when the scene is destroyed
        if (rewardedVideoAd != null)
        {
            rewardedVideoAd.Dispose();
        }
        Debug.Log("RewardedVideoAdTest was destroyed!");
    }


    public void LoadRewardedVideo () {
        rewardedVideoAd = new RewardedVideoAd(VideoId);
        // Register the ad and attach it to this gameobject so it receives unity update events.
        // And it will be cleaned up when the scene ends.
        rewardedVideoAd.Register(AdManager.instance.gameObject);

        // Set delegates to get notified on changes or when the user interacts with the ad.
        rewardedVideoAd.RewardedVideoAdDidLoad = delegate() {
            Debug.Log("RewardedVideo ad loaded.");
            // A load event can still produce an invalid ad. That case is reported as a failure
            // (1), and isVideoLoaded stays false.
            if (rewardedVideoAd.IsValid())
            {
                isVideoLoaded = true;
                didClose = false;
                Debug.Log("RewardedVideo ad IsValid.");
                AdManager.instance.FVideoCallBack(0, "loaded");
            }
            else
            {
                AdManager.instance.FVideoCallBack(1, "error: not Valid");
            }
        };
        rewardedVideoAd.RewardedVideoAdDidFailWithError = delegate(string error) {
            Debug.Log("RewardedVideo ad failed to load with error: " + error);
            AdManager.instance.FVideoCallBack(1, "error: "+error);
        };
        rewardedVideoAd.RewardedVideoAdWillLogImpression = delegate() {
            Debug.Log("RewardedVideo ad logged impression.");
        };
        rewardedVideoAd.RewardedVideoAdDidClick = delegate() {
            Debug.Log("RewardedVideo ad clicked.");
        };
        // Code 2 is the completion signal for granting the reward. Closing the ad alone sends 3.
        rewardedVideoAd.rewardedVideoAdComplete = delegate() {
            AdManager.instance.FVideoCallBack(2, "Complete");
        };

        rewardedVideoAd.RewardedVideoAdDidClose = delegate() {
            Debug.Log("Rewarded video ad did close.");
            // Reported before disposal, so AdManager hears about the close while the ad object
            // still exists.
            AdManager.instance.FVideoCallBack(3, "RewardedVideoAdDidClose");
            didClose = true;
            if (rewardedVideoAd != null) {
                rewardedVideoAd.Dispose();
            }
        };
        rewardedVideoAd.rewardedVideoAdActivityDestroyed = delegate() {
            // Only logs. No code is sent to AdManager here, so the game gets no reward or close
            // signal through this path.
            if (!didClose) {
                Debug.Log("Rewarded video activity destroyed without being closed first.");
                Debug.Log("Game should resume. User should not get a reward.");
            }
        };
        // Initiate the request to load the ad.
        rewardedVideoAd.LoadAd();
    }


    public bool ShowRewardedVideo(){
        // Check if rewardedVideoAd was successfully loaded.
        if (rewardedVideoAd == null)
        {
            return false;
        }
        Debug.Log("IsValid--" + rewardedVideoAd.IsValid());
        if (isVideoLoaded && rewardedVideoAd.IsValid()) {
            rewardedVideoAd.Show();
            isVideoLoaded = false;
            return true;
        }
        // Reports failure through FVideoCallBack, which goes to FVideoCall only and never directly
        // to the game callback.
        AdManager.instance.FVideoCallBack(1, "not yet");
        return false;
    }
}
