// Stand-in for the Google Mobile Ads plugin (GoogleMobileAds.Api), an ad service that is not
// rebuilt: a request loads at once, a shown interstitial is only logged, and a shown rewarded
// video raises rewarded, then closed. Loads and shows are logged through Debug.Log.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            /// <summary>
            /// The device id is dropped here; the real builder adds it to the request as a test
            /// device.
            /// </summary>
            public Builder AddTestDevice(string deviceId) => this;
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Top }

    public class Reward : EventArgs
    {
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
    }

    public class BannerView
    {
        readonly string adUnitId;
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { this.adUnitId = adUnitId; }
        public void LoadAd(AdRequest request) => Debug.Log("Ads: banner " + adUnitId + " loaded");
    }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            Debug.Log("Ads: interstitial " + adUnitId + " loaded");
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            loaded = false;
            Debug.Log("Ads: interstitial " + adUnitId + " shown");
        }

        public void Destroy() => loaded = false;
    }

    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
        bool loaded;
        string adUnitId;

        public event EventHandler<EventArgs> OnAdLoaded;
        /// <summary>
        /// This stub never raises OnAdFailedToLoad, while the real plugin raises it when a load
        /// fails.
        /// </summary>
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            this.adUnitId = adUnitId;
            loaded = true;
            Debug.Log("Ads: rewarded video " + adUnitId + " loaded");
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            loaded = false;
            Debug.Log("Ads: rewarded video " + adUnitId + " shown");
            OnAdRewarded?.Invoke(this, new Reward());
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
