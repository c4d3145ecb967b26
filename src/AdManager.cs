/*
 * Sends the game's ad, announcement and more-games requests to the ad SDKs from one component.
 * Awake keeps the first instance, publishes it through the static fields, then fetches the
 * PlayHavenManager and initializes Chartboost. Each Show method lazily adds a PlayHaven content
 * requester for its placement and reuses it later. Escape is offered to Chartboost before the app
 * quits.
 */
using UnityEngine;
using PlayHaven;

public class AdManager : MonoBehaviour {
	private static bool Loaded = false;
	private PlayHavenManager playhavenManager;
	private PlayHavenContentRequester adRequester;
	private PlayHavenContentRequester announcementRequester;
	private PlayHavenContentRequester announcementRequesterNoAds;
	private PlayHavenContentRequester moreGamesRequester;
	private static AdManager instance;
	public static AdManager Instance;
	
	void Awake() {
		// make sure there's only ever 1 AdManager
		if(instance != null && instance != this) {
			Destroy(this.gameObject);
			return;
		}
		// Both the private guard and the public static field point at the surviving instance.
		instance = this;
		Instance = this;
		Load ();
	}
	
	void Update () {
		if(Input.GetKeyUp(KeyCode.Escape)) {
			if(Chartboost.CBBinding.onBackPressed()) {
				// An ad unit was visible and handled the back behavior.
				return;
			}
			else {
				// No ad units were visible, so quit.
				Application.Quit();
			}
		}
	}

	void Load() {
		if(playhavenManager == null) {
			playhavenManager = GetComponent<PlayHavenManager>();
		}

        Chartboost.CBBinding.init();
	}
	
	
	public void ShowMoreGames() {
		if(moreGamesRequester == null) {
			// The requester is added once, so repeated calls reuse one component instead of
			// stacking new ones.
			moreGamesRequester = gameObject.AddComponent<PlayHavenContentRequester>();
			moreGamesRequester.placement = "more_games";
		}
		moreGamesRequester.Request();
	}
	
	public void ShowAd() {
	    // AdNetwork's setting picks the path: a Unity Ads interstitial, Chartboost's "default"
	    // interstitial, or else PlayHaven's "ad" placement.
	    if(AdNetwork.singleton.adNetworkType == AdNetwork.AdNetworkType.UnityCloud){
            Debug.Log("Showing UnityClound Ad");
            Unity.Ads.Interstitial.Show();
		}else{
            Debug.Log(AdNetwork.singleton.adNetworkType + " is adNetworkType");
            if (AdNetwork.singleton.adNetworkType == AdNetwork.AdNetworkType.ChartBoost)
            {
                Chartboost.CBBinding.showInterstitial("default");
            }
            else
            {
                if (adRequester == null)
                {
                    adRequester = gameObject.AddComponent<PlayHavenContentRequester>();
                    adRequester.placement = "ad";
                    
                }
                adRequester.Request();
            }
		} 
	}

	public void ShowAnnoucement() {
		if(announcementRequester == null) {
			announcementRequester = gameObject.AddComponent<PlayHavenContentRequester>();
			announcementRequester.placement = "announce";
		}
		announcementRequester.Request();
	}	

	public void ShowAnnoucementEvenIfNoAds() {
		// Uses its own requester and placement, so it is independent of the plain announcement
		// requester.
		if(announcementRequesterNoAds == null) {
			announcementRequesterNoAds = gameObject.AddComponent<PlayHavenContentRequester>();
			announcementRequesterNoAds.placement = "announce_no_ads";
		}
		announcementRequesterNoAds.Request();
	}		
}
