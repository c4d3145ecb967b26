using UnityEngine;

public class LevelList : MonoBehaviour
{
	public static LevelList instance;
	
	public bool InputEnabled = true;
	public bool Draw = true;
	
	/// <summary>
	/// True while a Unity Ads interstitial is on screen.
	/// </summary>
	public bool UnityAdsShowing;
	
	void Awake()
	{
		instance = this;
	}
}
