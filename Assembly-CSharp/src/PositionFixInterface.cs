/*
 * Read-only target position and rotation vectors, with a fix time.
 */
using UnityEngine;

public interface PositionFixInterface
{
    Vector3 Position {get;}
    Vector3 Rotation {get;}
    float FixTime {get;}
}
