/*
 * Location record with an id, short and long names and an integer SCBA toggle, all set by its only
 * constructor.
 */
using UnityEngine;

public class SFSLocation : SFSData
{
    public int id;
    public string shortName;
    public string longName;
    public int scbaToggle;

    public SFSLocation(
        int _id,
        string _shortName,
        string _longName,
        int _scbaToggle)
    {
        id = _id;
        shortName = _shortName;
        longName = _longName;
        scbaToggle = _scbaToggle;
    }
}
