using UnityEngine;

public class GUIController : MonoBehaviour
{
	/// <summary>
	/// The GUI controller of the scene being played.
	/// </summary>
	public static GUIController sharedInstance;
	
	protected virtual void Init()
	{
	}
}
