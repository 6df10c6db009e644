using System.Windows.Forms;
using CyraVio;

/// <summary>
/// The viewport's tool in the Perspective mode (PerspectiveView): a click puts the eye over the
/// clicked point and a left drag carries it along, at the height it has.
/// </summary>
internal class TiltTool : DragToolBase
{
    private readonly PanCamera camera;
    private readonly Box3D dragPoints = new Box3D();
    private Point3D pressedEye;

    internal TiltTool(CadViewer hostView, CadViewer targetView, ToolContext toolContext)
        : base(hostView, targetView, toolContext)
    {
        this.camera = this.TargetView.PerspectiveView;
    }

    internal override void OnLeftButtonDown(MouseEventArgs e)
    {
        base.OnLeftButtonDown(e);
        this.dragPoints.Min = this.HostView.ActiveView.ToNormalized(e.Location);
        this.pressedEye = this.camera.Offset;
    }

    internal override void OnLeftButtonUp(MouseEventArgs e)
    {
        if (!this.IsDragging)
        {
            this.MoveEye(this.HostView.ActiveView.ToNormalized(e.Location));
        }
        this.TargetView.InvalidateView();
        base.OnLeftButtonUp(e);
    }

    internal override void OnMouseMoved(MouseEventArgs e)
    {
        base.OnMouseMoved(e);
        if (this.IsDragging && this.LeftPressed)
        {
            this.dragPoints.Max = this.HostView.ActiveView.ToNormalized(e.Location);
            this.MoveEye(this.pressedEye + (this.dragPoints.Max - this.dragPoints.Min));
            this.HostView.InvalidateCanvas();
            if (this.HostView is IViewHost host && host.IsRealtimeRedraw)
            {
                this.TargetView.RedrawView();
            }
        }
    }

    private void MoveEye(Point3D point)
    {
        var eye = new Point3D(point.X, point.Y, this.camera.Offset.Z);
        this.camera.SetZoomCenter(in eye);
    }
}
