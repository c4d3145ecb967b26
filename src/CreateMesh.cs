/*
 * Builds an endless strip of terrain tiles along the world z axis and adds tiles ahead of the
 * camera as its view moves on. Start sets the running end point from the viewport's left edge and
 * picks a first height. Update then calls AddTile until that end point passes the right edge plus
 * camHorizontalTolerance. Each tile starts at the height where the previous one ended, so
 * neighbouring tiles join without steps, and now and then a rock is placed on top.
 */
using UnityEngine;

public class CreateMesh : MonoBehaviour {

    public GameObject flagPrefab;
    public GameObject rockPrefab;
    public GameObject tilePrefab;

    public Vector2 tileWidthRange;
    public Vector2 tileDepthRange;
    public Vector2 yTopRange;

    public float yBottom;

    float lastTileEndHeight;

    float lastHorizontalPoint;

    int numTiles = 0;

    public float camHorizontalTolerance;

    Vector3 camRightEdge;

    Camera cam;
    Transform camT;

	// Use this for initialization
	void Start ()
    {
        cam = Camera.main;
        camT = cam.transform;

        // The viewport depth argument is the camera's x position, and only the z of the result is
        // kept as the strip's running end.
        lastHorizontalPoint = cam.ViewportToWorldPoint(new Vector3(0, 0,
        camT.position.x)).z - camHorizontalTolerance;

        lastTileEndHeight = Random.Range(yTopRange.x, yTopRange.y);
	}

    void AddTile()
    {
        float width = Random.Range(tileWidthRange.x, tileWidthRange.y);

        Vector3 tileStartPos = new Vector3(camT.position.x - tileDepthRange.x, yBottom, lastHorizontalPoint);

        GameObject goTile = Instantiate(tilePrefab, tileStartPos, Quaternion.identity) as GameObject;

        float yTop = Random.Range(yTopRange.x, yTopRange.y);

        float yStart = lastTileEndHeight;

        Vector3[] vertices = new Vector3[6];

        Vector2[] uv = new Vector2[vertices.Length];

        int ctr = 0;

        // Two quads: 0-3-1 and 1-3-4 form the sloped top, and 1-4-2 and 2-4-5 form the side face
        // at local x 0, which reaches down to yBottom.
        int[] triangles = {
               0, 3, 1,
               1, 3, 4,
               1, 4, 2,
               2, 4, 5
                         };

        Vector3 pos = Vector3.zero;

        // The top face is tileDepthRange.y minus tileDepthRange.x deep; with a range of (2, 10) it
        // runs from local x -8 to 0.
        vertices[ctr++] = new Vector3(-(tileDepthRange.y - tileDepthRange.x), yStart, 0);

        vertices[ctr++] = new Vector3(0, yStart, 0);

        vertices[ctr++] = new Vector3(0, yBottom, 0);

        vertices[ctr++] = new Vector3(-(tileDepthRange.y - tileDepthRange.x), yTop, width);

        vertices[ctr++] = new Vector3(0, yTop, width);   

        vertices[ctr++] = new Vector3(0, yBottom, width);

        Mesh mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.triangles = triangles;

        for (int i = 0; i < vertices.Length; i++)
        {
            pos = vertices[i];
            // UVs come from local z and y divided by 100, so the texture repeats every 100 units.
            uv[i] = new Vector2(pos.z / 100f, pos.y / 100f);
        }

        mesh.uv = uv;
        mesh.RecalculateNormals();

        MeshFilter mf = goTile.GetComponent<MeshFilter>();
        mf.mesh = mesh;

        MeshCollider mc = goTile.GetComponent<MeshCollider>();
        mc.sharedMesh = mesh;

        lastHorizontalPoint = tileStartPos.z + width;

        lastTileEndHeight = yTop;

        numTiles++;
        
        // The divisor is drawn again for each tile from 15 to 34, because the int overload
        // excludes the upper bound; at tile 30, a draw of 15 or 30 spawns a rock.
        if (numTiles % Random.Range(15, 35) == 0)
        {
            Vector3 rockPos = Vector3.zero;
            rockPos.x = (tileStartPos.x -(tileDepthRange.y - tileDepthRange.x)) + 4.9f;
            // Vertex heights are local to a tile placed at yBottom, so this is the height of the
            // top surface at mid-tile.
            rockPos.y = ((yStart + yTop) / 2) + yBottom;
            rockPos.z = tileStartPos.z + (width / 2);

            SpawnRock(rockPos);

        }
    }

	// Update is called once per frame
	void Update ()
    {
        camRightEdge = cam.ViewportToWorldPoint(new Vector3(1, 0, camT.position.x));          
        while ( lastHorizontalPoint - camHorizontalTolerance < camRightEdge.z )
            AddTile();
	}



    private void SpawnRock(Vector3 pos)
    {
        print("Rock spawned " + Time.time);
        Instantiate(rockPrefab, pos, rockPrefab.transform.rotation);
  
    }
}
