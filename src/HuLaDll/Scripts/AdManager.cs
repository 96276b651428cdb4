/*
 * Routes ad requests and results between a base ad controller and two network wrappers, one for
 * Google Mobile Ads and one for Audience Network. Awake stores the singleton, and InitAd builds
 * both wrappers and copies the Android id sets into base fields. The base class calls the
 * overridden Load and Show methods, and the wrappers report back through the public callback
 * methods, reached via instance. Those methods forward to base handlers and to the single
 * registered banner, interstitial or video delegate, using codes 0 loaded, 1 failed, 2 video
 * complete and 3 closed.
 */
using AudienceNetwork;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using GoogleMobileAds.Api;
using HulaDll;

public class AdManager : IAdManager
{
    public static AdManager instance = null;
    private GoogleAdScript googleAd;
    private FaceBookAdScript facebookAd;
    private AdManager.BannerAdsCallBack bannerAdsCallBack;
    private AdManager.VideoAdsCallBack videoAdsCallBack;
    private AdManager.InterstitialAdsCallBack interstitialAdsCallBack;
    /// <summary>
    /// Must run before any wrapper load, since the wrappers attach ads to instance.gameObject and
    /// call back through instance.
    /// </summary>
    private void Awake()
    {
        instance = this;
        InitAd();
    }
    /// <summary>
    /// Each call resets TimeOut from TotalTime and recopies the Android id sets; the Google wrapper
    /// is built with the Android app id.
    /// </summary>
    public override void InitAd()
    {
        facebookAd = new FaceBookAdScript();
        TimeOut = TotalTime;
        googleAd = new GoogleAdScript(googleAppId_Android);
        fbInterstitials = fbInterstitials_Android;
        mobInterstitials = mobInterstitials_Android;
        fbVideos = fbVideos_Android;
        mobVideos = mobVideos_Android;
        mobBanners = mobBanner_Android;
        fbBanners = fbBanner_Android;
    }

    /// <summary>
    /// Short-circuits, so Facebook is only tried when Google shows nothing. The Facebook wrapper
    /// itself reports code 1 "not yet" through FCallBack when its ad exists but is not loaded.
    /// </summary>
    protected override bool IsShowInterstitial()
    {
        return googleAd.ShowInterstitial() || facebookAd.ShowInterstitial();
    }
    /// <summary>
    /// Uses the opposite order to interstitials: Facebook first, and Google only if Facebook
    /// returns false.
    /// </summary>
    protected override bool IsShowVideo()
    {
        return facebookAd.ShowRewardedVideo() || googleAd.ShowRewardBasedVideo();
    }
    protected override void LoadFBInterstitia(string id)
    {
        facebookAd.InterstitialId = id;
        facebookAd.LoadInterstitial();
        Debug.Log("load--" + id);  
    }
    protected override void LoadFBVideo(string id)
    {
        facebookAd.VideoId = id;
        facebookAd.LoadRewardedVideo();
    }

    public void FBannerCallBack(int code,string mgs)
    {
        FBBannerCall(code, mgs);
        if (code == 0)
        {
            Debug.Log("FBBanneLoad");
            if (bannerAdsCallBack != null)
            {
                bannerAdsCallBack(code, mgs);
            }
        }
    }
    

    protected override void LoadMobInterstitia(string id)
    {
        googleAd.InterstitialId = id;
        googleAd.RequestInterstitial();
    }
    protected override void LoadMobVideo(string id)
    {
        googleAd.VideoId = id;
        googleAd.RequesVideo();
    }
    public void FCallBack(int code, string mgs)
    {
        FInterstitiaCall(code, mgs);
        if (code == 0&&interstitialAdsCallBack!=null)
        {
            interstitialAdsCallBack(0, mgs);
        }
    }
    /// <summary>
    /// Code 2 reaches the game delegate before the base handler and code 0 after it. Code 1 goes
    /// only to FVideoCall, so video failures reach the delegate through LoadVideoFaied or
    /// LoadTimeOut instead.
    /// </summary>
    public void FVideoCallBack(int code, string mgs)
    {
        if (code == 2&&videoAdsCallBack!=null)
        {
            videoAdsCallBack(2, mgs);
        }
        FVideoCall(code, mgs);
        if (code == 0&&videoAdsCallBack!=null)
        {
            videoAdsCallBack(0, mgs);
        }
        if (code == 3&&videoAdsCallBack!=null)
        {
            videoAdsCallBack(3, mgs);
        }
    }
    /// <summary>
    /// Unlike FCallBack, no code is passed on to the interstitial delegate here.
    /// </summary>
    public void MobCallBack(int code, string mgs)
    {
        MobInterstitiaCall(code, mgs);
    }
    public void MobVideoCallBack(int code, string mgs)
    {
        if (code == 2 && videoAdsCallBack != null)
        {
            videoAdsCallBack(2, mgs);
        }
        MobVideoCall(code, mgs);
        if (code == 0 && videoAdsCallBack != null)
        {
            videoAdsCallBack(0, mgs);
        }
        if (code == 3 && videoAdsCallBack != null)
        {
            videoAdsCallBack(3, mgs);
        }
    }

