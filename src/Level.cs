/*
 * Holds a level's ground and ceiling tile objects and registers itself as GameController.level
 * when it wakes.
 */
using UnityEngine;
using System.Collections.Generic;

public class Level : MonoBehaviour
{
	public List<GameObject> groundTiles = new List<GameObject>();
	public List<GameObject> ceilingTiles = new List<GameObject>();
	
	void Awake()
	{
		GameController.level = this;
	}
}
