/*
 * Draws each mesh vertex normal as a gizmo line in world space, 0.2 units long for unit normals.
 */
using UnityEngine;

public class qd_DecalDebug : MonoBehaviour {
    void OnDrawGizmos() {
        Mesh mesh = GetComponent<MeshFilter>().sharedMesh;

        for (int i = 0; i < mesh.normals.Length; i++) {
            Gizmos.DrawLine(transform.TransformPoint(mesh.vertices[i]), transform.TransformPoint(mesh.vertices[i]) + transform.TransformDirection(mesh.normals[i])*0.2f);
        }
    }
}
