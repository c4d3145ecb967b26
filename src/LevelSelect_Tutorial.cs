using UnityEngine;

public class LevelSelect_Tutorial : MonoBehaviour
{
	/// <summary>
	/// The tutorial is shown as it starts.
	/// </summary>
	void Start()
	{
		SetPrefShown();
	}
	
	protected virtual void SetPrefShown()
	{
	}
}
