// Stands in for the Unity engine's ads and the Google Mobile Ads plugin (not their code; written from the game's calls).
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        /// <summary>
        /// Always true in this stub, unlike Unity, which reports whether an ad is ready.
        /// </summary>
        public static bool IsReady() => true;
        /// <summary>
        /// Reports Finished at once and shows nothing; Unity calls back only after the ad ends.
        /// </summary>
        public static void Show(string placementId, ShowOptions options) => options?.resultCallback?.Invoke(ShowResult.Finished);
    }
}

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs { }

    public class CustomNativeEventArgs : EventArgs { }

    public class Reward : EventArgs { }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        public AdSize(int width, int height) { }
        public static readonly AdSize SmartBanner = new AdSize(-1, -2);
    }

    public class BannerView
    {
        public BannerView(string adUnitId, AdSize adSize, Enum position) { }
        public void LoadAd(AdRequest request) { }
    }

    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdStarted, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;
        public void LoadAd(AdRequest request, string adUnitId) { }
    }
}
