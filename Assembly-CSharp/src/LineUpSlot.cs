/*
 * Marks each lineup slot in the Scene view with an icon gizmo.
 */
using UnityEngine;

public class LineUpSlot : MonoBehaviour {

    private void OnDrawGizmos() {
        Gizmos.DrawIcon(transform.position, "LineUpPositionIcon.png", true);
    }
}
