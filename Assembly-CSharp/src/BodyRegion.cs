/*
 * Numbers body regions from 1, with Body as a whole at 7.
 */
using UnityEngine;

public enum BodyRegion
{
    HeadNeck = 1,
    Torso = 2,
    LeftArm = 3,
    RightArm = 4,
    LeftLeg = 5,
    RightLeg = 6,

    Body = 7,
}
