// Stand-in for the legacy Oculus SDK math types (namespace Ovr) the project's OculusOverlay.cs and OVRExtensions.cs use.
namespace Ovr
{
    public struct Matrix4f { public float[,] m; }
    public struct Sizei { public int w, h; }
    public struct Vector2i { public int x, y; }
    public struct Vector2f { public float x, y; }
    public struct Vector3f { public float x, y, z; }
    public struct Quatf { public float x, y, z, w; }
    public struct Posef { public Quatf Orientation; public Vector3f Position; }
    public enum RenderAPIType { None }
}
