using System.Collections.Generic;
using System.Linq;
using MsfBlend;

internal partial class RouteLauncherCommand
{
    /// <summary>
    /// Works on the main window's first route layer, adding one when there is none; a layer
    /// without a route gets an empty one.
    /// </summary>
    private void InitializeRoute()
    {
        MainWindow window = (MainWindow)HostForm;
        routeLayer = window.Layers.OfType<RouteLayer>().FirstOrDefault() ?? (RouteLayer)window.AddLayer(typeof(RouteLayer));
        if (routeLayer.RouteData == null)
            routeLayer.AddRoutePoints(new List<MXYZ>());
    }

    /// <summary>Each point the recorder takes is added to the route as a waypoint.</summary>
    private void Applied_Estimate(object sender, System.EventArgs e)
    {
        routeLayer.AddRoutePoints(new List<MXYZ> { connect06.Points.Last() });
    }
}
