/*
 * Overlay record whose constructors each fill a different subset of fields. Fields a constructor
 * skips keep their defaults (0, null, Vector3.zero). Init assigns instanceId on an existing
 * object, such as one built with the empty constructor.
 */
using System;
using Sfs2X.Core;
using UnityEngine;

[Serializable]
public class SFSOverlay : SFSData
{
    public int instanceId;
    public int typeId;
    public string name;
    public string filePath;
    public string displayType;
    public Vector3 vectorA;
    public Vector3 vectorB;
    public string location;
    public SFSOverlay(){}

    /// <summary>
    /// Describes an overlay type and its file, leaving instanceId at 0.
    /// </summary>
    public SFSOverlay(int _typeId, string _name, string _filePath)
    {
        typeId = _typeId;
        name = _name;
        filePath = _filePath;
    }

    /// <summary>
    /// Placement form holding the two vectors, with name and filePath left null.
    /// </summary>
    public SFSOverlay(int _instanceId, int _typeId, string _displayType, Vector3 _vectorA, Vector3 _vectorB)
    {
        instanceId = _instanceId;
        typeId = _typeId;
        displayType = _displayType;
        vectorA = _vectorA;
        vectorB = _vectorB;
    }

    /// <summary>
    /// Instance form tied to a location string, leaving typeId at 0.
    /// </summary>
    public SFSOverlay(int _instanceId, string _name, string _location, string _displayType)
    {
        instanceId = _instanceId;
        name = _name;
        location = _location;
        displayType = _displayType;
    }

    public void Init(int _instanceId){
        instanceId = _instanceId;
    }
}
