using System.Collections.Generic;
using MsfBlendCommon.Layer;

internal partial class RouteLayer
{
    /// <summary>The layers draw in turns 0 to 10 of each GL frame; the route is drawn in the last.</summary>
    private const int DrawTurn = 10;

    private readonly RouteView routeView;

    public RouteLayer()
    {
        routeView = new RouteView(this);
    }

    public override void CadGLRendering(int turn, RenderArgs e)
    {
        base.CadGLRendering(turn, e);
        if (turn == DrawTurn)
            routeView.Draw(e.overlay);
    }

    /// <summary>The route's waypoints give the box the layer covers.</summary>
    public override void CheckViewRange(ViewRange minmax)
    {
        base.CheckViewRange(minmax);
        foreach (NamedPoint point in RouteData?.Labels ?? new List<NamedPoint>())
            minmax.CheckViewRange(point.Position);
    }
}

/// <summary>
/// The route layer's drawing: waypoints and IP line, the centre line with its station markers,
/// and the stations' cross lines, in the colours and widths of the point display settings.
/// </summary>
internal sealed class RouteView
{
    private readonly RouteLayer layer;

    internal RouteView(RouteLayer layer)
    {
        this.layer = layer;
    }

    /// <summary>Asks the host to draw the route again.</summary>
    internal void Invalidate() =>
        layer.UpdateView();

    internal void Draw(GdiRenderer renderer)
    {
        CameraBase camera = renderer.Projector;
        Document route = layer.RouteData;
        if (route == null)
            return;
        PointViewSettings settings = SnapshotRegistry.PointSettings;
        GeometryRenderer.DrawLines(camera, route, settings.IPLineColor, settings.IpLineWidth);
        GeometryRenderer.DrawPoints(camera, route, settings.IPLineColor, settings.IPMarkerSize);
        GeometryRenderer.DrawPath(camera, route, settings.CenterLineColor, settings.CenterLineWidth);
        GeometryRenderer.DrawMarkers(renderer, route, settings.CenterLineColor, settings.RoutePointMarkerSize);
        GeometryRenderer.DrawEdges(renderer, route, settings.SideLineColor, settings.SideLineWidth);
    }
}
