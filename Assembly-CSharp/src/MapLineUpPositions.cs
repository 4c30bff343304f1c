/*
 * Keeps one scene-wide instance, destroying any duplicate, and returns a line-up slot's world
 * position by line and slot ID, or null for negative IDs or an unknown line.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapLineUpPositions : MonoBehaviour
{

    public static  MapLineUpPositions instance;

    [SerializeField]
    private List<LineUpPosition> _lineUpPositions;


    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(this.gameObject);
        }
    }

    public Vector3? GetPatientLineUpPosition(int lineID,int slotID)
    {
        if(lineID >= 0 && slotID >= 0)
        {
            for(int i = 0; i < _lineUpPositions.Count; i++)
            {
                if (_lineUpPositions[i].LineID == lineID)
                    return _lineUpPositions[i].Slots[slotID].transform.position;
            }
        }

        return null;
    }
}
