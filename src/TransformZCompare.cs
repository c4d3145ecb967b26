using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Orders positions by z, left to right along the level.
/// </summary>
public class TransformZCompare : IComparer<Vector3>
{
	public int Compare(Vector3 a, Vector3 b)
	{
		return a.z.CompareTo(b.z);
	}
}
