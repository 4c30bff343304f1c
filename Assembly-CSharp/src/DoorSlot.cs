/*
 * Holds one swappable door or wall piece and keeps it in step with the SmartFoxServer room through
 * Global.slots. Awake names the slot after its GameObject, loads the shared asset bundle if it is
 * missing, fills the accepted types and registers with Global.slots. Registering makes Add call
 * LoadObject right away with the room's stored style or the default ID. LoadObject puts the prefab
 * in as a child and applies the option, which sends the slot state built by GetSFSObject to the
 * server, and then raises the style-changed event.
 */
using System.Collections.Generic;
using UnityEngine;
using Sfs2X.Entities.Data;

public class DoorSlot : MonoBehaviour, ISlot
{
    [SerializeField]
    private string defaultObjectID;
    [SerializeField]
    private AssetObjectTypes.Orientations orientation;

    private List<AssetObjectTypes.ObjectTypes> acceptedTypes = new List<AssetObjectTypes.ObjectTypes>();
    private string slotName;
    private IStyle currentObject;
    private AssetBundle bundle;

    /// <summary>
    /// Short keys for the serialized slot data; "s" and "o" are the same keys SlotHandler reads
    /// back from the room variable.
    /// </summary>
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

        // Whichever slot wakes first loads the bundle, and every slot then keeps its own reference
        // to Global.Bundle.
        if (Global.Bundle == null)
        {
            Global.LoadAssetBundle();
        }

        bundle = Global.Bundle;
        // The list is filled before registering with Global.slots, whose Add loads an object into
        // this slot straight away.
        FillRestrictionLists();
        Global.slots.Add(this);
    }

    private void FillRestrictionLists()
    {
        acceptedTypes.Add(AssetObjectTypes.ObjectTypes.Door);
        acceptedTypes.Add(AssetObjectTypes.ObjectTypes.Wall);
    }

    /// <summary>
    /// Builds a nested object: the outer one holds the slot name under "n" and, keyed by that same
    /// name, an inner object with the style ID under "s" and the option under "o". For a slot named
    /// DoorA holding style D2 with option 1 this gives {n: DoorA, DoorA: {s: D2, o: 1}}.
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

    /// <summary>
    /// The first load, with no current object, skips validation; later loads go through
    /// ValidateObjectToLoad, which refuses a wrong type, a wrong orientation or the same ID and
    /// otherwise destroys the old object.
    /// </summary>
    public void LoadObject(string assetID, int option = 0)
    {
        if (bundle != null && bundle.Contains(assetID))
        {
            GameObject loadedAsset = bundle.LoadAsset<GameObject>(assetID);

            if(currentObject != null)
            {
                if (!ValidateObjectToLoad(loadedAsset))
                {
                    return;
                }
            }

            // The instance is parented to the slot at the slot's position but keeps the prefab's
            // own world rotation.
            GameObject loadedObject = Instantiate(loadedAsset, transform.position, loadedAsset.transform.rotation, transform);

            currentObject = loadedObject.GetComponent<IStyle>();
            // Applying the option also sends the slot to the server and raises the option event,
            // so every successful load is broadcast.
            ChangeStyleOption(option);
            Global.slots.SendStyleChangedMessage(this);
        }
        else
        {
            Debug.Log("Bundle = null or " + assetID + " isnt in the bundle");
        }
    }

    /// <summary>
    /// The checks run in the order type, orientation, same ID. Only when all three pass is the
    /// current object destroyed, so a true result means the old object is already gone and the
    /// caller must instantiate a replacement.
    /// </summary>
    private bool ValidateObjectToLoad(GameObject obj)
    {
        IStyle style = obj.GetComponent<IStyle>();

        if (!acceptedTypes.Contains(style.ObjectType))
        {
            Debug.Log("Object is not accepted due to type incompatibility...");
            return false;
        }

        if (style.Orientation != orientation)
        {
            Debug.Log("Object does not match the required orientation of the slot so dont load it...");
            return false;
        }
        
        // Asking for the ID already shown is refused, so LoadObject then returns without
        // re-applying the option.
        if(currentObject.ObjectID == style.ObjectID)
        {
            Debug.Log("Asset is the same so dont reload");
            return false;
        }
        
        currentObject.DestroySelf();
        return true;
    }

    /// <summary>
    /// The slot state is sent to the server and the option event is raised even when the style
    /// leaves its option unchanged.
    /// </summary>
    public void ChangeStyleOption(int option)
    {
        currentObject.ChangeOption(option);
        Global.slots.SendSlotToSFS(this);
        Global.slots.SendOptionChangedMessage(this);
    }
}
