public partial class ViewCallbacks
{
    /// <summary>
    /// Lets the engine drop the viewer buffers it no longer needs, so the next draw fills them again
    /// (after the buffer size or the view's height range changed).
    /// </summary>
    internal static void UpdateBuffers() =>
        PointCloudApi.RemoveRedundantViewerData();
}
