using UnityEngine;

/// <summary>
/// Maps the texture by world position, so stretched tiles side by side keep one continuous texture.
/// </summary>
public class WorldUVMesh : MonoBehaviour
{
	public void UVMesh()
	{
		Mesh mesh = GetComponent<MeshFilter>().mesh;
		Vector3[] vertices = mesh.vertices;
		Vector2[] uv = new Vector2[vertices.Length];
		for(int i = 0; i < vertices.Length; i++)
		{
			Vector3 world = transform.TransformPoint(vertices[i]);
			uv[i] = new Vector2(world.z, world.y);
		}
		mesh.uv = uv;
	}
}
