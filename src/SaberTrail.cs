/*
 * Builds a ribbon mesh that trails a blade between the bottom and top transforms. Start sets up
 * four bottom/top vertex pairs, fixed UVs and triangles that stitch neighbouring pairs into quads.
 * Update moves the pairs back one step every updatePeriod seconds, pins the first pair to the
 * blade each frame, and rebuilds the mesh and its collider. The object removes itself once either
 * transform is gone.
 */
using UnityEngine;

public class SaberTrail : MonoBehaviour {
    public Transform bottom;
    public Transform top;

    public float updatePeriod = 0.5f;
    private const int numSlices = 4;

    private MeshFilter meshFilter;

    private float nextUpdate;

    // Vertex data
    private Vector3[] vertices = new Vector3[2 * numSlices];
    private Vector2[] uvs = new Vector2[2 * numSlices];
    /// <summary>
    /// Each quad between adjacent pairs needs two triangles of three indices.
    /// </summary>
    private int[] tris = new int[2 * numSlices * 6];

    private void Start() {
        // Unparented so the stored vertices do not move along with the blade's parent.
        transform.parent = null;
        transform.position = Vector3.zero;
        transform.localScale = new Vector3(-1, 1, -1);

        Mesh mesh = new Mesh();
        meshFilter = gameObject.AddComponent<MeshFilter>();
        meshFilter.mesh = mesh;

        MeshCollider collider = gameObject.AddComponent<MeshCollider>();
        collider.sharedMesh = mesh;

        // Setup vertices and uvs
        for (int i = 0; i < vertices.Length; i += 2) {
            vertices[i] = bottom.position;
            vertices[i + 1] = top.position;

            // u runs 0, 0.25, 0.5 and 0.75 across the four pairs; v is 0 at the bottom and 1 at
            // the top.
            uvs[i] = new Vector2((float)i / (float)vertices.Length, 0);
            uvs[i + 1] = new Vector2((float)i / (float)vertices.Length, 1f);
        }

        // Setup tris
        int j = 0;
        for (int i = 0; i < tris.Length; i += (3 * 2)) {
            // Pair j joins pair j+2, so with 8 vertices only j = 0, 2 and 4 qualify and three
            // quads are written.
            if (j + 2 < vertices.Length) {
                tris[i + 0] = j;
                tris[i + 1] = j + 1;
                tris[i + 2] = j + 2;
            }
            if (j + 3 < vertices.Length) {
                tris[i + 3] = j + 1;
                tris[i + 4] = j + 3;
                tris[i + 5] = j + 2;
            }

            j += 2;
        }

        // Populate mesh
        mesh.vertices = vertices;
        mesh.uv = uvs;
        mesh.triangles = tris;
        nextUpdate = Time.time + updatePeriod;
    }

    private void Update() {
        if (Time.time > nextUpdate) {
            nextUpdate = Time.time + updatePeriod;

            // With 8 vertices, i = 7, 5, 3 copies pair 2 to 3, pair 1 to 2 and pair 0 to 1,
            // dropping the oldest pair.
            for (int i = vertices.Length - 1; i > 1; i-=2) {
                vertices[i] = vertices[i - 2];
                vertices[i - 1] = vertices[i - 3];
            }
        }

        if (bottom == null || top == null) {
            Destroy(gameObject);
            return;
        }

        vertices[0] = bottom.position;
        vertices[1] = top.position;

        meshFilter.mesh.Clear();
        meshFilter.mesh.vertices = vertices;
        meshFilter.mesh.uv = uvs;
        meshFilter.mesh.triangles = tris;
        // The collider keeps the mesh it was given until it is assigned again.
        GetComponent<MeshCollider>().sharedMesh = meshFilter.mesh;
    }
}
