using System;
using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// Single shared access point for ad calls. Rewarded results reach the caller through the callback
/// stored by ShowRewardedVideo.
/// </summary>
public class AdManager : Singleton<AdManager> 
{
    //Action for rewarded video callback
    private Action<bool> OnRewardedVideoShown;

    //Admob
    public string _adTapsyIosAdUnitId;
    public string _adTapsyAndroidAdUnitId;
    public string _admobIosAdUnitId;
    public string _admobAndroidAdUnitId;
    private BannerView bannerView; // Admob ad variable declaration

    #region Unity Methods
    /// <summary>
    /// The ad session is started each time this object is enabled.
    /// </summary>
    private void OnEnable()
    {
        InitializeAdTapsy();
    }

    #endregion

    #region <-------------- Public Methods -------------->
    
    /// <summary>
    /// Shows the more apps.
    /// </summary>
    public void ShowMoreApps()
    {
    }

    /// <summary>
    /// Shows the interstitial ad from Adtapsy.
    /// </summary>
    public void ShowInterstitial()
    {
        ShowAdTapsyInterstitial();
    }

    /// <summary>
    /// Shows the rewarded video.
    /// </summary>
    public void ShowRewardedVideo(Action<bool> videoShownCallBack)
    {
        // Only the latest callback is kept, so a second request before the first finishes replaces
        // it and only the newer caller hears the result.
        OnRewardedVideoShown = videoShownCallBack;
        ShowAdtapsyRewardedVideo();
    }

    public void ShowBanner()
    {    
        ShowAdmobBanner();
    }

    public void HideBanner() {
        HideAdmobBanner();
    }

    #endregion

    #region <-------------- Private Methods -------------->

    /// <summary>
    /// Initializes the ad tapsy.
    /// </summary>
    private void InitializeAdTapsy()
    {
        string adAppKey = _adTapsyAndroidAdUnitId;

        AdTapsy.OnAdFailedToShow    += Adtapsy_InterstitialFailed;
        AdTapsy.OnAdShown           += Adtapsy_InterstitialShown;
        AdTapsy.OnAdSkipped         += Adtapsy_OnAdSkipped;
        AdTapsy.OnAdClicked         += Adtapsy_OnAdClicked;
        AdTapsy.OnRewardEarned      += Adtapsy_RewardEarned;

        AdTapsy.StartSessionAndroid(adAppKey);
    }

    /// <summary>
    /// Interstitial failed callback.
    /// </summary>
    /// <param name="zoneId">Zone identifier.</param>
    private void Adtapsy_InterstitialFailed(int zoneId)
    {
        // Failures in zones other than 0 and 1 are not logged.
        if (zoneId == 0)
        {
            Debug.Log("***AdTapsy Request Failed zone Interstitial ad***");
        }
        if (zoneId == 1)
            Debug.Log("***AdTapsy Request Failed reward zone Interstitial ad***");
    }

    /// <summary>
    /// Interstitial shown callback.
    /// </summary>
    /// <param name="zoneId">Zone identifier.</param>
    private void Adtapsy_InterstitialShown(int zoneId)
    {
        if (zoneId == 1)
            Debug.Log("***AdTapsy showed reward zone Interstitial ad***");
    }

    /// <summary>
    /// Ad Skipped callback
    /// </summary>
    /// <param name="zoneId"></param>
    private void Adtapsy_OnAdSkipped(int zoneId)
    {
    }

    /// <summary>
    /// Ad Clicked callback
    /// </summary>
    /// <param name="zoneId"></param>
    private void Adtapsy_OnAdClicked(int zoneId)
    {
    }

    /// <summary>
    /// Reward is earned by watching the video
    /// </summary>
    /// <param name="amount"></param>
    private void Adtapsy_RewardEarned(int amount)
    {
        if (OnRewardedVideoShown != null)
        {
            OnRewardedVideoShown(true);
        }
        else
        {
            Debug.LogError("OnRewardedVideoShown is null");
        }

        Debug.LogError("***AdTapsy showed rewarded ad***");
        // Cash and the sound are granted whether or not a callback was set, and only after the
        // callback has already been told true. During a run the cash setter plays the sound.
        GameManager.Instance.playerCash += amount;
        if (!GameManager.Instance.isGameStarted)
        {
            SoundManager.Instance.OnCollectedCash();
        }
    }

    /// <summary>
    /// Shows the ad tapsy interstitial.
    /// </summary>
    private void ShowAdTapsyInterstitial()
    {
        Debug.LogError("ShowAdTapsyInterstitial");
        AdTapsy.ShowInterstitial();
    }

    /// <summary>
    /// Shows the ad tapsy rewarded video.
    /// </summary>
    private void ShowAdtapsyRewardedVideo()
    {
        if (AdTapsy.IsRewardedVideoReadyToShow())
        {
            Debug.Log("RewardedAd is ready to be shown");
            AdTapsy.ShowRewardedVideo();
        }
        else
        {
            Debug.LogWarning("RewardedAd is not ready to be shown");
            // When no video is ready, the caller is answered at once with false and no cash is
            // granted.
            if (OnRewardedVideoShown != null)
            {
                OnRewardedVideoShown(false);
            }
            else
            {
                Debug.LogError("OnRewardedVideoShown is null");
            }
        }
    }

    public void ShowAdmobBanner()
    {  
        RequestBanner();
        Debug.LogError("ShowAdmobBanner");
    }
    
    private void HideAdmobBanner()
    {
        // Before the first ShowBanner there is no banner, so hiding is skipped.
        if (bannerView != null) //Make sure you already have banner
        {
            bannerView.Hide();
        }
        Debug.LogError("HideAdmobBanner");
    }

    /// <summary>
    /// Requests the banner.
    /// </summary>
    private void RequestBanner()
    {
        // Create a smart banner at the bottom of the screen.
        string adUnitId = _admobAndroidAdUnitId;
        // Each call builds a new bottom smart banner and overwrites the field, so HideBanner acts
        // only on the most recent one.
        bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);
        // Called when an ad successfully loaded.
        bannerView.OnAdLoaded += Admob_didLoadAd;
        // Called when an ad request failed to load.
        bannerView.OnAdFailedToLoad += Admob_didFailToLoadBanner;

        // Create an empty ad request and load the banner.
        AdRequest request = new AdRequest.Builder().Build();
        // The banner appears once this load completes. Success or failure is only logged.
        bannerView.LoadAd(request);
    }
    
    #region <-------------- AdMob Callbacks -------------->

    private void Admob_didFailToLoadBanner(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.LogError("Admob_didFailToLoadBanner:" + args.Message);
    }

    private void Admob_didLoadAd(object sender, EventArgs args)
    {
        Debug.LogError("Admob_didLoadAd");
    }

    #endregion

    #endregion
}
