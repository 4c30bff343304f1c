/*
 * Triangulation contract that exposes its cells, typed by a vertex class and a self-referencing
 * cell class.
 */
using System.Collections.Generic;

namespace DWP2MiConvexHull
{
    public interface ITriangulation<TVertex, TCell>
        where TVertex : IVertex
        where TCell : TriangulationCell<TVertex, TCell>, new()
    {
        IEnumerable<TCell> Cells { get; }
    }
}
