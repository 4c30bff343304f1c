/*
 * Marks one body region of a patient and switches its sprite colour and glow between selected and
 * normal looks, based on isHighlighted.
 */
using UnityEngine;

public class InjuryMarker : MonoBehaviour {
    public InjuryRegion region;
    public bool isHighlighted;
    [SerializeField] GameObject glow;
    [SerializeField] Color selectColor, normalColor;
    [SerializeField] Transform root;

    public enum InjuryRegion {
        HEAD,
        BODY,
        ARM_LEFT,
        ARM_RIGHT,
        LEG_LEFT,
        LEG_RIGHT
    }

    public void DebugTreatmentFunctionality( Core.Action action ) {
        Debug.Log( action );
    }

    /// <summary>
    /// Call this after changing isHighlighted; nothing here reacts to the flag on its own. The
    /// first child must carry a SpriteRenderer.
    /// </summary>
    public void ApplyData() {
        if( isHighlighted ) {
            this.transform.GetChild( 0 ).GetComponent<SpriteRenderer>().color = selectColor;
            glow.SetActive( true );
        } else {
            this.transform.GetChild(0).GetComponent<SpriteRenderer>().color = normalColor;
            glow.SetActive( false );
        }
    }
}
