/*
 * Slot that holds one style object, lists its accepted types, loads assets by ID and option, and
 * exports itself as an SFS object.
 */
using System.Collections.Generic;
using Sfs2X.Entities.Data;

public interface ISlot
{
    IStyle CurrentObject {get; set;}
    string DefaultObjectID {get;}
    string Name {get;}
    AssetObjectTypes.Orientations Orientation {get;}
    List<AssetObjectTypes.ObjectTypes> AcceptedTypes {get;}
    void LoadObject(string assetID, int option = 0);
    void ChangeStyleOption(int option);
    ISFSObject GetSFSObject();
}
