/*
 * Switches on every GameObject in an inspector-assigned list, in list order, whenever
 * ActivateObjects is called.
 */
using System.Collections.Generic;
using UnityEngine;

public class VRObjectReferences : MonoBehaviour
{
    [SerializeField] private List<GameObject> objects;
    
    public void ActivateObjects()
    {
        foreach (GameObject obj in objects)
        {
            obj.SetActive(true);
        }
    }
}
