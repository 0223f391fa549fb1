/*
 * Rebuilds a four-vertex quad mesh in the XY plane every frame on this object's MeshFilter. One
 * edge runs from the origin to (width, height); the opposite edge is offset along angle, by
 * shadowLength at the origin end and four times that at the far end.
 */
using UnityEngine;

public class Polygon : MonoBehaviour
{
    public float angle = -45f;
    public float shadowLength = 2f;
    public float width;
    public float height;

    public Vector3[] vertices = new Vector3[4];
    public Vector3 shear = new Vector3(1, 0, 1);

    public Mesh mesh;

    void Start()
    {
        // Start needs a MeshFilter on the object. It gives the filter a fresh Mesh that DrawMesh
        // then refills each frame.
        MeshFilter mf = GetComponent<MeshFilter>();
        mesh = new Mesh();
        mf.mesh = mesh;

        DrawMesh();
    }

    public virtual void Update()
    {
        DrawMesh();
    }

    void DrawMesh()
    {
        mesh.Clear();

        vertices[0] = new Vector3(0, 0, 0);
        vertices[1] = new Vector3(shadowLength, shadowLength, 0);
        vertices[2] = new Vector3(width, height, 0);
        vertices[3] = new Vector3(width + shadowLength, height + shadowLength, 0);

        // Angle is in degrees. With angle -45 and shadowLength 2: cos ≈ 0.707 and sin ≈ -0.707, so
        // vertex 1 becomes (1.414, -1.414, 0). Vertex 3 becomes (width + 5.657, height - 5.657,
        // 0).
        vertices[1].x = Mathf.Cos((angle * Mathf.PI) / 180) * shadowLength;
        vertices[1].y = Mathf.Sin((angle * Mathf.PI) / 180) * shadowLength;
        vertices[1] += vertices[0];

        vertices[3].x = Mathf.Cos((angle * Mathf.PI) / 180) * (shadowLength * 4);
        vertices[3].y = Mathf.Sin((angle * Mathf.PI) / 180) * (shadowLength * 4);
        vertices[3] += vertices[2];

        mesh.vertices = vertices;

        int[] tri = new int[6];

        // Two triangles, 0-2-1 and 2-3-1, share the edge between vertices 2 and 1 and together
        // cover the quad.
        tri[0] = 0;
        tri[1] = 2;
        tri[2] = 1;

        tri[3] = 2;
        tri[4] = 3;
        tri[5] = 1;

        mesh.triangles = tri;

        Vector3[] normals = new Vector3[4];

        normals[0] = -Vector3.forward;
        normals[1] = -Vector3.forward;
        normals[2] = -Vector3.forward;
        normals[3] = -Vector3.forward;

        mesh.normals = normals;

        Vector2[] uv = new Vector2[4];

        // UVs map vertex 0 to (0,0), 1 to (1,0), 2 to (0,1) and 3 to (1,1).
        uv[0] = new Vector2(0, 0);
        uv[1] = new Vector2(1, 0);
        uv[2] = new Vector2(0, 1);
        uv[3] = new Vector2(1, 1);

        mesh.uv = uv;
    }
}
