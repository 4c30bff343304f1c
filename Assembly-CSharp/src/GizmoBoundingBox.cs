/*
 * Editor gizmo that outlines in red, as twelve lines, the bounds of the first SkinnedMeshRenderer
 * on this object or its children.
 */
using UnityEngine;

public class GizmoBoundingBox : MonoBehaviour
{
    void DrawBounds(Bounds b)
    {
        // Bottom face at min.y, traced corner to corner.
        Vector3 p0 = new Vector3(b.min.x, b.min.y, b.min.z);
        Vector3 p1 = new Vector3(b.max.x, b.min.y, b.min.z);
        Vector3 p2 = new Vector3(b.max.x, b.min.y, b.max.z);
        Vector3 p3 = new Vector3(b.min.x, b.min.y, b.max.z);
        Gizmos.DrawLine(p0, p1);
        Gizmos.DrawLine(p1, p2);
        Gizmos.DrawLine(p2, p3);
        Gizmos.DrawLine(p3, p0);

        // Top face, the same corners at max.y.
        Vector3 p4 = new Vector3(b.min.x, b.max.y, b.min.z);
        Vector3 p5 = new Vector3(b.max.x, b.max.y, b.min.z);
        Vector3 p6 = new Vector3(b.max.x, b.max.y, b.max.z);
        Vector3 p7 = new Vector3(b.min.x, b.max.y, b.max.z);

        Gizmos.DrawLine(p4, p5);
        Gizmos.DrawLine(p5, p6);
        Gizmos.DrawLine(p6, p7);
        Gizmos.DrawLine(p7, p4);


        // Vertical edges join each bottom corner to the corner above it.
        Gizmos.DrawLine(p0, p4);
        Gizmos.DrawLine(p1, p5);
        Gizmos.DrawLine(p2, p6);
        Gizmos.DrawLine(p3, p7);
    }

    void OnDrawGizmos()
    {
        Bounds bounds = Global.Geometry.GetMaxBounds(gameObject);

        // The box drawn is the skinned renderer's world bounds; without such a renderer in the
        // hierarchy this throws.
        bounds = GetComponentInChildren<SkinnedMeshRenderer>().bounds;

        Gizmos.color = Color.red;
        DrawBounds(bounds);
    }
}
