/*
 * Declares a single-member enum whose only value, DTSweep, is zero.
 */
namespace Polygon2DTriangulation
{
    public enum TriangulationAlgorithm
    {
        DTSweep
    }
}
