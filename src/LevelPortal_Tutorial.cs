/*
 * Records in PlayerPrefs and on LevelSelect that the level-portal tutorial was shown.
 */
using UnityEngine;

public class LevelPortal_Tutorial : LevelSelect_Tutorial {
	protected override void SetPrefShown() {
		PlayerPrefs.SetInt("levelPortalTutorialShown", 1);
		LevelSelect.Singleton.levelPortalTutorialShown = true;
	}
}
