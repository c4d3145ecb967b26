/*
 * Keeps one persistent instance that downloads an XML document from a server and chooses which
 * interstitial ad provider to use. Awake keeps the first instance and starts the DecideAdNetworkCo
 * coroutine. The coroutine waits for the request and, when it succeeds, passes the body text to
 * ChooseAdNetwork. ChooseAdNetwork scans the XML and sets the public adNetworkType field from the
 * "api" attribute. If the download fails or no matching entry is found, the field keeps its
 * inspector value, which defaults to PlayHaven.
 */
using UnityEngine;
using System;
using System.Collections;

public class AdNetwork : MonoBehaviour {
	
	public enum AdNetworkType {
		ChartBoost,
		PlayHaven,
		UnityCloud
	};
	
	public AdNetworkType adNetworkType = AdNetworkType.PlayHaven;
	
	//THIS CALLS SERVER SIDE VARIOUS DATA ABOUT THE GAME BEHAVIOR - USING THIS TO CLOSE DOWN THE GAME WHEN NEEDED
	private string fetchUrl = "http://lorvevellabs.example/files/serversidedata/serversidedata.xml";
	
	private WWW www = null;
	
	public static AdNetwork singleton = null;
	
	/// <summary>
	/// The first instance survives scene loads. A later instance removes only this component, not
	/// its GameObject, and returns before making a request, so only the kept instance fetches.
	/// </summary>
	void Awake () {
		if (singleton == null) {
			singleton = this;
	        DontDestroyOnLoad(gameObject);
	    }
		else if (singleton != this) {
	        Destroy(this);
	        return;
	    }
		
		www = null;
		
		Debug.Log("AdNetwork requesting from: " + fetchUrl);
		
		DecideAdNetwork();
	}
	
	void OnDestroy() {
		if(singleton == this) {
			singleton = null;
		}
	}
	
	public void DecideAdNetwork() {
		StartCoroutine(DecideAdNetworkCo ());
	}
	
	IEnumerator DecideAdNetworkCo() {
		
		www = new WWW(fetchUrl);
		
		yield return www;
		
		// After the yield the request has finished. A success hands the body to ChooseAdNetwork,
		// and a non-empty error is only logged, leaving adNetworkType unchanged.
		if(www != null && string.IsNullOrEmpty(www.error) && www.isDone == true) {
			ChooseAdNetwork(www.text);
		}
	else if(www != null && www.isDone == true && string.IsNullOrEmpty(www.error) == false) {
			Debug.Log("Network error: " + www.error);
		}
		else if(www != null && www.isDone == false) {
			Debug.Log("WWW wasnt done");
		}
		else if(www==null) {
			Debug.Log("WWW was null");
		}
		
	}
	
	private void ChooseAdNetwork (string text) {
		
		
			
			if(text == string.Empty) {
				Debug.LogError("BAD ad network content retrieved");
			}
			else {
				Debug.Log("Lorvevel server requested an adnetwork of: " + text);
				
				
				//LETS TRY TO USE MIN XML PARSER HERE!
				try {
				TinyXmlReader xmlReader = new TinyXmlReader(text);					
				
					// Only interstitials elements with a platform of "android" change the type.
					// With several such entries the last one read wins, and an unknown api is
					// logged while the earlier choice stays.
					while (xmlReader.Read())
					{
						if (xmlReader.GetElementName() == "interstitials" && xmlReader.HasAttribute("platform"))
						{
							string platformString = xmlReader.GetValueForAttribute("platform");
							string api = xmlReader.GetValueForAttribute("api");
							
							if(platformString == "android") {
								
								if(api == "playhaven") {
									adNetworkType = AdNetworkType.PlayHaven;
								}
								else if(api == "chartboost") {
									adNetworkType = AdNetworkType.ChartBoost;
								}
								else if(api == "unityads") {
									adNetworkType = AdNetworkType.UnityCloud;
								}
								else {
									Debug.LogError("AdNetwork ERROR: Invalide API type: " + api);
								}
								
								Debug.Log("Network Type: " + adNetworkType);
							}
						}
					}
				
				} catch (Exception ex) {
					// A parser exception stops the scan, but any type already set by an earlier
					// element is kept.
					Debug.LogError("AdNetwork ERROR: " + ex.Message);
				}
				
			}
		
	}
	
	/// <summary>
	/// Polls until timeout real-time seconds pass. Each frame yields null, and also yields true on
	/// frames where the request is done.
	/// </summary>
	private IEnumerator WaitForWWW (WWW mywww ,float timeout)
	{
		float waitUntil = Time.realtimeSinceStartup + timeout;
		while(Time.realtimeSinceStartup < waitUntil)
		{
			//if data is loaded return true
			if(mywww.isDone) {
				yield return true;
			}
			
		
			//return false if download is not complete
			yield return null;
		}
	}
	
	
	
}
