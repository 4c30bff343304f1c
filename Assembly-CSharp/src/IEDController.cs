/*
 * Keeps the IEDs placed in the scene and routes commands to them by id. SetIED gives each newly
 * placed IED the next id from a running counter and registers it. The physics, override and arm
 * calls look the handler up by that id and forward to it. IED holds the per-device settings and
 * defaults that each handler's template carries.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class IED
{
    public enum ArmType { DETONATE, TIMER, TRIGGER };
    public enum Effect { BURIED, CHEMICAL, FRAG, INCENDAIRY};
    public enum Type { MUNITIONS_A, MUNITIONS_B, BOX, BREIFCASE, CAR };

    public Effect effect;
    public Type type;
    public int id;
    public string name = "";
    public float armTimer = 30;
    public float sootScale = 1;
    public float particleScale = 1;
    public float effectRadius = 10;
    public float forceMultiplier = 1;
    public Collider triggerBounds;
}

public class IEDController: MonoBehaviour
{
    public List<GameObject> prefabIEDs;
    public List<IEDHandler> IEDsInScene;
    public int IDIndex;

    public void SetIED(IEDHandler _lastPlacedIED)
    {
        // Ids start from IDIndex's initial value and rise by one per placement, so they stay
        // unique as long as the counter is not reset.
        _lastPlacedIED.template.id = IDIndex;
        IDIndex++;
        IEDsInScene.Add(_lastPlacedIED);
    }

    public void SetIEDPhysics(int _IEDID)
    {
        GetIEDByID(_IEDID).SetIEDPhysics();
    }

    public void OverrideIEDValues(int _IEDID, float _sootScale, float _particleScale, float _radius, float _force)
    {
        GetIEDByID(_IEDID).OverrideIEDValues(_sootScale, _particleScale, _radius, _force);
    }

    public void ArmIED(int _IEDID, IED.ArmType _command, Sfs2X.Entities.Data.SFSObject data)
    {
        GetIEDByID(_IEDID).ArmIED(_command, data);
    }

    /// <summary>
    /// Returns -1 for an index out of range.
    /// </summary>
    public int GetIDByIndex(int _IEDIndex)
    {
        int id = -1;

        for (int i = 0; i < IEDsInScene.Count; i++) {
            if( i == _IEDIndex) {
                id = IEDsInScene[i].template.id;
            }
        }
        return id;
    }

    public IEDHandler GetIEDByID(int _IEDID)
    {
        IEDHandler handler = null;

        // Scans the whole list and keeps the last match; the result is null when no IED has the
        // id, so the forwarding methods need a registered id.
        foreach(IEDHandler iedhandler in IEDsInScene) {
            if( iedhandler.template.id == _IEDID ) {
                handler = iedhandler;
            }
        }
        return handler;
    }
}
