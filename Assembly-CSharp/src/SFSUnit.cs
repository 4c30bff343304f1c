/*
 * Unit record with an id, a name and a callsign that sorts by name.
 */
using System;
using UnityEngine;

public class SFSUnit : SFSData, IComparable<SFSUnit>
{
    public int    id;
    public string name;
    public string callsign;

    public SFSUnit(){}

    public SFSUnit(
        int    _id,
        string _name,
        string _callsign
    )
    {
        id = _id;
        name = _name;
        callsign = _callsign;
    }

    /// <summary>
    /// A null argument returns -1, so this unit sorts before it. Otherwise the result is the string
    /// comparison of the names.
    /// </summary>
    public int CompareTo(SFSUnit y){
        if(y == null)return -1;
        return name.CompareTo(y.name);
    }
}
