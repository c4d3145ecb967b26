/*
 * Removes its GameObject at Awake on slow iOS devices or until hasSeenEveryplay is 1. When the
 * flag is set, it is also removed unless everyplayActive is 1.
 */
using UnityEngine;

public class EveryplayMainMenuButton : MonoBehaviour {
	
	public bool shouldDestroyIfEveryplayIsDisabled;
	
	
	void Awake() {
		
		if(Platforms.IsMobileSlow && Platforms.IsiOS) {
			Destroy(gameObject);
		}
		
		if(PlayerPrefs.GetInt("hasSeenEveryplay") != 1){
			Debug.Log("Destroying a button since everyplay is detecting you haven't seen it!");
			Destroy(gameObject);
		}
		
		if(shouldDestroyIfEveryplayIsDisabled && PlayerPrefs.GetInt("everyplayActive") != 1) {
			Debug.Log("Death screen View Replay button being removed");
			Destroy(gameObject);
		}
	}
	
	
	
}
