/*
 * Shows a one-time bubble and is removed at Awake on slow iOS devices. CheckForBubble destroys it
 * once seen and hides it until tutorialCompleted is 1. Otherwise it shows the bubble and stores
 * hasSeenEveryplay as 1.
 */
using UnityEngine;

public class EveryplayBubble : MonoBehaviour {

	public static EveryplayBubble singleton;
	
	public Renderer textRenderer;
	
	void Awake() {
		
		if(Platforms.IsMobileSlow && Platforms.IsiOS) {
			Destroy(gameObject);
		}
		
		
		if(singleton == null) singleton = this;
	}
	public void CheckForBubble () {
		if(PlayerPrefs.GetInt("hasSeenEveryplay") == 1) {
			Destroy (gameObject);
		}
		else if(PlayerPrefs.GetInt("tutorialCompleted") != 1) {
			renderer.enabled = false;
			collider.enabled = false;
			textRenderer.enabled = false;
		}
        else {
			renderer.enabled = true;
			collider.enabled = true;
			textRenderer.enabled = true;
			PlayerPrefs.SetInt("hasSeenEveryplay", 1);
        }
	}
}
