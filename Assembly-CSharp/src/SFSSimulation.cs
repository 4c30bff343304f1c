/*
 * Simulation record with a name, an id and a video bucket path, which is stored from the
 * _videoBucketURL argument.
 */
using UnityEngine;

public class SFSSimulation : SFSData
{
    public string name;
    public int    id;
    public string videoBucketPath;

    public SFSSimulation(){}

    public SFSSimulation(
        string _name,
        int    _id,
        string _videoBucketURL
    ){
        name = _name;
        id = _id;
        videoBucketPath = _videoBucketURL;
    }
}
