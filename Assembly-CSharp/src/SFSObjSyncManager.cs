/*
 * Keeps all registered sync handlers in one list and gives each an ID and a short type name used
 * in transform requests. SetSFSObjID picks the ID source by object type. CheckObjectToSync then
 * makes a clashing ID distinct before adding the handler. GetObjectByID later finds handlers by
 * that string.
 */
using System.Collections.Generic;
using UnityEngine;

public class SFSObjSyncManager : MonoBehaviour
{
    [Header("Manager Details")]
    public List<SFSObjSyncHandler> synchedObjects;

    int duplicateIndex;
    public enum ObjType
    {
        NA,
        MYPLAYER,
        PLAYER,
        PATIENT,
        VEHICLE,
        OTHER_OBJECT
    }

    /// <summary>
    /// NA and VEHICLE have no case, so those handlers keep their serialized objID and objName and
    /// are not listed. OTHER_OBJECT keeps its serialized objID.
    /// </summary>
    public void SetSFSObjID(SFSObjSyncHandler _obj, ObjType _objType)
    {
        switch (_objType)
        {
            case ObjType.MYPLAYER:
                _obj.objID = Global.PlayerId.ToString();
                _obj.objName = "ply";
                CheckObjectToSync(_obj);
                break;
            case ObjType.PLAYER:
                _obj.objID = _obj.GetComponent<Player>().Id.ToString();
                _obj.objName = "ply";
                CheckObjectToSync(_obj);
                break;
            case ObjType.PATIENT:
                _obj.objID = _obj.GetComponent<PatientBase>().Id.ToString();
                _obj.objName = "pt";
                CheckObjectToSync(_obj);
                break;
            case ObjType.OTHER_OBJECT:
                _obj.objName = "obj";
                CheckObjectToSync(_obj);
                break;
        }
    }

    /// <summary>
    /// Finds the SyncObjectHandler using the ID input.
    /// </summary>
    public SFSObjSyncHandler GetObjectByID(string _objID)
    {
        SFSObjSyncHandler _obj = null;

        // Linear scan that returns the first match, or null when no handler has that ID.
        foreach (SFSObjSyncHandler cur in synchedObjects)
        {
            if(cur.objID == _objID)
            {
                _obj = cur;
                break;
            }
        }

        return _obj;
    }

    /// <summary>
    /// Verifies that there are no duplicates in the synched Objects list.
    /// </summary>
    void CheckObjectToSync(SFSObjSyncHandler _obj)
    {
        foreach(SFSObjSyncHandler cur in synchedObjects)
        {
            if(cur.objID == _obj.objID)
            {
                // Example: a second handler with ID 7 while duplicateIndex is 0 becomes 70, and
                // the counter moves to 1.
                _obj.objID = _obj.objID + duplicateIndex.ToString();
                duplicateIndex++;
                break;
            }
        }

        synchedObjects.Add(_obj);
    }
}
