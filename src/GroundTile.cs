/*
 * Stretches a ground tile along its local z axis. ScaledLength is tileLength × scale.z, and
 * setting it rescales: with tileLength 10, setting 25 gives scale.z 2.5. UV remaps the child
 * meshes, and Awake must run first.
 */
using UnityEngine;
 
public class GroundTile : MonoBehaviour 
{
	public float tileLength;
	public Vector2 startEndHeights;
	Transform t;
	
	public float ScaledLength
	{
		get
		{
			return tileLength * t.localScale.z;
		}
		
		set
		{
			Vector3 scale = t.localScale;
			scale.z = value / tileLength;
			t.localScale = scale;
		}
	}
	
	void Awake()
	{
		t = transform;
	}
	
	public void UV()
	{
		WorldUVMesh[] worldUVMeshes = GetComponentsInChildren<WorldUVMesh>();
		for( int i=0; i<worldUVMeshes.Length; i++ )
		{
			worldUVMeshes[i].UVMesh();
		}
	}	 
}
