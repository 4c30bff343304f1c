/*
 * Numeric constants shared by the convex hull code: a tolerance, a simplex delta and a table size.
 */
namespace DWP2MiConvexHull
{
    internal static class Constants
    {
        internal const double DefaultPlaneDistanceTolerance = 1e-10;
        internal const double StartingDeltaDotProductInSimplex = 0.5;
        internal const int ConnectorTableSize = 2017;
    }
}
