using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Replaces the jagged terrain mesh edges with a chain of rotated boxes along the ground, and along
/// the ceiling in underground levels.
/// </summary>
public class BoxColliderCreator : MonoBehaviour 
{
	public float boxThickness = 5;
	public float expandValue = 1.5f;

	/// <summary>
	/// The level whose tiles are processed.
	/// </summary>
	private Level level;
	
	/// <summary>
	/// The container for the box colliders.
	/// </summary>
	private Transform boxColliderContainer;
	
		/// <summary>
	/// The container for the ceiling box colliders.
	/// </summary>
	private Transform boxColliderCeilingContainer;
	
	private List<Vector3> positions;
	
	private List<Vector3> ceilingPositions;

	/// <summary>
	/// The positions array. Holds all the interleaved tile positions
	/// </summary>
	private Vector3[] positionsArray;
	
	/// <summary>
	/// The ceiling positions array. Holds all the interleaved ceiling tile positions
	/// </summary>
	private Vector3[] ceilingPositionsArray;

	/// <summary>
	/// The collider list.
	/// </summary>
	private List<BoxCollider> colliderList;
	
	/// <summary>
	/// The ceiling collider list.
	/// </summary>
	private List<BoxCollider> ceilingColliderList;

	public static BoxColliderCreator singleton;
	
	/// <summary>
	/// Does this level have a ceiling?
	/// </summary>
	private bool doCeiling = false;

	//// =====================================
	//// Initialization
	//// =====================================

	private void Awake() {
		// Each new instance overwrites the static reference, so the most recently woken one wins.
		singleton = this;
	}
	
	private void Start() {
		if(Utilities.IsLevelEditor) {
			LevelEditor.singleton.LevelEditorModeChanged += HandleLevelEditorModeChanged;
		}
	}
	
	
	//// =====================================
	//// Mod and Editor functions
	//// =====================================
	
	private void OnDestroy() {
		
		if(Utilities.IsLevelEditor && LevelEditor.singleton != null) {
			LevelEditor.singleton.LevelEditorModeChanged -= HandleLevelEditorModeChanged;
		}
	}
	
	
	private void HandleLevelEditorModeChanged(bool editModeEntered) {
		
		if(!editModeEntered) {
			GenerateColliders();
		} else {
			// doCeiling still holds the value from the last generation, so the ceiling is torn
			// down only if it was built.
			DestroyExistingColliders(doCeiling);
		}
		
	}
	
	//// =====================================
	//// Method
	//// =====================================

	/// <summary>
	/// This is the method that kicks off the whole process
	/// </summary>
	public void GenerateColliders()
	{
		// The order matters. Positions are gathered, then sorted by z, then paired into boxes, and
		// only then expanded.
		level = GameController.level;
		CheckForCeiling();
		GatherPositions(doCeiling);
		SortPositions(doCeiling);
		BuildBoxes(doCeiling);
		ExpandColliders(doCeiling);
	}
	
	private void CheckForCeiling() {
		
		doCeiling = false;
		if(GameController.levelObj != null) {
			LevelObject.LevelTypes type = GameController.levelObj.LevelType;
			if(type == LevelObject.LevelTypes.underground) { 
				doCeiling = true; 
			}
		}
	}
	
	
	private void DestroyExistingColliders(bool doCeiling) {
		// Each branch clears the other surface's cached data. The lists are rebuilt on the next
		// generation anyway.
		if(boxColliderContainer != null) {
			Destroy(boxColliderContainer.gameObject);
			if(ceilingPositions != null) ceilingPositions.Clear();
			if(ceilingPositionsArray != null) ceilingPositionsArray = null;
			if(ceilingColliderList != null) ceilingColliderList.Clear();
		}
		
		if(doCeiling && boxColliderCeilingContainer != null) {
			Destroy(boxColliderCeilingContainer.gameObject);
			if(positions != null) positions.Clear();
			if(positionsArray != null) positionsArray = null;
			if(colliderList != null) colliderList.Clear();
		}
		
	}
	
	
	/// <summary>
	/// Just reads all the "positions" of the tiles' corners, they're all returned in world space
	/// </summary>
	private void GatherPositions(bool doCeiling)
	{
		positions = new List<Vector3>(100);

		for(int i=0; i<level.groundTiles.Count; i++)
		{
			GameObject tile = level.groundTiles[i];
			MeshCollider[] colliders = tile.GetComponentsInChildren<MeshCollider>();			

			foreach(MeshCollider collider in colliders)
			{
				Transform t = collider.transform;				
				
				// Mud pieces and colliders tagged front are left out of the collision outline.
				if(t.name.Contains("mud"))					{ continue; }
				if(t.tag.Contains("front"))					{ continue; }
				
				Mesh sharedM = collider.sharedMesh;
				if(sharedM == null)							{ continue; }
				
				
				Vector3[] verts = sharedM.vertices;
				for(int j=0; j<verts.Length; j++)
				{
					// Every vertex is collected in world space. Boxes assume they come in pairs
					// that share z after sorting.
					positions.Add(t.TransformPoint(verts[j]));
				}
			}
		}
		
		if(doCeiling) {
			ceilingPositions = new List<Vector3>(100);
			for(int i=0; i<level.ceilingTiles.Count; i++)
			{
				GameObject tile = level.ceilingTiles[i];
				MeshCollider[] colliders = tile.GetComponentsInChildren<MeshCollider>();			
	
				foreach(MeshCollider collider in colliders) {
					
					Transform t = collider.transform;				
					
					if(t.name.Contains("mud"))					{ continue; }
					if(t.tag.Contains("front"))					{ continue; }
					
					Mesh sharedM = collider.sharedMesh;
					if(sharedM == null)							{ continue; }
					
					
					Vector3[] verts = sharedM.vertices;
					for(int j=0; j<verts.Length; j++)
					{
						ceilingPositions.Add(t.TransformPoint(verts[j]));
					}
					
				}
				
			}			
			
		}
		

	}
	
	
	/// <summary>
	/// Sorts the positions, and goes all the way to the last, furthest right Z position
	/// </summary>
	private void SortPositions(bool doCeiling)
	{

		//Sort the actural ground positions
		TransformZCompare sortZ = new TransformZCompare();		
		// Sorting by z turns the vertices into a left-to-right strip. Each even index plus the
		// next 3 points forms one segment.
		positionsArray = positions.ToArray();
		Array.Sort(positionsArray, sortZ);
		
		if(doCeiling) {
			sortZ = new TransformZCompare();	
			ceilingPositionsArray = ceilingPositions.ToArray();
			Array.Sort(ceilingPositionsArray, sortZ);
		}

		//No need to add additional final tile, to the sort because tiles are
		//left in tact as far as physics is concerned
		
	}
	
