using UnityEngine;

public class GameController : MonoBehaviour
{
	public static GameController singleton;
	
	/// <summary>
	/// The level loaded, and its description. Both register themselves when they wake.
	/// </summary>
	public static Level level;
	public static LevelObject levelObj;
	
	public float deathHeight = -10f;
	
	/// <summary>
	/// Game events stop while the level editor is in edit mode.
	/// </summary>
	public bool gameEventsEnabled
	{
		get { return !Utilities.IsLevelEditor || !LevelEditor.singleton.editMode; }
	}
	
	void Awake()
	{
		singleton = this;
	}
	
	/// <summary>
	/// Play starts here outside the editor; in the editor the colliders follow the edit mode.
	/// </summary>
	void Start()
	{
		if(!Utilities.IsLevelEditor && BoxColliderCreator.singleton != null) {
			BoxColliderCreator.singleton.GenerateColliders();
		}
	}
}
