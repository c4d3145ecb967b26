using UnityEngine;

public class Achievement : MonoBehaviour
{
	public static Achievement singleton;
	
	void Awake()
	{
		singleton = this;
	}
	
	/// <summary>
	/// Adds to the progress saved under the achievement's name.
	/// </summary>
	public void EarnAchievement(AchievementTypes type, int amount)
	{
		string key = type.ToString();
		PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key) + amount);
	}
}
