using UnityEngine;
using System.Collections;

public class ScaleAllGUIElements : MonoBehaviour {

	//// The default resolution assumed when widths and positions of GUITextures were made in the Editor.
	public Vector2 defaultResolution;
	public bool waitBeforeScale;
	public float waitTime;
	//// Objects that are deactivated from the start off game will need to be activated and scaled differently
	public GameObject[] itemsToActivate;
	
	void Awake () {
		// With waitBeforeScale off, scaling runs in Awake, so inactive items in itemsToActivate
		// are never scaled.
		if(waitBeforeScale) {
			StartCoroutine(WaitAndScale());
		} else {
			ScaleGUIElements();
		}
	}
	
	//Not waiting is probably fine, but the scaling can happen exactly on the frame when items are deactivated to save time, producing unwanted errors, hence the wait (so scaling will happen only when everything is properly deactivated and destroyed)
	IEnumerator WaitAndScale() {
		// Objects in itemsToActivate are switched on only around the scale call, because
		// FindObjectsOfType below finds nothing on inactive objects.
		yield return new WaitForSeconds(waitTime);
		EnableCertainDeactivatedObjects(true);
		ScaleGUIElements();
		// This turns them off again, including any that were already active before the scale.
		EnableCertainDeactivatedObjects(false);
	}
	
	void EnableCertainDeactivatedObjects(bool enable) {
		foreach(GameObject g in itemsToActivate) {
			g.SetActiveRecursively(enable);
		}
	}

	void ScaleGUIElements() {
		//// Get the current screen resolution.
		Vector2 currentResolution = new Vector2(ScreenEx.width, ScreenEx.height);
		
	//// If the current resolution is the same as the default resolution then we do not need to do any scaling.
		if (Mathf.Approximately(currentResolution.x, defaultResolution.x)
			&& Mathf.Approximately(currentResolution.y, defaultResolution.y)) {
			Debug.Log("Current resolution matches default resolution. No need to scale GUITextures.");
			return;
		}
		
		Debug.Log("Default res: " + defaultResolution.ToString() + " Current res: " + currentResolution.ToString() + " - Scaling GUITextures.");
		
		//// Calculate how much we need to scale everything by in the x and y dimensions.
		//// (We need to scale the widths and positions of GUITextures in x and the height in y).
		Vector2 scale = new Vector2(currentResolution.x / defaultResolution.x, currentResolution.y / defaultResolution.y);
		
		//// Find all the GUITextures in the scene.
		GUITexture[] allGUITextures = FindObjectsOfType(typeof(GUITexture)) as GUITexture[];
		
		//// Scale each one by how much the resolution has changed.
		foreach (GUITexture guiTexture in allGUITextures) {
			Rect inset = guiTexture.pixelInset;
			// Width and x follow the horizontal ratio, height and y the vertical one. At 1024x768
			// against a 2048x1536 default, a 100x50 inset at (10,20) becomes 50x25 at (5,10).
			inset.width = inset.width * scale.x;
			inset.height = inset.height * scale.y;
			inset.x = inset.x * scale.x;
			inset.y = inset.y * scale.y;
			guiTexture.pixelInset = inset;
		}
	}
}
