/*
 * Shows in the inspector the distance between two transforms, recomputed every frame, in edit mode
 * as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MeasureTool : MonoBehaviour {
    [SerializeField] private Transform start;
    [SerializeField] private Transform end;

    [SerializeField] private float distance;

    private void Update() {
        try {
            distance = Vector3.Distance(start.position, end.position);
        } catch { }
    }
}
