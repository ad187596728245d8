/*
 * Declares three enum values, Unconstrained, Constrained and Polygon, numbered zero to two.
 */
namespace Polygon2DTriangulation
{
    public enum TriangulationMode
    {
        Unconstrained,
        Constrained,
        Polygon
    }
}
