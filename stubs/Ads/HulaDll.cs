// Stand-in for the HulaDll ad mediation base IAdManager: loads each kind of ad from its id lists (Facebook ids, then AdMob ids) and reports through the overrides.
using System.Collections.Generic;
using UnityEngine;

namespace HulaDll
{
    public abstract class IAdManager : MonoBehaviour
    {
        public float TotalTime = 10f;
        public float TimeOut;
        public string googleAppId_Android;
        public List<string> fbInterstitials_Android = new List<string>(), mobInterstitials_Android = new List<string>();
        public List<string> fbVideos_Android = new List<string>(), mobVideos_Android = new List<string>();
        public List<string> fbBanner_Android = new List<string>(), mobBanner_Android = new List<string>();
        protected List<string> fbInterstitials, mobInterstitials, fbVideos, mobVideos, fbBanners, mobBanners;
        protected bool interstitialsLoad, bannerLoad;

        const int Interstitial = 0, Video = 1, Banner = 2;
        readonly int[] loading = { -1, -1, -1 }; // per kind: index over the Facebook ids then the AdMob ids of the request in flight, -1 when none
        readonly int[] loaded = new int[3];      // per kind: 1 Facebook or 2 AdMob when an ad is ready, 0 when not

        public abstract void InitAd();
        protected abstract bool IsShowInterstitial();
        protected abstract bool IsShowVideo();
        protected abstract void LoadFBInterstitia(string id);
        protected abstract void LoadFBVideo(string id);
        protected abstract void LoadFBBanner(string id);
        protected abstract void LoadMobInterstitia(string id);
        protected abstract void LoadMobVideo(string id);
        protected abstract void LoadMobBanner(string id);
        protected abstract void LoadInterstitialFailed(int code, string mgs);
        protected abstract void LoadVideoFaied(int code, string mgs);
        protected abstract void LoadBannerFailed(int code, string mgs);
        protected abstract void LoadTimeOut();
        protected abstract void ShowInterstitial(int type, string mgs);
        protected abstract void ShowVideo(int type, string mgs);

        void Start()
        {
            Load(Interstitial, 0);
            Load(Video, 0);
            Load(Banner, 0);
        }

        void Update()
        {
            if (loading[Video] >= 0 && TimeOut > 0 && (TimeOut -= Time.unscaledDeltaTime) <= 0)
                LoadTimeOut();
        }

        public void ShowRewardBasedVideo()
        {
            if (loaded[Video] != 0)
                ShowVideo(loaded[Video], "video");
            else
                LoadVideoFaied(1, "not ready");
        }

        protected void FInterstitiaCall(int code, string mgs) { Result(Interstitial, 1, code, mgs); }
        protected void MobInterstitiaCall(int code, string mgs) { Result(Interstitial, 2, code, mgs); }
        protected void FVideoCall(int code, string mgs) { Result(Video, 1, code, mgs); }
        protected void MobVideoCall(int code, string mgs) { Result(Video, 2, code, mgs); }
        protected void FBBannerCall(int code, string mgs) { Result(Banner, 1, code, mgs); }
        protected void MobBannerCall(int code, string mgs) { Result(Banner, 2, code, mgs); }

        // code 0 loaded, 2 rewarded, 3 closed; anything else failed (or, with no request in flight, not ready when shown)
        void Result(int kind, int type, int code, string mgs)
        {
            if (code == 0)
            {
                loading[kind] = -1;
                loaded[kind] = type;
                interstitialsLoad |= kind == Interstitial;
                bannerLoad |= kind == Banner;
            }
            else if (code == 3)
            {
                loaded[kind] = 0;
                Load(kind, 0);
            }
            else if (code == 2)
            {
                // rewarded: AdManager passes it on to the game
            }
            else if (loading[kind] >= 0)
                Load(kind, loading[kind] + 1);
            else
            {
                loaded[kind] = 0;
                Failed(kind, code, mgs);
            }
        }

        void Load(int kind, int i)
        {
            List<string> fb = kind == Interstitial ? fbInterstitials : kind == Video ? fbVideos : fbBanners;
            List<string> mob = kind == Interstitial ? mobInterstitials : kind == Video ? mobVideos : mobBanners;
            loading[kind] = i;
            if (kind == Video && i == 0)
                TimeOut = TotalTime;
            if (i < fb.Count)
            {
                if (kind == Interstitial) LoadFBInterstitia(fb[i]);
                else if (kind == Video) LoadFBVideo(fb[i]);
                else LoadFBBanner(fb[i]);
            }
            else if (i < fb.Count + mob.Count)
            {
                string id = mob[i - fb.Count];
                if (kind == Interstitial) LoadMobInterstitia(id);
                else if (kind == Video) LoadMobVideo(id);
                else LoadMobBanner(id);
            }
            else
            {
                loading[kind] = -1;
                Failed(kind, 1, "no fill");
            }
        }

        void Failed(int kind, int code, string mgs)
        {
            if (kind == Interstitial) LoadInterstitialFailed(code, mgs);
            else if (kind == Video) LoadVideoFaied(code, mgs);
            else LoadBannerFailed(code, mgs);
        }
    }
}
