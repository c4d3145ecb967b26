using UnityEngine;

public class RotateUserProfile : MonoBehaviour {

	private float rotationsPerMinute = 10.0f;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		// Six degrees per second for each rotation per minute: 10 rpm gives 60 degrees per second
		// about y.
		transform.Rotate(0, 6.0f * rotationsPerMinute * Time.deltaTime, 0);
	}
}
