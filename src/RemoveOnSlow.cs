using UnityEngine;

public class RemoveOnSlow : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		// The object survives only on iOS devices that are not slow.
		if(Platforms.IsMobileSlow || !Platforms.IsiOS) {
			Destroy(gameObject);
		}
	}

}
