namespace DWP2MiConvexHull
{
    /// <summary>
    /// Base of the cells a triangulation is made of. TCell refers to its own type, as in
    /// ITriangulation.
    /// </summary>
    public abstract class TriangulationCell<TVertex, TCell>
        where TVertex : IVertex
        where TCell : TriangulationCell<TVertex, TCell>
    {
    }
}
