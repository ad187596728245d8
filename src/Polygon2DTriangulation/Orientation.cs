namespace Polygon2DTriangulation
{
    /// <summary>
    /// Indicates whether the orientation of a polygon is clockwise (CW), counter-clockwise (CCW), or collinear.
    /// </summary>
    public enum Orientation
    {
        /// <summary>
        /// Clock wise.
        /// </summary>
        CW,
        /// <summary>
        /// Counter clock wise.
        /// </summary>
        CCW,
        /// <summary>
        /// Collinear.
        /// </summary>
        Collinear
    }
}
