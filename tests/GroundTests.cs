/*
 * Builds levels from bare tile meshes and checks the box colliders made from them.
 * BoxColliderCreator lays a box along the top edge of each ground tile under GroundBoxColliders
 * and, for underground levels, along the ceiling tiles under CeilingBoxColliders. LevelEditor
 * removes these boxes in edit mode and rebuilds them on leaving it. The last two tests check
 * CreateMesh's endless ground as the camera advances, and GroundTile's stretching with
 * world-position UVs.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GroundTests : SceneTest
{
	// A level tile whose top edge has a front and a back vertex at each end, from z to z + width.
	static GameObject Tile(float z, float width, float yStart, float yEnd)
	{
		GameObject tile = new GameObject("tile");
		tile.transform.position = new Vector3(0, 0, z);
		Mesh mesh = new Mesh();
		mesh.vertices = new[] { new Vector3(-4, yStart, 0), new Vector3(0, yStart, 0), new Vector3(-4, yEnd, width), new Vector3(0, yEnd, width) };
		tile.AddComponent<MeshCollider>().sharedMesh = mesh;
		return tile;
	}

	/// <summary>
	/// Underground levels use copies of the ground tiles as their ceiling; BoxColliderCreator is
	/// added last, and the single step builds the boxes.
	/// </summary>
	static Level StartLevel(bool underground, params GameObject[] tiles)
	{
		Controller();
		Level level = Add<Level>("Level");
		level.groundTiles.AddRange(tiles);
		if (underground)
		{
			Add<LevelObject>("LevelObject").LevelType = LevelObject.LevelTypes.underground;
			foreach (GameObject tile in tiles) level.ceilingTiles.Add((GameObject)Object.Instantiate(tile));
		}
		Add<BoxColliderCreator>("BoxColliderCreator");
		Engine.Step();
		return level;
	}

	/// <summary>
	/// Returns the colliders of the container's children in order, or an empty list when no
	/// container exists.
	/// </summary>
	static List<BoxCollider> Boxes(string container)
	{
		GameObject go = GameObject.Find(container);
		List<BoxCollider> boxes = new List<BoxCollider>();
		if (go != null) foreach (Transform box in go.transform) boxes.Add(box.GetComponent<BoxCollider>());
		return boxes;
	}

	static readonly GameObject[] NoTiles = new GameObject[0];

	/// <summary>
	/// Three tiles: z 0 to 10 rising from 0 to 2, 10 to 18 falling to 1, and 18 to 30 rising to 3.
	/// </summary>
	static GameObject[] Hills() { return new[] { Tile(0, 10, 0, 2), Tile(10, 8, 2, 1), Tile(18, 12, 1, 3) }; }

	[Fact]
	public void PlayBuildsSlopedBoxesAlongTheGroundAndCeiling()
	{
		StartLevel(true, Hills());
		// A box is lengthened to close the corner before a rise on the ground, before a drop on the ceiling.
		float[] lengths = { Mathf.Sqrt(104), Mathf.Sqrt(65), Mathf.Sqrt(148) };
		// Each length is the slope of its tile's top edge: sqrt(10² + 2²), sqrt(8² + 1²) and
		// sqrt(12² + 2²); ground box 1 comes before the rise to 3 and ceiling box 0 before the
		// drop to 1, so each gets 1.5 more.
		List<BoxCollider> ground = Boxes("GroundBoxColliders"), ceiling = Boxes("CeilingBoxColliders");
		Assert.Equal(3, ground.Count);
		Assert.Equal(3, ceiling.Count);
		for (int i = 0; i < 3; i++)
		{
			Assert.Equal(lengths[i] + (i == 1 ? 1.5f : 0), ground[i].size.z, 3);
			Assert.Equal(lengths[i] + (i == 0 ? 1.5f : 0), ceiling[i].size.z, 3);
		}
		// A rise of 2 over 10 is a pitch of about 11.31 degrees, which reads as 348.69 in euler
		// angles.
		Assert.Equal(348.69f, ground[0].transform.eulerAngles.x, 1);
		BoxCollider first = Boxes("GroundBoxColliders")[0];
		Vector3 topCenter = first.transform.TransformPoint(new Vector3(0, 2.5f, 0));
		// A point 2.5 local units above the first box's centre lands on the middle of the first
		// tile's top edge: x halfway between -4 and 0, y 1, z 5.
		Assert.Equal(new Vector3(-2, 1, 5), topCenter);
	}

	[Fact]
	public void ShortBoxesInARowAreAllDropped()
	{
		// A lone vertex at the end leaves an odd count, which builds no box of its own.
		GameObject point = new GameObject("point");
		point.AddComponent<MeshCollider>().sharedMesh = new Mesh { vertices = new[] { new Vector3(0, 1, 18) } };
		// The zero-width tile at z = 10 would give a box of length 0, which is expected to be
		// dropped, leaving two boxes each at least 0.03 long.
		StartLevel(true, Tile(0, 10, 0, 2), Tile(10, 0, 2, 2), Tile(10, 8, 2, 1), point);
		foreach (string container in new[] { "GroundBoxColliders", "CeilingBoxColliders" })
		{
			Assert.Equal(2, Boxes(container).Count);
			Assert.All(Boxes(container), box => Assert.True(box.size.z >= 0.03f));
		}
	}

	[Fact]
	public void TheEditorRemovesCollidersInEditModeAndRebuildsThemOnLeaving()
	{
		LevelEditor editor = Add<LevelEditor>("LevelEditor");
		StartLevel(false, Hills());
		// With a LevelEditor present no boxes exist at the start; they appear on leaving edit
		// mode, the container is gone after entering it, and leaving again rebuilds all three.
		Assert.Empty(Boxes("GroundBoxColliders"));
		editor.SetEditMode(false);
		Engine.Step();
		Assert.Equal(3, Boxes("GroundBoxColliders").Count);
		editor.SetEditMode(true);
		Engine.Step();
		Assert.Null(GameObject.Find("GroundBoxColliders"));
		editor.SetEditMode(false);
		Engine.Step();
		Assert.Equal(3, Boxes("GroundBoxColliders").Count);
	}

	[Fact]
	public void EndlessGroundAddsJoinedTilesAheadOfTheCamera()
	{
		Camera camera = SideCamera(new Vector3(20, 5, 0));
		GameObject tilePrefab = new GameObject("Tile");
		tilePrefab.AddComponent<MeshFilter>();
		tilePrefab.AddComponent<MeshCollider>();
		CreateMesh ground = Add<CreateMesh>("Ground");
		ground.tilePrefab = tilePrefab;
		ground.rockPrefab = new GameObject("Rock");
		ground.tileWidthRange = new Vector2(2, 6);
		ground.tileDepthRange = new Vector2(0, 8);
		ground.yTopRange = new Vector2(1, 3);
		ground.yBottom = -5;
		ground.camHorizontalTolerance = 5;
		// The camera moves 20 units along z each step, 400 in all, so the ground must keep adding
		// tiles ahead of it.
		for (int i = 0; i < 20; i++)
		{
			camera.transform.position += new Vector3(0, 0, 20);
			Engine.Step();
		}

		List<Mesh> tiles = new List<Mesh>();
		foreach (MeshFilter filter in Object.FindObjectsOfType(typeof(MeshFilter)))
		{
			if (filter.name == "Tile(Clone)") tiles.Add(filter.mesh);
		}
		Assert.True(tiles.Count > 80);
		for (int i = 1; i < tiles.Count; i++)
		{
			// Every tile begins at the height where the one before it ended, and its far top
			// corner stays within the width and top-height ranges.
			Assert.Equal(tiles[i - 1].vertices[4].y, tiles[i].vertices[1].y);
			Assert.InRange(tiles[i].vertices[4].z, 2, 6);
			Assert.InRange(tiles[i].vertices[4].y, 1, 3);
		}
		MeshFilter last = (MeshFilter)Object.FindObjectsOfType(typeof(MeshFilter))[tiles.Count];
		float rightEdge = camera.ViewportToWorldPoint(new Vector3(1, 0, 20)).z;
		// The last tile's far end, less camHorizontalTolerance of 5, must still reach the right
		// edge of the view 20 units in front of the camera.
		Assert.True(last.transform.position.z + last.mesh.vertices[4].z - 5 >= rightEdge);
		Assert.True(GameObject.Find("Rock(Clone)") != null);
	}

	[Fact]
	public void GroundTileStretchesToAWorldLengthAndMapsUVsByWorldPosition()
	{
		GameObject go = Inactive("GroundTile");
		GroundTile tile = go.AddComponent<GroundTile>();
		tile.tileLength = 10;
		GameObject face = Inactive("Face", go.transform);
		Mesh mesh = new Mesh();
		mesh.vertices = new[] { new Vector3(0, 1, 0), new Vector3(0, 2, 4) };
		face.AddComponent<MeshFilter>().mesh = mesh;
		face.AddComponent<WorldUVMesh>();
		go.SetActiveRecursively(true);
		go.transform.position = new Vector3(0, 3, 100);

		// A tileLength of 10 stretched to 25 gives a z scale of 2.5; the face inherits it, so
		// vertex (0, 1, 0) lies at world (0, 4, 100) and (0, 2, 4) at (0, 5, 110), and each UV is
		// that world z and y.
		tile.ScaledLength = 25;
		Assert.Equal(2.5f, go.transform.localScale.z);
		Assert.Equal(25, tile.ScaledLength);
		tile.UV();
		Assert.Equal(new Vector3(100, 4, 0), (Vector3)mesh.uv[0]);
		Assert.Equal(new Vector3(110, 5, 0), (Vector3)mesh.uv[1]);
	}
}
