/*
 * Registers as the level-select singleton and reads whether the portal tutorial was already shown;
 * the stored value 1 means yes.
 */
using UnityEngine;

public class LevelSelect : MonoBehaviour
{
	public static LevelSelect Singleton;
	
	public bool levelPortalTutorialShown;
	
	void Awake()
	{
		Singleton = this;
		levelPortalTutorialShown = PlayerPrefs.GetInt("levelPortalTutorialShown") == 1;
	}
}
