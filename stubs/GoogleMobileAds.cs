// Stand-in for the AdMob Unity plugin (GoogleMobileAds.Api): ads load on the next frame and play at once; no network. Not the real SDK.
using System;
#pragma warning disable CS0067 // clicks that open an ad or leave the app never happen here

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static bool noFill; // set by a test: every load fails
        public static void Initialize(string appId) => Console.WriteLine("[ads] initialize " + appId);
    }

    public class AdRequest
    {
        public class Builder { public AdRequest Build() => new AdRequest(); }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Bottom }

    public class AdFailedToLoadEventArgs : EventArgs { public string Message { get; set; } }

    public class Reward : EventArgs { }

    /// <summary>What the three kinds of ad share: LoadAd answers on the next frame (the caller attaches its handlers
    /// after it), IsLoaded holds until the next show, and each event prints.</summary>
    public class Ad
    {
        protected string id;
        protected readonly string kind;
        bool loaded;
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        protected Ad(string kind, string adUnitId)
        {
            this.kind = kind;
            id = adUnitId;
        }

        protected void Raise<T>(string what, EventHandler<T> handler, T args)
        {
            Console.WriteLine("[ads] " + kind + " " + id + " " + what);
            handler?.Invoke(this, args);
        }

        public void LoadAd(AdRequest request) => UnityEngine.Host.Later(() =>
        {
            if (MobileAds.noFill) Raise("failed to load", OnAdFailedToLoad, new AdFailedToLoadEventArgs { Message = "No fill" });
            else { loaded = true; Raise("loaded", OnAdLoaded, EventArgs.Empty); }
        });

        public bool IsLoaded() => loaded;

        /// <summary>Plays at once to the end; nothing while no ad is loaded.</summary>
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Raise("opening", OnAdOpening, EventArgs.Empty);
            play();
            Raise("closed", OnAdClosed, EventArgs.Empty);
        }

        protected virtual void play() { }
    }

    public class BannerView : Ad
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) : base("banner", adUnitId) { }

        public new void Show() { Console.WriteLine("[ads] banner shown"); }
        public void Hide() { Console.WriteLine("[ads] banner hidden"); }
    }

    public class InterstitialAd : Ad
    {
        public InterstitialAd(string adUnitId) : base("interstitial", adUnitId) { }
    }

    public class RewardBasedVideoAd : Ad
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;

        RewardBasedVideoAd() : base("rewarded video", null) { }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            id = adUnitId;
            LoadAd(request);
        }

        protected override void play()
        {
            Raise("started", OnAdStarted, EventArgs.Empty);
            Raise("rewarded", OnAdRewarded, new Reward());
        }
    }
}
