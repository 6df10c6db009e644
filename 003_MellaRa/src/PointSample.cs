/// <summary>
/// A sample of the point cloud: the line (Min to Max) a cross section is cut along. PointSnapshot
/// keeps the array of them it is given as it is.
/// </summary>
internal class PointSample
{
    internal Box2D Section { get; set; }
}
