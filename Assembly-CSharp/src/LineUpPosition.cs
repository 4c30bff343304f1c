/*
 * Builds a row of child LineUpSlot objects in a two-lane zigzag along local x, in the editor as
 * well as at runtime. Whenever Awake runs with auto-generation on, any existing children are
 * replaced.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class LineUpPosition : MonoBehaviour {

    public bool AutoGeneratePositionSlots = true;
    public float LengthOffsetDistance = 1f;
    public float WidthOffsetDistance = .65f;

    public int LineID = 0;
    public int NumPositions;

    public List<LineUpSlot> Slots;

    private void Awake() {
        if (AutoGeneratePositionSlots) {
            Slots = new List<LineUpSlot>();
            // Removes every child, not only earlier slots, so re-running Awake does not stack
            // duplicates.
            DestroySlots();
            CreateSlots();
        }
    }

    private void CreateSlots() {
        Slots = new List<LineUpSlot>();

        for (int i = 0; i < NumPositions; i++) {
            GameObject gameObject = new GameObject("Line [" + LineID + "] Slot [" + i + "]");
            Vector3 newPosition = Vector3.zero;
            // With L=1 and W=0.65: slot 0 sits at (-1,0,0.325), 1 at (1,0,0.65), 2 at (1,0,0), 3
            // at (3,0,0.65) and 4 at (3,0,0).
            if (i % 2 == 0) {
                if (i == 0) {
                    newPosition.x = -LengthOffsetDistance;
                    newPosition.z = WidthOffsetDistance * .5f;
                }
                else {
                    newPosition.x = (i - 1) * LengthOffsetDistance;
                }
            }
            else {
                // i is always below NumPositions here, so the clamp leaves it unchanged.
                newPosition.x = Mathf.Clamp(i, 0, NumPositions) * LengthOffsetDistance;
                newPosition.z = WidthOffsetDistance;
            }
            gameObject.transform.localPosition = newPosition;

            // Passing false keeps newPosition as the offset from this object.
            gameObject.transform.SetParent(this.transform, false);

            LineUpSlot script = gameObject.AddComponent<LineUpSlot>();
            Slots.Add(script);
        }
    }

    private void DestroySlots() {
        // Walks backwards so removing a child does not shift the indices still to visit.
        for (int i = transform.childCount - 1; i >= 0; i--) {
            DestroyImmediate(transform.GetChild(i).gameObject);
        }
    }
}
