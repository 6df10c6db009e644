using System.Linq;
using MsfBlend;

internal partial class ExportCommand
{
    private CachePanelForm cachePanel;

    /// <summary>
    /// Lists the pages of the main window's first route layer that holds a route; picking one marks
    /// it on the viewer and Export writes them as the water area's trails correct them. Without such
    /// a layer the command ends unconfirmed.
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();
        RouteLayer measurement = ((MainWindow)HostForm).Layers.OfType<RouteLayer>().FirstOrDefault(layer => layer.RouteData != null);
        if (measurement == null)
        {
            Exit(false);
            return;
        }
        ShowForm(() => new CachePanelForm(measurement));
        cachePanel = (CachePanelForm)SubForm;
    }
}
