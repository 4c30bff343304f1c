/*
 * Pairs a left and right wheel collider with drive and steering flags.
 */
using System;
using UnityEngine;

[Serializable]
public class AxleInfo {
    public WheelCollider leftWheel;
    public WheelCollider rightWheel;
    public bool motor;
    public bool steering;
}
