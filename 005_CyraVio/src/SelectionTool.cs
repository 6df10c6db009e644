using System.Windows.Forms;
using CyraVio;

/// <summary>
/// The viewport's tool in the Orbit mode (OrbitView, a flat view): a click centres the view on the
/// clicked point and a left drag carries the working area along, as ZoomBoxTool does for TwoDView.
/// </summary>
internal class SelectionTool : DragToolBase
{
    private readonly Box3D dragBox = new Box3D();
    private Point3D pressedPoint;

    internal SelectionTool(CadViewer hostView, CadViewer targetView, ToolContext toolContext)
        : base(hostView, targetView, toolContext)
    {
    }

    internal override void OnLeftButtonDown(MouseEventArgs e)
    {
        base.OnLeftButtonDown(e);
        this.dragBox.Min = this.HostView.ActiveView.ToNormalized(e.Location);
        this.pressedPoint = this.StartPoint;
    }

    internal override void OnLeftButtonUp(MouseEventArgs e)
    {
        if (!this.IsDragging)
        {
            this.MoveCenter(this.HostView.ActiveView.ToNormalized(e.Location));
        }
        this.TargetView.InvalidateView();
        base.OnLeftButtonUp(e);
    }

    internal override void OnMouseMoved(MouseEventArgs e)
    {
        base.OnMouseMoved(e);
        if (this.IsDragging && this.LeftPressed)
        {
            this.dragBox.Max = this.HostView.ActiveView.ToNormalized(e.Location);
            this.MoveCenter(this.pressedPoint + (this.dragBox.Max - this.dragBox.Min));
            this.HostView.InvalidateCanvas();
            if (this.HostView is IViewHost host && host.IsRealtimeRedraw)
            {
                this.TargetView.RedrawView();
            }
        }
    }

    /// <summary>The point a drag carries along.</summary>
    protected virtual Point3D StartPoint => this.ToolContext.ViewSegment.Min;

    protected virtual void MoveCenter(Point3D point)
    {
        var center = (Point2D)point;
        this.TargetView.OrbitView.SetCenter(in center);
    }
}
