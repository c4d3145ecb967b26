/*
 * Passes Screen's pixel width and height through, read afresh on each access.
 */
using UnityEngine;

public static class ScreenEx
{
	public static int width
	{
		get { return Screen.width; }
	}
	
	public static int height
	{
		get { return Screen.height; }
	}
}
