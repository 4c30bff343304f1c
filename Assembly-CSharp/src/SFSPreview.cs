/*
 * Preview request record pairing a location ID, a situation ID, a ceiling-fire ID and a filename.
 * It has an empty constructor and a full one.
 */
using UnityEngine;

public class SFSPreview : SFSData
{
    public int    locId;
    public int    situId;
    public int    ceilingFireId;
    public string filename;

    public SFSPreview(){}

    public SFSPreview(
        int    _locId,
        int    _situId,
        int    _ceilingFireId,
        string _filename
    )
    {
        situId = _situId;
        locId = _locId;
        ceilingFireId = _ceilingFireId;
        filename = _filename;
    }
}
