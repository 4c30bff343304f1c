/*
 * Scene record holding an id, a path and the IDs of twelve neighbouring scenes reached by
 * direction.
 */
using System.Collections.Generic;

public class SFSScene : SFSData
{
    public int           id;
    public string        path;
    public List<int> sceneIDs;

    public SFSScene(
        int    _id,
        string _path,
        int    _forward,
        int    _back,
        int    _left,
        int    _right,
        int    _up,
        int    _down,
        int    _dir7,
        int    _dir8,
        int    _dir9,
        int    _dir10,
        int    _dir11,
        int    _dir12
    )
    {
        id = _id;
        path = _path;
        // The list order is fixed by position: 0 forward, 1 back, 2 left, 3 right, 4 up, 5 down,
        // then 6 to 11 for _dir7 to _dir12. For example, sceneIDs[3] is the right neighbour.
        sceneIDs = new List<int>(){
            _forward,
            _back,
            _left,
            _right,
            _up,
            _down,
            _dir7,
            _dir8,
            _dir9,
            _dir10,
            _dir11,
            _dir12
        };
    }
}
