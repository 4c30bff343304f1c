/*
 * Vertex contract: a point given as an array of coordinates.
 */
namespace DWP2MiConvexHull
{
    public interface IVertex
    {
        double[] Position { get; }
    }
}
