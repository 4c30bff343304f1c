/*
 * Holds one swappable furniture piece and syncs it with the room through Global.slots, much like
 * the door slot. Awake names the slot, loads the shared bundle if needed, fills the accepted types
 * and registers, and registering triggers the first LoadObject. It differs in three ways:
 * orientation is not checked when replacing an object, the instance's local rotation is set from
 * the prefab's rotation, and CheckRoomSize adds or removes an optional half-wall depending on
 * whether the loaded piece is HalfFurniture.
 */
using System.Collections.Generic;
using UnityEngine;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

public class FurnitureSlot : MonoBehaviour, ISlot
{
    [SerializeField]
    private string defaultObjectID;
    [SerializeField]
    private AssetObjectTypes.Orientations orientation;

    /// <summary>
    /// Optional prefab shown alongside HalfFurniture pieces; when it is left empty, CheckRoomSize
    /// does nothing.
    /// </summary>
    [SerializeField]
    private GameObject halfWall;

    private List<AssetObjectTypes.ObjectTypes> acceptedTypes = new List<AssetObjectTypes.ObjectTypes>();
    private string slotName;
    private IStyle currentObject;
    private AssetBundle bundle;

    /// <summary>
    /// The live half-wall copy, or null; keeping it lets a repeat HalfFurniture load reuse the copy
    /// instead of adding another.
    /// </summary>
    private GameObject halfWallInstance;

    private const string NAME_KEY = "n";
    private const string STYLE_KEY = "s";
    private const string OPTION_KEY = "o";

    public IStyle CurrentObject
    {
        get
        {
            return currentObject;
        }
        set
        {
            currentObject = value;
        }
    }

    public string DefaultObjectID
    {
        get
        {
            return defaultObjectID;
        }
    }

    public string Name
    {
        get
        {
            return slotName;
        }
    }

    public AssetObjectTypes.Orientations Orientation
    {
        get
        {
            return orientation;
        }
    }

    public List<AssetObjectTypes.ObjectTypes> AcceptedTypes
    {
        get
        {
            return acceptedTypes;
        }
    }

    private void Awake()
    {
        slotName = gameObject.name;

        if (Global.Bundle == null)
        {
            Global.LoadAssetBundle();
        }

        bundle = Global.Bundle;
        FillRestrictionLists();
        // Registering loads the room's stored style for this slot, or DefaultObjectID at option 0
        // if the room has none.
        Global.slots.Add(this);
    }

    private void FillRestrictionLists()
    {
        acceptedTypes.Add(AssetObjectTypes.ObjectTypes.Furniture);
        acceptedTypes.Add(AssetObjectTypes.ObjectTypes.HalfFurniture);
    }

    /// <summary>
    /// Uses the same nested layout as the door slot: the slot name under "n", plus an inner object
    /// keyed by the name that holds the style ID and the option.
    /// </summary>
    public ISFSObject GetSFSObject()
    {
        ISFSObject asset = new SFSObject();
        ISFSObject slot = new SFSObject();

        asset.PutUtfString(STYLE_KEY, currentObject.ObjectID);
        asset.PutInt(OPTION_KEY, currentObject.CurrentOption);

        slot.PutUtfString(NAME_KEY, slotName);
        slot.PutSFSObject(slotName, asset);

        return slot;
    }

    public void LoadObject(string assetID, int option = 0)
    {
        if (bundle != null && bundle.Contains(assetID))
        {
            GameObject loadedAsset = bundle.LoadAsset<GameObject>(assetID);

            // With nothing loaded yet, the new asset is accepted without checks.
            if (currentObject != null)
            {
                if (!ValidateObjectToLoad(loadedAsset))
                {
                    return;
                }
            }

            // The instance is first placed with the slot's rotation. Its local rotation is then
            // set to the prefab's rotation, so the prefab's rotation applies relative to the slot
            // rather than in world space.
            GameObject loadedObject = Instantiate(loadedAsset, transform.position, transform.rotation, transform);
            loadedObject.transform.localRotation = loadedAsset.transform.rotation; 
            
            
            currentObject = loadedObject.GetComponent<IStyle>();
            // The half-wall check has to run after currentObject is updated, because it reads the
            // new object's type.
            CheckRoomSize();
            ChangeStyleOption(option);
            Global.slots.SendStyleChangedMessage(this);
        }
        else
        {
            Debug.Log("Bundle = null or " + assetID + " isnt in the bundle");
        }
    }

    /// <summary>
    /// Orientation is not compared here; only type and ID are checked before the old object is
    /// destroyed.
    /// </summary>
    private bool ValidateObjectToLoad(GameObject obj)
    {
        IStyle style = obj.GetComponent<IStyle>();

        if (!acceptedTypes.Contains(style.ObjectType))
        {
            Debug.Log("Object is not accepted due to type incompatibility...");
            return false;
        }

        if (currentObject.ObjectID == style.ObjectID)
        {
            Debug.Log("Asset is the same so dont reload");
            return false;
        }

        currentObject.DestroySelf();
        return true;
    }

    /// <summary>
    /// Applies the option, sends the slot to the server, and then raises the option event, in that
    /// order.
    /// </summary>
    public void ChangeStyleOption(int option)
    {
        currentObject.ChangeOption(option);
        Global.slots.SendSlotToSFS(this);
        Global.slots.SendOptionChangedMessage(this);
    }

    /// <summary>
    /// When a half-wall prefab is set, there are three cases. A HalfFurniture piece with no
    /// half-wall creates one at the slot with zero local rotation, and a HalfFurniture piece with
    /// one already keeps it. Any other type removes an existing half-wall, so loading a Furniture
    /// piece after a HalfFurniture one destroys the half-wall and clears the field.
    /// </summary>
    private void CheckRoomSize()
    {
        if(halfWall != null)
        {
            if (halfWallInstance == null && currentObject.ObjectType == AssetObjectTypes.ObjectTypes.HalfFurniture)
            {
                halfWallInstance = Instantiate(halfWall, transform.position, Quaternion.identity, transform);
                halfWallInstance.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }
            else if (halfWallInstance != null && currentObject.ObjectType == AssetObjectTypes.ObjectTypes.HalfFurniture)
            {
                return;
            }
            else if (halfWallInstance != null)
            {
                Destroy(halfWallInstance);
                // Destroy takes effect later, so clearing the field at once makes the null checks
                // above see the removal straight away.
                halfWallInstance = null;
            }
        } 
    }
}