	/// <summary>
	/// Go through the sorted positions to build boxes
	/// </summary>
	private void BuildBoxes(bool doCeiling)
	{

		boxColliderContainer = new GameObject("GroundBoxColliders").transform;
		colliderList = new List<BoxCollider>(100);			

		for(int i=0; i<positionsArray.Length; i++)
		{
			

			// The step is two points and each box reads i through i+3. The length-3 bound keeps
			// that inside the array, so an odd last point builds no box.
			if(i%2 == 0 && i < positionsArray.Length-3)
			{
				Vector3 finalCenter = FindCenter(i, positionsArray);
				float finalAngle = FindAngle(i, positionsArray);
				float finalLength = FindLength(i, positionsArray);

				GameObject go = new GameObject("bc");				
				
				Transform tr = go.transform;
				tr.parent = boxColliderContainer;
				tr.position = finalCenter;
				// The angle is negated because the slope from Atan2(y, z) runs opposite to
				// positive Euler x rotation.
				tr.eulerAngles = new Vector3(finalAngle*-1,0,0);

				BoxCollider col = go.AddComponent<BoxCollider>();
				// The width is a fixed 8 units across x. The length is the span from point i to
				// point i+2 in the yz plane.
				col.size = new Vector3(8f, boxThickness, finalLength);
				colliderList.Add(col);
				
				Vector3 offset = tr.TransformDirection(new Vector3(0, -boxThickness * .5f, 0));

				// This moves the box down half its thickness along its local up axis, so its top
				// face lies on the surface.
				tr.position += offset; 
				
			}			

		}
		
		if(doCeiling) {
			
			boxColliderCeilingContainer = new GameObject("CeilingBoxColliders").transform;
			ceilingColliderList = new List<BoxCollider>(100);			

			for(int i=0; i<ceilingPositionsArray.Length; i++)
			{
				if(i%2 == 0 && i < ceilingPositionsArray.Length-3)
				{
					Vector3 finalCenter = FindCenter(i, ceilingPositionsArray);
					float finalAngle = FindAngle(i, ceilingPositionsArray);
					float finalLength = FindLength(i, ceilingPositionsArray);
	
					GameObject go = new GameObject("bc");				
					
					Transform tr = go.transform;
					tr.parent = boxColliderCeilingContainer;
					tr.position = finalCenter;
					tr.eulerAngles = new Vector3(finalAngle*-1,0,0);
	
					BoxCollider col = go.AddComponent<BoxCollider>();
					col.size = new Vector3(8f, boxThickness, finalLength);
					ceilingColliderList.Add(col);
					
					Vector3 offset = tr.TransformDirection(new Vector3(0, -boxThickness * .5f, 0));
	
					// Ceiling boxes move the other way, up, so their lower face lies on the
					// ceiling surface.
					tr.position -= offset; 
					
					
					
	
	
				}			
	
			}		
		}
		

	}

	
	//Finds the center of the 4 points working outwards from i, from the given array posArray
	private Vector3 FindCenter(int i, Vector3[] posArray)
	{
		Vector3 center = Vector3.zero;
		for(int j=i; j<i+4; j++)
		{
			center += posArray[j];
		}
		center *= 0.25f;
		return center;
	}
	
