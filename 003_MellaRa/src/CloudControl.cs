/// <summary>
/// What an engine cut of the point cloud runs with: the zoom level it reads the cloud at and the
/// callback it reports its progress to (null: none).
/// </summary>
internal class CloudControl
{
    internal int ZoomLevel { get; set; }

    internal ShapeVisitor Progress { get; set; }
}
