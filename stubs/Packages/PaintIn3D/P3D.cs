// Stand-in for Paint in 3D v1 (Carlos Wilkes package, global namespace): the P3D_* types the scripts call that the project does not hold; nothing is painted, read or searched.
using System;
using System.Collections.Generic;
using UnityEngine;

public struct P3D_GroupMask
{
    public int Mask;

    public static implicit operator P3D_GroupMask(int mask) => new P3D_GroupMask { Mask = mask };
    public static implicit operator int(P3D_GroupMask groupMask) => groupMask.Mask;
}

[Serializable]
public class P3D_Brush
{
    public Color Color = Color.white;
    public float Opacity = 1f;
    public Vector2 Size;
    public float Angle;
    public Texture2D Shape;

    public P3D_Brush GetTempClone() => (P3D_Brush)MemberwiseClone();
}

// A hit on a paintable; Coord 0/1 picks the first or second UV set (the project's P3D_CoordType).
public class P3D_Point
{
    public GameObject GameObject;
    public P3D_Paintable Paintable;
    public float Distance01;
    public Vector3 Position;
    public Vector3 Normal;
    public Vector2[] UVs = new Vector2[2];

    public Vector3 GetPoint(float offset) => Position + Normal * offset;
    public Vector2 GetUV(int coord) => UVs[coord];
}

public struct P3D_Matrix
{
    public Matrix4x4 Matrix;

    public P3D_Matrix Inverse => new P3D_Matrix { Matrix = Matrix.inverse };
}

public class P3D_Canvas
{
    public Texture2D Texture;
    public Vector2 Tiling = new Vector2(1f, 1f);
    public Vector2 Offset;
}

public class P3D_MaterialTexture
{
    public int Index;
}

public class P3D_PaintableTexture
{
    public int Group;
    public int Coord;
    public P3D_Canvas Canvas;
    public P3D_MaterialTexture MaterialTexture;
}

public class P3D_Paintable : MonoBehaviour
{
    public List<P3D_PaintableTexture> Textures = new List<P3D_PaintableTexture>();

    public void Paint(P3D_Brush brush, P3D_Point point, int groupMask = -1) { }

    /// <summary>
    /// This stub always returns false and leaves color as passed, unlike Paint in 3D, which reads
    /// the paintable's texture at the point.
    /// </summary>
    public bool Read(P3D_Point point, ref Color color, int groupMask = -1) => false;

    /// <summary>
    /// These searches always return null here, where the real ones return the nearest paintable
    /// hit, so callers only ever take their nothing-found path.
    /// </summary>
    public static P3D_Point SceneFindRaycastNearest(Vector3 start, Vector3 direction, float maxDistance, int layerMask, bool flag) => null;

    public static P3D_Point SceneFindBetweenNearest(Vector3 start, Vector3 end, int layerMask, bool flag) => null;

    public static P3D_Point SceneFindBetweenNearestRaycast(Vector3 start, Vector3 end, int layerMask, bool flag) => null;
}

public class P3D_HoldToRaycast : MonoBehaviour
{
}

public static class P3D_BrushPreview
{
    public static void Show(Mesh mesh, Vector3 scale, int submeshIndex, Transform transform, P3D_Matrix matrix, Vector2 pixelSize, Color color, Texture2D shape, bool useShapeColor, Vector2 tiling, Vector2 offset) { }
}

public static class P3D_Helper
{
    public static Camera GetCamera(Camera camera) => camera != null ? camera : Camera.main;

    // Share of the way to move this frame for a smoothing of `dampening` per second.
    public static float DampenFactor(float dampening, float deltaTime) => 1f - Mathf.Exp(-dampening * deltaTime);

    public static bool IndexInMask(int index, int mask) => (mask & (1 << index)) != 0;

    // No mesh baking in the stand-in.
    public static Mesh GetMesh(GameObject gameObject, ref Mesh bakedMesh, ref Vector3 scale) => null;

    public static Vector2 CalculatePixelFromCoord(Vector2 uv, Vector2 tiling, Vector2 offset, int width, int height) =>
        new Vector2((uv.x * tiling.x + offset.x) * width, (uv.y * tiling.y + offset.y) * height);

    public static P3D_Matrix CreateMatrix(Vector2 position, Vector2 size, float angle) =>
        new P3D_Matrix { Matrix = Matrix4x4.TRS(position, Quaternion.Euler(0f, 0f, angle), new Vector3(size.x, size.y, 1f)) };
}
