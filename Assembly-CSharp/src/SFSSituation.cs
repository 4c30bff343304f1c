/*
 * Situation record with an id plus short and long descriptions, created empty or fully set.
 */
using UnityEngine;

public class SFSSituation : SFSData
{
    public int    id;
    public string desc_short;
    public string desc_long;

    public SFSSituation(){}

    public SFSSituation(
        int    _id,
        string _desc_short,
        string _desc_long
    )
    {
        id = _id;
        desc_short = _desc_short;
        desc_long = _desc_long;
    }
}
