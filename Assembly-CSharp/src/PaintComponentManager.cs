/*
 * Turns painting on or off for an avatar by enabling or disabling its raycast and paint selector
 * components, and passes brush colours to its painters by list index. SetComponents replaces the
 * serialized lists with the first of each component found on this object or its children.
 */
using System.Collections.Generic;
using UnityEngine;

public class PaintComponentManager : MonoBehaviour
{
    [SerializeField] private List<P3D_HoldToRaycast> raycastComponents;
    [SerializeField] private List<PaintSelector> paintSelectorComponents;
    [SerializeField] private List<P3D_Painter> painterComponents;

    /// <summary>
    /// Painters are not toggled here; only the raycast and selector components are.
    /// </summary>
    public void ToggleComponents(bool state)
    {
        foreach (P3D_HoldToRaycast comp in raycastComponents)
        {
            comp.enabled = state;
        }
        foreach (PaintSelector comp in paintSelectorComponents)
        {
            comp.enabled = state;
        }
    }

    public void SetComponents()
    {
        raycastComponents = new List<P3D_HoldToRaycast>();
        paintSelectorComponents = new List<PaintSelector>();
        painterComponents = new List<P3D_Painter>();
        
        // After this each list holds one entry, so UpdateBrushColor then works only with index 0.
        raycastComponents.Add(GetComponentInChildren<P3D_HoldToRaycast>());
        paintSelectorComponents.Add(GetComponentInChildren<PaintSelector>());
        painterComponents.Add(GetComponentInChildren<P3D_Painter>());
    }

    public void UpdateBrushColor(int index, Color color)
    {
        painterComponents[index].Brush.Color = color;
    }

}
