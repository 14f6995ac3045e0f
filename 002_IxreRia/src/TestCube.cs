/*
 * Builds a unit cube mesh centered on the origin at start and assigns it to a newly added
 * MeshFilter. Each face has its own four vertices, so the 24 vertices carry flat per-face normals
 * and a full 0 to 1 UV square per face.
 */
using UnityEngine;

public class TestCube : MonoBehaviour
{
    void Start()
    {
        MeshFilter filter = gameObject.AddComponent<MeshFilter>();
        Mesh mesh = filter.mesh;
        mesh.Clear();

        float length = 1f;
        float width = 1f;
        float height = 1f;


        // p0 to p3 are the bottom corners (y = −0.5) and p4 to p7 the top corners, each at ±0.5 on
        // x and z.
        Vector3 p0 = new Vector3(-length * .5f, -width * .5f, height * .5f);
        Vector3 p1 = new Vector3(length * .5f, -width * .5f, height * .5f);
        Vector3 p2 = new Vector3(length * .5f, -width * .5f, -height * .5f);
        Vector3 p3 = new Vector3(-length * .5f, -width * .5f, -height * .5f);
        Vector3 p4 = new Vector3(-length * .5f, width * .5f, height * .5f);
        Vector3 p5 = new Vector3(length * .5f, width * .5f, height * .5f);
        Vector3 p6 = new Vector3(length * .5f, width * .5f, -height * .5f);
        Vector3 p7 = new Vector3(-length * .5f, width * .5f, -height * .5f);

        // The vertices come in groups of four, in the same face order as the normals below:
        // bottom, left, front (+z), back, right, top.
        Vector3[] vertices = new Vector3[]
        {
            p0, p1, p2, p3, p7, p4, p0, p3, p4, p5, p1, p0, p6, p7, p3, p2, p5, p6, p2, p1, p7, p6, p5, p4

        };

        Vector3 up = Vector3.up;
        Vector3 down = Vector3.down;
        Vector3 front = Vector3.forward;
        Vector3 back = Vector3.back;
        Vector3 left = Vector3.left;
        Vector3 right = Vector3.right;

        Vector3[] normals = new Vector3[]
        {
            down, down, down, down,
            left, left, left, left,
            front, front, front, front,
            back, back, back, back,
            right, right, right, right,
            up, up, up, up
        };

        Vector2 _00 = new Vector2(0f, 0f);
        Vector2 _10 = new Vector2(1f, 0f);
        Vector2 _01 = new Vector2(0f, 1f);
        Vector2 _11 = new Vector2(1f, 1f);

        // Each face maps its four vertices to the corners (1,1), (0,1), (0,0) and (1,0) in that
        // order.
        Vector2[] uvs = new Vector2[]
        {
            _11, _01, _00, _10, _11, _01, _00, _10, _11, _01, _00, _10, _11, _01, _00, _10,_11, _01, _00, _10,_11, _01, _00, _10
        };


        // Each face gets two triangles, and face k uses vertices 4k to 4k+3. For example, the
        // bottom face is 3,1,0 and 3,2,1, which share the 3–1 diagonal.
        int[] triangles = new int[]
        {
            3, 1, 0,
            3, 2, 1,
            7, 5, 4,
            7, 6, 5,
            11, 9, 8,
            11, 10, 9,
            15, 13, 12,
            15, 14, 13,
            19, 17, 16,
            19, 18, 17,
            23, 21, 20,
            23, 22, 21,
        };

        // Vertices are assigned before triangles because the triangle indices must point into an
        // existing vertex array.
        mesh.vertices = vertices;
        mesh.normals = normals;
        mesh.uv = uvs;
        mesh.triangles = triangles;
        mesh.RecalculateBounds();
    }

    void Update()
    {
    }
}
