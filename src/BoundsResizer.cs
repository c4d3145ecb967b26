/*
 * Moves its transform between two inspector-set position and scale presets, changing them only
 * when the requested size differs.
 */
using UnityEngine;

public class BoundsResizer : MonoBehaviour {

	private Transform t;
	/// <summary>
	/// Starts false, so the normal preset is assumed on start and SwitchSizes(false) returns false.
	/// </summary>
	private bool smallerSize;
	public Vector3 smallerLocalPos, smallerLocalScale;
	public Vector3 normalLocalPos, normalLocalScale;
	
	void Awake() {
		t = transform;
	}
	
	public bool SwitchSizes(bool smaller) {
		if(smaller != smallerSize) {
			smallerSize = smaller;
			t.localPosition = smallerSize ? smallerLocalPos : normalLocalPos;
			t.localScale = smallerSize ? smallerLocalScale : normalLocalScale;
			return true;
		}
		return false;
	}
}
