using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gives a panel its own sorting layer so its SpriteMask clips only its own sprites.
/// </summary>
public class UISortingLayerHandler : MonoBehaviour
{
    public Text[] textRenderers;
    public SpriteRenderer[] spriteRenderers;

    public SpriteMask thisMask;
    public int thisLayer;

    public void SetMaskProperties(string _layerName)
    {
        // Order matters: the renderers must be collected and the layer resolved before the layers
        // and mask range are applied.
        GetRenderers();
        GenerateSortingLayer(_layerName);
        SetSortingLayers();
        SetMaskTargets();
    }

    public void GetRenderers()
    {
        // Includes inactive children, so sprites enabled later are also moved to the layer.
        spriteRenderers = GetComponentsInChildren<SpriteRenderer>(true);
    }

    /// <summary>
    /// I looked this up, and unfortunately there is no way to add Sorting Layers via script. However, you can create and just use 32 Sorting Layers in settings. 
    /// 
    /// Since we'll have 6 UI panels active at a time, creating and using 30 sorting layers should be sufficient. Besides, you can't go anyone past 32.
    /// </summary>
    public void GenerateSortingLayer(string _layerName)
    {
        // Sorting layers cannot be added at runtime, so numbered layers are reused. Past 30 the
        // counter wraps to 0 and layer "0" is used.
        if(Global.sortingLayerIndex > 30)
        {
            Global.sortingLayerIndex = 0;
            _layerName = (Global.sortingLayerIndex++).ToString();
        }

        // NameToID needs a layer that exists in the project settings.
        thisLayer = SortingLayer.NameToID(_layerName);
    }

    public void SetSortingLayers()
    {
        for(int i = 0; i < spriteRenderers.Length; i++)
        {
            spriteRenderers[i].sortingLayerName = SortingLayer.IDToName(thisLayer);
        }
    }


    public void SetMaskTargets()
    {
        // A custom range limited to one layer, with orders -10 to 10, keeps the mask from
        // affecting sprites on other panels.
        thisMask.isCustomRangeActive = true;
        thisMask.frontSortingLayerID = thisLayer;
        thisMask.backSortingLayerID = thisLayer;
        thisMask.frontSortingOrder = 10;
        thisMask.backSortingOrder = -10;
    }
        
}
