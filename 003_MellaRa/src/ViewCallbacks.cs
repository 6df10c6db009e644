/*
 * Plugin callbacks. A height-range change refreshes the buffers, and a message matching a
 * looked-up key refreshes the location buffers.
 */
using MsfCommon;
using CyraVio.DB;

public partial class ViewCallbacks : CommandPluginProvider
{
    public void DocumentOpened(string dataFolder) { }

    public void ModifiedViewHeightRange() => UpdateBuffers();

    public bool OnMessage(string message, object param)
    {
        if (message == LookupKeys.GetString(19722))
            PointDefaults.UpdateLocationBuffers();
        // False is returned for every message, matched or not.
        return false;
    }
}
