/*
 * Holds one immutable timestamped sample of position and Euler rotation, the kind of entry
 * LerpManager interpolates between.
 */
using UnityEngine;

public class PositionFix : PositionFixInterface
{
    float fixTime;
    Vector3 position;
    Vector3 rotation;


    public PositionFix(float time, Vector3 pos, Vector3 rot)
    {
        fixTime = time;
        position = pos;
        rotation = rot;
    }

    public PositionFix(Vector3 pos, Vector3 rot)
    {
        // Without an explicit time, the fix is stamped with Time.time at construction, the same
        // clock that LerpManager's Percent reads.
        fixTime = Time.time;
        position = pos;
        rotation = rot;
    }

    public float FixTime { get { return fixTime; } }
    public Vector3 Position { get { return position; } }
    public Vector3 Rotation { get { return rotation; } }

    public override string ToString()
    {
        return "time: " + fixTime.ToString() + ", pos: " + position.x + ", " + position.y + ", " + position.z + ", rot: " + rotation.x + ", " + rotation.y + ", " + rotation.z;
    }
}
