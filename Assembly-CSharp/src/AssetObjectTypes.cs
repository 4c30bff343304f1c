/// <summary>
/// placeholder for asset bundles/object types 
/// </summary>
public class AssetObjectTypes
{
    /// <summary>
    /// None comes last in ObjectTypes but first in Orientations, so their default values differ.
    /// </summary>
    public enum ObjectTypes { Door, Wall, Furniture, HalfFurniture, FloorPlan, Window, None }

    public enum Orientations { None, Left, Right, Up, Down }
}
