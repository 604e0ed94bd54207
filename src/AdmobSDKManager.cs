/*
 * Loads and shows Google Mobile Ads interstitial and rewarded-video ads from a singleton that is
 * created on its own GameObject, and reports each ad it shows to FacebookSDKManager. Awake calls
 * Setup, which starts loading both ad types. The rewarded ad is the SDK's shared instance: its
 * event handlers are attached once, then track whether an ad is ready and whether the reward was
 * earned. A countdown that runs only in mission scenes gates interstitials through IsInterTime,
 * and showing an interstitial or earning a reward restarts it.
 */
using System;
using Pelnelin;
using GoogleMobileAds.Api;
using UnityEngine;

[UnitySingleton(UnitySingletonAttribute.Type.CreateOnNewGameObject, false, "")]
public class AdmobSDKManager : UnitySingleton<AdmobSDKManager>
{
    private string bannerId;
    private string interstitialId;
    private string rewardedId;

    private DalEditorAdsManager editorAdsManager = new DalEditorAdsManager();

    InterstitialAd interstitial;
    BannerView bannerView;

    RewardBasedVideoAd rewardBasedVideo;
    RewardedCallback rewardedCallback;

    /// <summary>
    /// Seconds of mission-scene play required between interstitials. The timer starts full, so the
    /// first interstitial also waits this long.
    /// </summary>
    const float InterTimerInterval = 30;

    float interTimer = InterTimerInterval;

    /// <summary>
    /// Set by the SDK load events and cleared on show. HasRewardedVideo reports only this flag.
    /// </summary>
    bool rewardedReady = false;
    /// <summary>
    /// Reset before each show and set only when the reward event fires, so closing the ad early
    /// reports false to the callback.
    /// </summary>
    bool rewardedWatched = false;

    void Awake()
    {
        Setup();
    }

    public void Setup()
    {
        bannerId = "YOUR_BANNER_AD_UNIT_ID";
        interstitialId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
        rewardedId = "YOUR_REWARDED_AD_UNIT_ID";
        
        RequestInterstitial();
        RequestRewardedBasedVideo();
    }

    void RequestBanner()
    {
        bannerView = new BannerView(bannerId, AdSize.Banner, AdPosition.Top);
        AdRequest adRequest = NewAdRequest();
        bannerView.LoadAd(adRequest);
    }

    public void RequestInterstitial()
    {
        // The previous ad object is destroyed before a new one replaces it, so repeated calls keep
        // only one interstitial.
        if(interstitial != null) {
            interstitial.Destroy();
        }
        
        interstitial = new InterstitialAd(interstitialId);
        AdRequest adRequest = NewAdRequest();
        interstitial.LoadAd(adRequest);
    }

    public bool HasInterstitial()
    {
        return interstitial != null && interstitial.IsLoaded();
    }

    public void ShowInterstitial()
    {
        // Nothing happens unless an ad has finished loading. The timer reset and the Facebook
        // event happen only for an ad that is actually shown.
        if (interstitial.IsLoaded()) {
            ResetInterTimer();
            interstitial.Show();
            FacebookSDKManager.SendInter();
        }
    }

    public void RequestRewardedBasedVideo()
    {
        // Handlers are attached only on the first call, and later calls just request another ad.
        // This avoids duplicate subscriptions on the shared instance.
        if (rewardBasedVideo == null) {
            rewardBasedVideo = RewardBasedVideoAd.Instance;
            rewardBasedVideo.OnAdLoaded += (object a, EventArgs b) => {
                rewardedReady = true;
            };
            rewardBasedVideo.OnAdFailedToLoad += (object a, AdFailedToLoadEventArgs b) => {
                rewardedReady = false;
            };
            rewardBasedVideo.OnAdRewarded += (object a, Reward b) => {
                ResetInterTimer();
                rewardedWatched = true;
            };
            // On close, a new load starts only when no ad is ready. That is the case after every
            // show, because ShowRewardedVideo clears rewardedReady. The stored callback then
            // learns whether the reward was earned.
            rewardBasedVideo.OnAdClosed += (object a, EventArgs b) => {
                if (!rewardedReady) {
                    RequestRewardedBasedVideo();
                }
                HandleRewardBasedVideoRewarded(rewardedWatched);
            };
        }
        rewardBasedVideo.LoadAd(NewAdRequest(), rewardedId);
    }

    public delegate void RewardedCallback(bool watched);

    /// <summary>
    /// The callback is stored until the ad closes. If no ad is loaded, the call does nothing and
    /// the callback is never invoked.
    /// </summary>
    public void ShowRewardedVideo(RewardedCallback rewardCallback)
    {
        if (rewardBasedVideo.IsLoaded()) {
            rewardedWatched = false;
            rewardedReady = false;
            rewardedCallback = rewardCallback;
            rewardBasedVideo.Show();
            FacebookSDKManager.SendRewarded();
        }
    }

    public bool HasRewardedVideo() {
        return rewardedReady;
    }



    /// <summary>
    /// Clearing the callback after one call means a later close event cannot invoke it twice.
    /// </summary>
    private void HandleRewardBasedVideoRewarded(bool watched) {
        if (rewardedCallback != null) {
            rewardedCallback(watched);
            rewardedCallback = null;
        }
    }

    /// <summary>
    /// Builds every ad request with a fixed list of registered test device identifiers, so those
    /// devices receive test ads.
    /// </summary>
    AdRequest NewAdRequest() {
        AdRequest request = new AdRequest.Builder()
                .AddTestDevice("SIMULATOR")
                .AddTestDevice("3C8EAEBA6730CFF81FDE37CBE14F5F8F")      // My test s3 tablet
                .AddTestDevice("CEA4AA68B0D20DB450D74E8EFC7570C0")      // My test s3 phone
                .AddTestDevice("04313523E4368001531106588693689064295A2328E0BEA9") // My test mi4c
                .AddTestDevice("51DEF04BD01DFF6171A4138CE54A3763") // My test nexus 7
                .AddTestDevice("E804A3319E6891C3AE2A61F1BEF24C6C") // My test phone
                .AddTestDevice("2d24bae84a2952381fc5b5487f135945") // My test phone
                .AddTestDevice("87C1091A021221B3C49FEE57D5053BF5") // My test phone
                .AddTestDevice("8440601E0D0888CF705B20909F61D795") // My test phone
                .AddTestDevice("D7EEB89ADCDB0CFFF572C6A3EC88C4F2") // My test tablet
                .AddTestDevice("DA4C001149735D12300A4386184BABBC")
                .AddTestDevice("B2E114B8-6AE0-4A90-8A56-8F5A6C3A07A1")      // My test phone
                .Build();

        return request;
    }

    /// <summary>
    /// True once the countdown reaches zero or below. It keeps falling past zero until reset; for
    /// example, exactly 30 seconds of mission play after a reset gives zero.
    /// </summary>
    public bool IsInterTime() {
        return interTimer <= 0;
    }

    void ResetInterTimer() {
        interTimer = InterTimerInterval;
    }

    /// <summary>
    /// The countdown advances only in frames where a mission scene is active, so menus and other
    /// scenes do not count toward the interval.
    /// </summary>
    void Update()
    {
        if(CustomSceneManager.IsMissionScene()) {
            interTimer -= Time.deltaTime;
        }
    }
}
