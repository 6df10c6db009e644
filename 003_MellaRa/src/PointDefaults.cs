/// <summary>
/// Defaults of the point layers' buffers.
/// </summary>
internal class PointDefaults
{
    /// <summary>
    /// The location buffers are the viewer's buffers: they are refreshed as on a buffer change.
    /// </summary>
    internal static void UpdateLocationBuffers() =>
        ViewCallbacks.UpdateBuffers();
}