	//Finds the center of the 4 points working outwards from i, from the given ceiling array posArray
	private Vector3 FindCeilingCenter(int i, Vector3[] posArray)
	{
		Vector3 center = Vector3.zero;
		for(int j=i; j<i+4; j++)
		{
			center += posArray[j];
		}
		center *= 0.25f;
		return center;
	}

	//Finds the euler x rotation of the 2 index points on positionArray
	private float FindAngle(int i, Vector3[] posArray)
	{
		Vector3 n = posArray[i+2] - posArray[i];
		// The slope in degrees. Points rising 1 in y over 1 in z give 45.
		return Mathf.Atan2(n.y, n.z) * Mathf.Rad2Deg;
	}
	
	//Finds the length of the 2 index points on positionArray
	private float FindLength(int i, Vector3[] posArray)
	{
		Vector3 n = posArray[i] - posArray[i+2];
		// x is ignored, so the length is measured only in the side-view plane. A step of (z 3, y
		// 4) gives 5.
		float lenSq = (n.z*n.z) + (n.y*n.y);
		return Mathf.Sqrt(lenSq);
	}


	/// <summary>
	/// Expands box colliders to the necessary length so that there are no holes
	/// Also, gets rid of any anomalous ones, so the ball doesn't fall through any cracks
	/// </summary>
	private void ExpandColliders(bool doCeiling)
	{
		
		//Get rid of zero-length colliders
		for(int Q=0; Q<colliderList.Count; Q++)
		{
			BoxCollider currCollider = colliderList[Q];

			// Boxes shorter than 0.03 are dropped. Removing at index Q shifts the list, so Q is
			// checked again.
			if(currCollider.size.z < 0.03f)
			{
				colliderList.Remove(currCollider);
				Destroy(currCollider.gameObject);
				Q--;
			}
		}
		
		//If there are gaps, expand the colliders to fill them
		for(int i=0; i<colliderList.Count-1; i++)
		{
			BoxCollider currCollider = colliderList[i];
			Transform currTrans = currCollider.transform;
			
			float currAngle = currTrans.rotation.eulerAngles.x;
			BoxCollider nextCollider = colliderList[i+1];
			float nexAngle = nextCollider.transform.rotation.eulerAngles.x;
			
			// DeltaAngle returns the signed shortest difference in the range -180 to 180.
			float delta = Mathf.DeltaAngle(currAngle, nexAngle);
			
			//NOTE: For this to work, the colliders have to be temporarily rotated towards the right
			//to prevent holes in the corners
			if(delta <= 0 && delta > -90)
			{
				Vector3 currentSize = currCollider.size;
				currentSize.z += expandValue;
				
				currCollider.size = currentSize;
				float shifter = expandValue * .5f;
				
				Vector3 shiftDir = currTrans.TransformDirection( new Vector3(0, 0, shifter));
				currTrans.position += shiftDir;
			}
			else if(delta >= 90)
			{
				colliderList.Remove(currCollider);
				colliderList.Remove(nextCollider);
				Destroy(currCollider.gameObject);
				Destroy(nextCollider.gameObject);
				i--;
			}
			
		}
		
		if(doCeiling) {
			
			//Get rid of zero-length colliders
			for(int Q=0; Q<ceilingColliderList.Count; Q++)
			{
				BoxCollider currCollider = ceilingColliderList[Q];
	
				if(currCollider.size.z < 0.03f)
				{
					ceilingColliderList.Remove(currCollider);
					Destroy(currCollider.gameObject);
					Q--;
				}
			}
			
			//If there are gaps, expand the colliders to fill them
			for(int i=0; i<ceilingColliderList.Count-1; i++)
			{
				BoxCollider currCollider = ceilingColliderList[i];
				Transform currTrans = currCollider.transform;
				
				float currAngle = currTrans.rotation.eulerAngles.x;
				BoxCollider nextCollider = ceilingColliderList[i+1];
				float nexAngle = nextCollider.transform.rotation.eulerAngles.x;
				
				float delta = Mathf.DeltaAngle(currAngle, nexAngle);
				
				//NOTE: For this to work, the colliders have to be temporarily rotated towards the right
				//to prevent holes in the corners
				if(delta >= 0 && delta < 90)
				{
					Vector3 currentSize = currCollider.size;
					currentSize.z += expandValue;
					
					currCollider.size = currentSize;
					float shifter = expandValue * .5f;
					
					Vector3 shiftDir = currTrans.TransformDirection( new Vector3(0, 0, shifter));
					currTrans.position += shiftDir;
				}
				else if(delta >= 70 || delta <= -70)
				{
					ceilingColliderList.Remove(currCollider);
					ceilingColliderList.Remove(nextCollider);
					Destroy(currCollider.gameObject);
					Destroy(nextCollider.gameObject);
					i--;
				}
				
			}
		}
		


	}
}