    /// <summary>
    /// Always reports code 1 to the delegate whatever code arrived, whereas LoadBannerFailed passes
    /// the original code through.
    /// </summary>
    protected override void LoadInterstitialFailed(int code, string mgs)
    {
        if (interstitialAdsCallBack!=null)
        {
            interstitialAdsCallBack(1, mgs);
        }
    }

    /// <summary>
    /// Clears the base interstitialsLoad flag before trying, so it stays false even if neither
    /// network shows an ad; Google is tried first.
    /// </summary>
    public bool ShowInterstitialIsLoad()
    {
        interstitialsLoad = false;
        var show = googleAd.ShowInterstitial() || facebookAd.ShowInterstitial();
        Debug.Log("ShowInterstitialIsLoad--" + show);
        return show;
    }

    public void ShowBannerIsLoad()
    {
        // Google is tried first, and bannerLoad is cleared afterwards regardless of the result.
        var show = googleAd.ShowBanner()||facebookAd.ShowBanner(FaceBookBannerPosition());
        bannerLoad = false;
        Debug.Log("banner is show:"+show);
    }

    public void HideBanner()
    {
        // Both are called without short-circuit so each network's banner is removed; the Facebook
        // side disposes its view rather than just hiding it.
        var fb = facebookAd.HideBanner();
        var mob = googleAd.HideBanner();
        Debug.Log("fb banner is hide:" + fb);
        Debug.Log("mob banner is hide:" + mob);
    }

    /// <summary>
    /// Type 1 selects Facebook and 2 selects Google; any other value does nothing, and the
    /// wrapper's show result is discarded.
    /// </summary>
    protected override void ShowInterstitial(int type, string mgs)
    {
        switch (type)
        {
            case 1:
                facebookAd.ShowInterstitial();
                break;
            case 2:
                googleAd.ShowInterstitial();
                break;
            default:
                return;
        }
        
    }
    protected override void ShowVideo(int type, string mgs)
    {
        switch (type)
        {
            case 1:
                facebookAd.ShowRewardedVideo();
                break;
            case 2:
                googleAd.ShowRewardBasedVideo();
                break;
            default:
                return;
        }
    }
    protected override void LoadVideoFaied(int code,string mgs)
    {
        if (videoAdsCallBack != null)
        {
            videoAdsCallBack(1, mgs);
        }
    }

    /// <summary>
    /// Both networks place banners at the bottom; these values are passed when banners are loaded
    /// and, for Facebook, also when shown.
    /// </summary>
    public GoogleMobileAds.Api.AdPosition AdMobBannerPosition()
    {
        return GoogleMobileAds.Api.AdPosition.Bottom;
    }
    public AudienceNetwork.AdPosition FaceBookBannerPosition()
    {
        return AudienceNetwork.AdPosition.BOTTOM;
    }

    /// <summary>
    /// Each registration replaces the previous delegate, so only one listener per ad kind is kept.
    /// </summary>
    public void ClickBannerAds(AdManager.BannerAdsCallBack callback)
    {
        bannerAdsCallBack=callback;
    }
    public void ClickVideoAds(AdManager.VideoAdsCallBack incallback)
    {
        videoAdsCallBack=incallback;
    }
    public void ClickInterstitialAds(AdManager.InterstitialAdsCallBack callback)
    {
        interstitialAdsCallBack=callback;
    }
    public delegate void BannerAdsCallBack(int code,string mgs);
    public delegate void InterstitialAdsCallBack(int code,string mgs);
    public delegate void VideoAdsCallBack(int code,string mgs);

    /// <summary>
    /// Only a successful load (code 0) reaches the banner delegate here; other codes go only to
    /// MobBannerCall.
    /// </summary>
    public void MobBannerCallBack(int code,string mgs)
    {
        MobBannerCall(code,mgs);
        if (code == 0)
        {
            Debug.Log("MobBanneLoad");
            if (bannerAdsCallBack!=null)
            {
                bannerAdsCallBack(code,mgs);
            }
            
        }
    }

    protected override void LoadBannerFailed(int code,string mgs)
    {
        Debug.Log("MobBanne load failed");
        if (bannerAdsCallBack!=null)
        {
            bannerAdsCallBack (code,mgs);
        }
    }

    protected override void LoadFBBanner(string id)
    {
        facebookAd.BannerId = id;
        facebookAd.LoadBanner(FaceBookBannerPosition());
    }
    protected override void LoadMobBanner(string id)
    {
        googleAd.BannerId = id;
        googleAd.RequestBanner(AdMobBannerPosition());
    }
    
    /// <summary>
    /// Only the video delegate hears about a timeout, with code 1; the limit comes from TotalTime,
    /// copied into TimeOut in InitAd.
    /// </summary>
    protected override void LoadTimeOut()
    {
        if (videoAdsCallBack!=null)
        {
            videoAdsCallBack(1, "Time out");
            Debug.Log("videoAdsCallBack--Time out");
        }
    }
}
