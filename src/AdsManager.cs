/*
 * Wraps the Google Mobile Ads banner, interstitial and rewarded-video APIs in one singleton that
 * lives across scenes. The static constructor creates the host object, then InitAdsManager
 * registers the ids from AdsHelper after the first scene loads, so each ad starts loading at once.
 * Each failed load is retried after six seconds, and each closed interstitial or rewarded video is
 * reloaded, so an ad is loading or ready for the next show. Callers pass a callback to
 * interstitialAds or rewardedVideo, and onAdsFinish runs it when the ad closes; for rewarded
 * videos this happens only after a reward was granted.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds.Api;


public class AdsManager : MonoBehaviour
{
    /// <summary>
    /// Runs before the first use of any static member, such as instance in InitAdsManager, so the
    /// component exists before any ad call. DontDestroyOnLoad keeps it, its coroutines and its ad
    /// objects alive across scene changes.
    /// </summary>
    static AdsManager()
    {
        GameObject obj = new GameObject("AdsManager");
        instance = obj.AddComponent<AdsManager>();
        DontDestroyOnLoad(obj);
    }

    /// <summary>
    /// Registers the app id and the ad units of AdsHelper once, after the first scene loads.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    static void InitAdsManager()
    {
        instance.init(AdsHelper.ADMOB_APP_ID);
        instance.initBanner(AdsHelper.ADMOB_BANNER_ID);
        instance.addInterstitialId(AdsHelper.ADMOB_INTERSTITIAL_ID);
        instance.addRewardedVideoId(AdsHelper.ADMOB_REWARDVIDEO_ID);
    }

    /// <summary>
    /// The field initializer runs before the static constructor body, so this null does not
    /// overwrite the instance the constructor assigns.
    /// </summary>
    public static AdsManager instance = null;
    /// <summary>
    /// Interstitials keyed by unit id. addInterstitialId skips an id already present, so each id
    /// has exactly one ad object.
    /// </summary>
    Dictionary<string, InterstitialAd> interstitials = new Dictionary<string, InterstitialAd>();
    /// <summary>
    /// A single callback slot shared by interstitials and rewarded videos, so starting a new show
    /// replaces any callback still waiting.
    /// </summary>
    public OnAdsFinish onAdsFinishDelegate = null;
    /// <summary>
    /// Set when the rewarded video grants its reward and reset by rewardedVideo before each show.
    /// The close handler calls onAdsFinish only when it is true.
    /// </summary>
    bool needRewardWhenVideoClose = false;

    public delegate void OnAdsFinish();

    private BannerView bannerView;

    #region CommonAd

    public void init(string appid)
    {
        MobileAds.Initialize(appid);
    }

    #endregion

    #region BannerAd

    /// <summary>
    /// Creates a standard-size banner at the bottom of the screen and starts loading it. The loaded
    /// handler hides it, so it stays off screen until setBannerVisiable(true) is called.
    /// </summary>
    public void initBanner(string adid)
    {
        Log.i("initBanner " + adid);

        bannerView = new BannerView(adid, AdSize.Banner, AdPosition.Bottom);

        bannerView.LoadAd(getBannerAdRequest());

        bannerView.OnAdLoaded += (object sender, EventArgs args) =>
        {
            Log.i("bannerView.OnAdLoaded");
            // Runs on every successful load, including retries, so a Show issued before loading
            // finishes is undone here.
            bannerView.Hide();
        };
        bannerView.OnAdFailedToLoad += (object sender, AdFailedToLoadEventArgs args) =>
        {
            Log.i("bannerView.OnAdFailedToLoad");
            // Retries the same banner six seconds later. Each further failure schedules another
            // retry, so loading repeats until it succeeds.
            StartCoroutine(loadBannerAdDelay(6, adid));
        };
        bannerView.OnAdOpening += (object sender, EventArgs args) =>
        {
            Log.i("bannerView.OnAdOpening");
        };
        bannerView.OnAdClosed += (object sender, EventArgs args) =>
        {
            Log.i("bannerView.OnAdClosed");
        };
        bannerView.OnAdLeavingApplication += (object sender, EventArgs args) =>
        {
            Log.i("bannerView.OnAdLeavingApplication");
        };
    }

    IEnumerator loadBannerAdDelay(float time, string adid)
    {
        yield return new WaitForSeconds(time);
        bannerView.LoadAd(getBannerAdRequest());
    }

    AdRequest getBannerAdRequest()
    {
        return new AdRequest.Builder().Build();
    }
    #endregion


    #region InterstitialAd
    /// <summary>
    /// Registers an interstitial once per id, starts its first load and attaches handlers that
    /// retry after a failure and reload after each close.
    /// </summary>
    public void addInterstitialId(string adid)
    {
        Log.i("addInterstitialId " + adid);
        if (!interstitials.ContainsKey(adid))
        {
            InterstitialAd interstitial = new InterstitialAd(adid);
            interstitials.Add(adid, interstitial);

            interstitial.LoadAd(getInterstitialAdRequest());

            interstitial.OnAdLoaded += (object sender, EventArgs args) =>
            {
                Log.i("interstitial.OnAdLoaded");
            };
            interstitial.OnAdFailedToLoad += (object sender, AdFailedToLoadEventArgs args) =>
            {
                Log.i("interstitial.OnAdFailedToLoad");
                StartCoroutine(loadInterstitialAdDelay(6, interstitial));
            };
            interstitial.OnAdOpening += (object sender, EventArgs args) =>
            {
                Log.i("interstitial.OnAdOpening");
            };
            interstitial.OnAdClosed += (object sender, EventArgs args) =>
            {
                Log.i("interstitial.OnAdClosed");
                // The next copy starts loading before the callback runs.
                interstitial.LoadAd(getInterstitialAdRequest());
                onAdsFinish();
            };
            interstitial.OnAdLeavingApplication += (object sender, EventArgs args) =>
            {
                Log.i("interstitial.OnAdLeavingApplication");
            };
        }
    }

    IEnumerator loadInterstitialAdDelay(float time, InterstitialAd interstitial)
    {
        yield return new WaitForSeconds(time);
        interstitial.LoadAd(getInterstitialAdRequest());
    }

    AdRequest getInterstitialAdRequest()
    {
        return new AdRequest.Builder().Build();
    }
    #endregion



    #region RewardedVideoAd

    /// <summary>
    /// RewardBasedVideoAd.Instance is one shared object, so the load and the handlers below go to
    /// it and not to a per-id ad.
    /// </summary>
    public void addRewardedVideoId(string adid)
    {
        Log.i("addRewardedVideoId " + adid);
        RewardBasedVideoAd.Instance.LoadAd(getRewardedVideoAdRequest(), adid);
        RewardBasedVideoAd.Instance.OnAdLoaded += (object sender, EventArgs args) =>
        {
            Log.i("RewardBasedVideoAd.Instance.OnAdLoaded");
        };
        RewardBasedVideoAd.Instance.OnAdFailedToLoad += (object sender, AdFailedToLoadEventArgs args) =>
        {
            Log.i("RewardBasedVideoAd.Instance.OnAdFailedToLoad");
            StartCoroutine(loadRewardedVideoDelay(6, adid));
        };
        RewardBasedVideoAd.Instance.OnAdOpening += (object sender, EventArgs args) =>
        {
            Log.i("RewardBasedVideoAd.Instance.OnAdOpening");
        };
        RewardBasedVideoAd.Instance.OnAdStarted += (object sender, EventArgs args) =>
        {
            Log.i("RewardBasedVideoAd.Instance.OnAdStarted");
        };
        RewardBasedVideoAd.Instance.OnAdRewarded += (object sender, Reward args) =>
        {
            Log.i("RewardBasedVideoAd.Instance.OnAdRewarded");
            needRewardWhenVideoClose = true;
        };
        RewardBasedVideoAd.Instance.OnAdClosed += (object sender, EventArgs args) =>
        {
            Log.i("RewardBasedVideoAd.Instance.OnAdClosed");
            // Reloads for the next show whether or not the reward was earned. After an early close
            // the flag stays false, and the stored callback stays in place until the next show
            // replaces it.
            RewardBasedVideoAd.Instance.LoadAd(getRewardedVideoAdRequest(), adid);
            if (needRewardWhenVideoClose)
            {
                onAdsFinish();
            }
        };
        RewardBasedVideoAd.Instance.OnAdLeavingApplication += (object sender, EventArgs args) =>
        {
            Log.i("RewardBasedVideoAd.Instance.OnAdLeavingApplication");
        };
    }

    IEnumerator loadRewardedVideoDelay(float time, string adid)
    {
        yield return new WaitForSeconds(time);
        RewardBasedVideoAd.Instance.LoadAd(getRewardedVideoAdRequest(), adid);
    }

    AdRequest getRewardedVideoAdRequest()
    {
        return new AdRequest.Builder().Build();
    }
    #endregion





    /// <summary>
    /// Returns false for an id that addInterstitialId never registered, and otherwise the ad's own
    /// loaded state.
    /// </summary>
    public bool isInterstitialValid(string adid)
    {
        if (interstitials.ContainsKey(adid))
        {
            return interstitials[adid].IsLoaded();
        }
        return false;
    }

    /// <summary>
    /// Does nothing for an unregistered id and leaves the previous callback in place. For a
    /// registered id, the callback fires from that interstitial's close handler.
    /// </summary>
    public void interstitialAds(string adid,OnAdsFinish onAdsFinishDelegate)
    {
        
        if (interstitials.ContainsKey(adid))
        {
            this.onAdsFinishDelegate = onAdsFinishDelegate;
            interstitials[adid].Show();
        }
    }

    public bool isRewardedVideoValid(string adid)
    {
        return RewardBasedVideoAd.Instance.IsLoaded();
    }

    /// <summary>
    /// Clears the reward flag before showing, so a reward from an earlier video cannot trigger this
    /// callback.
    /// </summary>
    public void rewardedVideo(string adid, OnAdsFinish onAdsFinishDelegate)
    {
        needRewardWhenVideoClose = false;
        this.onAdsFinishDelegate = onAdsFinishDelegate;
        RewardBasedVideoAd.Instance.Show();
    }

    /// <summary>
    /// Does nothing until initBanner has created the banner.
    /// </summary>
    public void setBannerVisiable(bool visiable)
    {
        if (bannerView == null)
        {
            return;
        }
        if (visiable)
        {
            bannerView.Show();
        }
        else
        {
            bannerView.Hide();
        }
    }

    public void onAdsFinish()
    {
        if (onAdsFinishDelegate != null)
        {
            // Cleared before the call, so one show fires the callback at most once and a show
            // started by the callback keeps its own.
            OnAdsFinish finish = onAdsFinishDelegate;
            onAdsFinishDelegate = null;
            finish();
        }
    }
}
