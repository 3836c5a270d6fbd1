// Stand-in for the Google Mobile Ads SDK (an ad service, not rebuilt): an ad asked to load reports
// loaded; showing one is logged. AdPosition and the Common interfaces are the game's own copies.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        AdRequest() { }

        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdSize
    {
        public readonly int Width, Height;
        AdSize(int width, int height) { Width = width; Height = height; }
        public static readonly AdSize Banner = new AdSize(320, 50);
        public static readonly AdSize Leaderboard = new AdSize(728, 90);
    }

    public class AdFailedToLoadEventArgs : EventArgs { public string Message { get; set; } }
    public class CustomNativeEventArgs : EventArgs { }

    public class BannerView
    {
        readonly string adUnitId;
        public event EventHandler<EventArgs> OnAdLoaded;
        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.adUnitId = adUnitId;
            Debug.Log("AdMob banner " + adUnitId + " " + adSize.Width + "x" + adSize.Height + " at " + position);
        }

        public void LoadAd(AdRequest request) { OnAdLoaded?.Invoke(this, EventArgs.Empty); }
        public void Show() { Debug.Log("AdMob banner shown: " + adUnitId); }
        public void Hide() { Debug.Log("AdMob banner hidden: " + adUnitId); }
        public void Destroy() { }
    }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;
        public event EventHandler<EventArgs> OnAdLoaded;
        /// <summary>How many interstitials were shown, for a host to read.</summary>
        public static int ShownCount;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }
        public void LoadAd(AdRequest request) { loaded = true; OnAdLoaded?.Invoke(this, EventArgs.Empty); }
        public bool IsLoaded() { return loaded; }
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            ShownCount++;
            Debug.Log("AdMob interstitial shown: " + adUnitId);
        }
        public void Destroy() { loaded = false; }
    }
}
