/*
 * Selectable icon within a panel, carrying an asset ID, an object type and an orientation.
 */
using UnityEngine;

public interface IIcon
{
    IPanel Parent { get; }
    string AssetID {get;set;}
    AssetObjectTypes.ObjectTypes Type { get; }
    AssetObjectTypes.Orientations Orientation { get; }
    void AlertPanel();
    void Select();
    void Deselect();
}
