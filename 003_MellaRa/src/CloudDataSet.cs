/// <summary>
/// The figures of the point cloud a layer loaded, as the engine reports them: how many points it
/// holds and their height range.
/// </summary>
internal class CloudDataSet
{
    internal ulong PointCount { get; set; }

    internal Range HeightRange { get; } = new Range();
}
