using UnityEngine;

public class LevelEditor : MonoBehaviour
{
	public delegate void LevelEditorModeChangedHandler(bool editModeEntered);
	public event LevelEditorModeChangedHandler LevelEditorModeChanged;
	
	public static LevelEditor singleton;
	
	/// <summary>
	/// The editor opens in edit mode; leaving it plays the level.
	/// </summary>
	public bool editMode = true;
	
	void Awake()
	{
		singleton = this;
	}
	
	public void SetEditMode(bool enterEditMode)
	{
		editMode = enterEditMode;
		if(LevelEditorModeChanged != null) {
			LevelEditorModeChanged(enterEditMode);
		}
	}
}
