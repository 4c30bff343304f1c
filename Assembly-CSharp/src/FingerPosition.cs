using UnityEngine;

// Data class that holds finger positions as vector 3's
[System.Serializable]
public class FingerPosition {
    public Vector3 position;
    /// <summary>
    /// Euler angles in degrees. The reader converts them with Quaternion.Euler.
    /// </summary>
    public Vector3 rotation;
}
