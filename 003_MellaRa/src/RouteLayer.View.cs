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
            routeView.Draw(e.gl);
    }
}

/// <summary>
/// The route layer's drawing: waypoints and IP line, and the centre line, in the colours and
/// widths of the point display settings.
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

    internal void Draw(CameraBase camera)
    {
        Document route = layer.RouteData;
        if (route == null)
            return;
        PointViewSettings settings = SnapshotRegistry.PointSettings;
        GeometryRenderer.DrawLines(camera, route, settings.IPLineColor, settings.IpLineWidth);
        GeometryRenderer.DrawPoints(camera, route, settings.IPLineColor, settings.IPMarkerSize);
        GeometryRenderer.DrawPath(camera, route, settings.CenterLineColor, settings.CenterLineWidth);
    }
}
