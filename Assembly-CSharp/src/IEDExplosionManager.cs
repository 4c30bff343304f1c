using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Maps an IED effect type to one of four effect prefabs by fixed list position.
/// </summary>
public class IEDExplosionManager : MonoBehaviour
{
    public int targetIndex;
    /// <summary>
    /// Order matters: buried, chemical, frag, incendiary must sit at 0 to 3.
    /// </summary>
    public List<GameObject> explosionEffectObjs= new List<GameObject>();

    /// <summary>
    /// Sets the ied effect based on the parsed ied.effect enum value. Returns the explosionEffectObj at the matching index, is used to save our prefab so we can reference it and set up transform detail.
    /// </summary>
    public GameObject SetIEDEffect(IED.Effect _effect)
    {
        // Any other effect value returns null and leaves targetIndex at its previous value.
        GameObject effectObj = null;

        switch (_effect)
        {
            case IED.Effect.BURIED:
                effectObj = explosionEffectObjs[0];
                targetIndex = 0;
                break;
            case IED.Effect.CHEMICAL:
                effectObj = explosionEffectObjs[1];
                targetIndex = 1;
                break;
            case IED.Effect.FRAG:
                effectObj = explosionEffectObjs[2];
                targetIndex = 2;
                break;
            case IED.Effect.INCENDAIRY:
                effectObj = explosionEffectObjs[3];
                targetIndex = 3;
                break;
            default:
                break;
        }

        return effectObj;
    }
}
