/*
 * Marks the level as normal or underground and registers itself as GameController.levelObj.
 */
using UnityEngine;

public class LevelObject : MonoBehaviour
{
	public enum LevelTypes
	{
		normal,
		underground
	}
	
	public LevelTypes LevelType;
	
	void Awake()
	{
		GameController.levelObj = this;
	}
}
