using UnityEngine;

/// <summary>
/// A set of C# extension functions to the OVR Plugin equivalents to the Unity built in types.
/// </summary>
public static class OVRExtensions
{
    // Matrix

    public static Matrix4x4 ToMatrix4x4(this Ovr.Matrix4f ovrMat)
    {
        // Copies element by element with the same row and column indices, so no transpose happens.
        Matrix4x4 mat = new Matrix4x4();
        mat[0, 0] = ovrMat.m[0, 0];
        mat[0, 1] = ovrMat.m[0, 1];
        mat[0, 2] = ovrMat.m[0, 2];
        mat[0, 3] = ovrMat.m[0, 3];
        mat[1, 0] = ovrMat.m[1, 0];
        mat[1, 1] = ovrMat.m[1, 1];
        mat[1, 2] = ovrMat.m[1, 2];
        mat[1, 3] = ovrMat.m[1, 3];
        mat[2, 0] = ovrMat.m[2, 0];
        mat[2, 1] = ovrMat.m[2, 1];
        mat[2, 2] = ovrMat.m[2, 2];
        mat[2, 3] = ovrMat.m[2, 3];
        mat[3, 0] = ovrMat.m[3, 0];
        mat[3, 1] = ovrMat.m[3, 1];
        mat[3, 2] = ovrMat.m[3, 2];
        mat[3, 3] = ovrMat.m[3, 3];
        return mat;
    }

    // Vector2
    
    public static Vector2 ToVector2(this Ovr.Sizei size)
    {
        // The integer width and height become float x and y.
        return new Vector2(size.w, size.h);
    }

    public static Vector2 ToVector2(this Ovr.Vector2i vec)
    {
        return new Vector2(vec.x, vec.y);
    }

    public static Vector2 ToVector2(this Ovr.Vector2f vec)
    {
        return new Vector2(vec.x, vec.y);
    }

    // Vector3
    
    // Pass false to this function to prevent the coordinate space from being converted from right handed to left handed (native to Unity)
    public static Vector3 ToVector3(this Ovr.Vector3f vec, bool rhToLh = true)
    {
        Vector3 v = new Vector3(vec.x, vec.y, vec.z);

        // Mirrors the point across the XY plane by negating z.
        if (rhToLh)
        { 
            v.z = -v.z;
        }

        return v;
    }

    // Quaternion

    // Pass false to this function to prevent the coordinate space from being converted from right handed to left handed (native to Unity)
    public static Quaternion ToQuaternion(this Ovr.Quatf quat, bool rhToLh = true)
    {
        Quaternion q = new Quaternion(quat.x, quat.y, quat.z, quat.w);

        // Negating x and y is the rotation counterpart of negating z on positions; both must use
        // the same flag.
        if (rhToLh)
        {
            q.x = -q.x;
            q.y = -q.y;
        }

        return q;
    }

    // Pose

    public static OVRPose ToPose(this Ovr.Posef pose, bool rhToLh = true)
    {
        // Position and orientation share one flag so the pose stays in a single coordinate space.
        return new OVRPose()
        {
            position = pose.Position.ToVector3(rhToLh),
            orientation = pose.Orientation.ToQuaternion(rhToLh)
        };
    }
}
