/*
 * Sends analytics events through plugin bindings, using the Android binding on Android and the
 * other binding elsewhere, from one instance that persists across scenes. Start and every log call
 * run InitializeFlurry, which starts a session only while flurryInit is false and never in the
 * editor. EndSession clears that flag on pause or destroy, so the next event opens a new session.
 * Each public method builds an event name, and sometimes a string dictionary, then passes them to
 * LogEvent or LogEventWithData.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResearchManager : MonoBehaviour {

	private static ResearchManager instance = null;
 	/// <summary>
 	/// When first read with no instance yet, this creates a persistent GameObject. AddComponent
 	/// runs Awake at once, and because instance is still null there, the new component claims it. A
 	/// scene-placed copy that wakes later then destroys itself.
 	/// </summary>
 	public static ResearchManager Instance  {
      get 
      {
         if (instance == null)
         {
            GameObject go = new GameObject("ResearchManager");
			instance = go.AddComponent<ResearchManager>();
			DontDestroyOnLoad(go);
			
         }
         return instance;
      }
   }
   
   void Awake() {
   	// A second instance destroys its whole GameObject, so only the first keeps receiving calls.
   	if (instance != null && instance != this) {
        Destroy(gameObject);
    } else {
    	instance = this;
    	DontDestroyOnLoad(gameObject);
    }
   }
   
   void Start() {
   		 InitializeFlurry();
   }
	
	//Flurry stuff ================================================================================================================
	private const string FLURRY_API_KEY = "YOUR_FLURRY_API_KEY";
	private const string FLURRY_API_KEY_HD = "YOUR_FLURRY_API_KEY_HD";
	private const string FLURRY_API_KEY_ANDROID = "YOUR_FLURRY_API_KEY_ANDROID";
	
	
	//chartboost ================================================================================================================
	private const string CHARTBOOST_ID = "YOUR_CHARTBOOST_APP_ID";
	private const string CHARTBOOST_SIGNATURE = "YOUR_CHARTBOOST_APP_SIGNATURE";
	
	private const string CHARTBOOST_ID_HD = "YOUR_CHARTBOOST_APP_ID_HD";
	private const string CHARTBOOST_SIGNATURE_HD = "YOUR_CHARTBOOST_APP_SIGNATURE_HD";
	
	
	
	private bool flurryInit = false;
	private bool chartBoostInit = false;
	
	private void InitializeChartboost() {
		if(chartBoostInit == false && !Application.isEditor) {
		}
	}
	
	private void InitializeFlurry() {
		if(flurryInit == false && !Application.isEditor) {
			
			// iOSHD uses the HD key, Android uses the Android key with two false flags, and any
			// other platform uses the iPhone key.
			if(Platforms.platform == Platform.iOSHD) {
				Debug.Log("initializing flurry HD");
				FlurryBinding.startSession(FLURRY_API_KEY_HD);
				
			}
			else if(Platforms.IsAndroid) {
				Debug.Log("*************************initializing flurry android*****************************");
				FlurryAndroid.onStartSession(FLURRY_API_KEY_ANDROID, false, false);
			}
			else {
				Debug.Log("initializing flurry iphone");
				FlurryBinding.startSession(FLURRY_API_KEY);
			}
			// These two settings run after whichever branch started the session, and then the flag
			// is set.
			FlurryBinding.setSessionReportsOnCloseEnabled(true);
			FlurryBinding.setSessionReportsOnPauseEnabled(true);
			flurryInit=true;
		}
	}

	
	/// <summary>
	/// Calls only the Android end-session binding and clears flurryInit. The next InitializeFlurry
	/// then starts a fresh session.
	/// </summary>
	private void EndSession() {
		FlurryAndroid.onEndSession();
		flurryInit = false;
	}
	
	/// <summary>
	/// Ending and then restarting the session forces a new session start.
	/// </summary>
	private void SendData() {
		EndSession();
		InitializeFlurry();
	}
	
	public void PlayLevel(string levelName) {
		eventName = "Level: Play ";
		dataDict = new Dictionary<string, string>();
		dataDict.Add("Level name: ", levelName);
		LogEventWithData(eventName, dataDict);
	}
	
	public void OpenStore() {
		eventName = "Store: Open";
		LogEvent(eventName);
	}
	
	public void OpenLevelEditorTab() {
		eventName = "LevelEditor: Tab Open";
		LogEvent(eventName);
	}
	
	public void OpenCommunityLevelsTab() {
		eventName = "CommunityLevels: Tab Open";
		LogEvent(eventName);
	}
	
	/// <summary>
	/// Logs a plain purchase event, then a detailed one with name and price. Extra events follow
	/// based on case-insensitive substrings of productIdentifier; for example, "Truck_Character"
	/// logs both the truck and the character events.
	/// </summary>
	public void StoreItemBuy(DLCItem item) {
		LogEvent("Store: Item Buy");
		dataDict = new Dictionary<string, string>();
		dataDict.Add("Item name", item.dlcName);
		dataDict.Add("Item price", item.dlcPrice);
		LogEventWithData("Store: Item Buy Detailed", dataDict);
		
		if(item.dlcConsumable) {
			LogEvent("Store: Purchase Consumable Item");
		}
		if(item.productIdentifier.ToLower().Contains("truck")) {
			LogEvent("Store: Purchase Truck");
		}
		if(item.productIdentifier.ToLower().Contains("character")) {
			LogEvent("Store: Purchase Character");
		}
		if(item.productIdentifier.ToLower().Contains("supporter")) {
			LogEvent("Store: Purchase Supporter");
		}
		
	}
	
	public void PurchaseFailed() {
		LogEvent("Store: Purchase Failed");
	}
	
	public void LevelCreated() {
		LogEvent("Level Editor: Level Created");
	}
	
	public void LevelSubmitted() {
		LogEvent("Level Editor: Level Submitted");
	}
	
	public void EveryplayDisabled() {
		dataDict = new Dictionary<string, string>();
		dataDict.Add("OS version", SystemInfo.operatingSystem);
		dataDict.Add("Device", SystemInfo.deviceModel);
		LogEventWithData("Everyplay: recording disabled!", dataDict);
	}
	
	public void EveryplayEnabled() {
		dataDict = new Dictionary<string, string>();
		dataDict.Add("OS version", SystemInfo.operatingSystem);
		dataDict.Add("Device", SystemInfo.deviceModel);
		LogEventWithData("Everyplay: recording enabled!", dataDict);
	}
	
	public void ReplayReviewed() {
		LogEvent("Everyplay: replay reviewed");
	}
	
	/// <summary>
	/// Both fields are shared and overwritten on each call. Every method that sends data builds a
	/// new dictionary first.
	/// </summary>
	private Dictionary<string, string> dataDict;
	private string eventName = "INITIAL_VAL";
	
	/// <summary>
	/// Initializing first means an event logged before Start still opens a session outside the
	/// editor. The eventName parameter hides the field of the same name.
	/// </summary>
	private void LogEvent(string eventName) {
		InitializeFlurry();
		
		if(Platforms.IsAndroid) { FlurryAndroid.logEvent(eventName); }
		else { FlurryBinding.logEvent(eventName); }
	}
	
	private void LogEventWithData(string eventName, Dictionary<string, string> dict) {
		InitializeFlurry();
		
		if(Platforms.IsAndroid) { FlurryAndroid.logEvent(eventName, dict); }
		else { FlurryBinding.logEvent(eventName, dict); }
	
	}
	
	
	//log session end
	void OnDestroy() {
		EndSession();
	}
	
	/// <summary>
	/// Ends the session whenever Unity sends this message, and the next logged event reopens it.
	/// </summary>
	void OnApplicationPause() {
		EndSession();
	}
	
	
}
