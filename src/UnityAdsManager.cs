/*
 * Hooks the interstitial callbacks in Start and mirrors whether an ad is on screen into
 * LevelList.instance.UnityAdsShowing. The session-start and cache callbacks only log. Show sets
 * the flag to true, while hide and every error set it to false.
 */
using UnityEngine;
using System;

[Unity.AppIdentification("YOUR_APP_ID", "YOUR_APP_SECRET")]
[Unity.Ads.Configuration(
 enableLogging: true,
 emulatedDisplayClass: Unity.Ads.EmulatedDisplayClass.Auto,
 supportsMobileCloudGaming: false,
 supportsMobileCloudStreaming: false,
 interstitialFileId: "CachedInterstitials",
 interstitialFileSizeThresholdInBytes: 15000
)]

public class UnityAdsManager : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		// Plain assignment replaces any handler set earlier on these callbacks instead of adding
		// to it.
		Unity.Ads.Interstitial.onStartSessionSuccess = OnCloudStartSession;
		Unity.Ads.Interstitial.onStartSessionError = OnCloudError;
		Unity.Ads.Interstitial.onCacheInterstitialSuccess = OnCloudCacheInterstitial;
		Unity.Ads.Interstitial.onCacheInterstitialError = OnCloudError;
		Unity.Ads.Interstitial.onShowInterstitialSuccess = OnCloudShowInterstitial;
		Unity.Ads.Interstitial.onShowInterstitialError = OnCloudError;
		Unity.Ads.Interstitial.onHideInterstitialSuccess = OnCloudHideInterstitial;
		Unity.Ads.Interstitial.onHideInterstitialError = OnCloudError;
	}
	
	private void OnCloudStartSession()
    {
        Debug.Log("Cloud session started");
    }

    private void OnCloudCacheInterstitial(String id)
    {
        Debug.Log("Interstitial cached: " + id);
    }
	
    private void OnCloudShowInterstitial(String id)
    {
        Debug.Log("Interstitial shown: " + id);
		//store a reference in the level list that we've shown unity ads, so we don't show again after unity quit
		LevelList.instance.UnityAdsShowing = true;
    }

    private void OnCloudHideInterstitial(String id)
    {
        Debug.Log("Interstitial hidden: " + id);
		LevelList.instance.UnityAdsShowing = false;
    }

    /// <summary>
    /// One handler serves all four error callbacks, so any failure, including a failed show or
    /// hide, logs an error and clears the flag.
    /// </summary>
    private void OnCloudError(Exception error)
    {
        Debug.LogError("Cloud error: " + error.ToString());
		LevelList.instance.UnityAdsShowing = false;
    }
}
