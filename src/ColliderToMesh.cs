/*
 * Builds a flat mesh from this object's PolygonCollider2D points and gives it to the MeshFilter
 * and MeshRenderer on the same object. Start caches the collider and calls draw. draw copies each
 * point into a vertex at z 0, a UV and the shared colour, triangulates the outline with
 * Triangulator, and refills one reused Mesh. Because of ExecuteInEditMode, Start also runs in the
 * editor.
 */
using UnityEngine;

[RequireComponent(typeof(PolygonCollider2D))]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[ExecuteInEditMode]
public class ColliderToMesh : MonoBehaviour
{

    public Color color;
    public Material meshRendererMaterial;
    public PolygonCollider2D polygonCollider2D;
    Mesh mesh;

    // Use this for initialization
    void Start()
    {
        polygonCollider2D = this.gameObject.GetComponent<PolygonCollider2D>();
        draw();
    }

    public void draw()
    {
        int totalPointCount = polygonCollider2D.points.Length;

        Vector2[] points = polygonCollider2D.points;
        Vector3[] vertices = new Vector3[totalPointCount];
        // The UVs reuse the collider's local x,y coordinates unscaled, so one texture repeat spans
        // one local unit.
        Vector2[] uvs = new Vector2[totalPointCount];
        Color[] colors = new Color[totalPointCount];

        for (int i = 0; i < totalPointCount; i++)
        {
            Vector2 point = points[i];
            vertices[i] = new Vector3(point.x, point.y, 0);
            uvs[i] = point;
            colors[i] = this.color;
        }

        Triangulator triangulator = new Triangulator(points);
        int[] triangles = triangulator.Triangulate();

        // One Mesh per component, cleared and refilled on each call.
        if (mesh == null)
        {
            mesh = new Mesh();
        }
        mesh.Clear();

        mesh.vertices = vertices;
        // Triangles are set after vertices because Unity checks triangle indices against the
        // current vertex count.
        mesh.triangles = triangles;
        mesh.uv = uvs;
        mesh.colors = colors;

        this.GetComponent<MeshFilter>().mesh = mesh;
        this.GetComponent<MeshRenderer>().material = meshRendererMaterial;
    }

}
