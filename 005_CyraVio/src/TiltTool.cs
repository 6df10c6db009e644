using CyraVio;

/// <summary>
/// The viewport's tool in the Perspective mode (PerspectiveView): as SelectionTool, a click puts the
/// eye over the clicked point and a left drag carries it along, at the height it has.
/// </summary>
internal class TiltTool : SelectionTool
{
    private readonly PanCamera camera;

    internal TiltTool(CadViewer hostView, CadViewer targetView, ToolContext toolContext)
        : base(hostView, targetView, toolContext)
    {
        this.camera = this.TargetView.PerspectiveView;
    }

    protected override Point3D StartPoint => this.camera.Offset;

    protected override void MoveCenter(Point3D point)
    {
        var eye = new Point3D(point.X, point.Y, this.camera.Offset.Z);
        this.camera.SetZoomCenter(in eye);
    }
}
