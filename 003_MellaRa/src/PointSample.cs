/// <summary>
/// A sample taken with a point snapshot; PointSnapshot keeps the array it is given as it is.
/// </summary>
internal class PointSample
{
}
