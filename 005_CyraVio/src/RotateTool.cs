/*
 * Moves and tilts the target view's section camera from mouse input on the host view. It uses the
 * same gestures as the plan-view tool. Left click or drag shifts the zoom center, Ctrl with left
 * aligns the camera to the pointer, and right click or drag moves the center and aligns toward the
 * start of the segment saved at press. The press handlers must run first, because they store the
 * press point and the view segment copy that every later step measures from. Each drag step
 * invalidates the host canvas and, in realtime mode, redraws the target.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using CyraVio;

/// <summary>「スクロール」の制御。</summary>
[SuppressMessage("ReSharper", "ArrangeStaticMemberQualifier")]
internal class RotateTool : DragToolBase
{
    /// <summary>
    /// Section view camera of the target, read once when the tool is built.
    /// </summary>
    private readonly PerspectiveCamera camera;

    /// <summary>クリック座標(と解釈したもの)</summary>
    private readonly Box3D dragPoints = new Box3D();

    /// <summary>クリック対象モデルのカメラから見たZを維持するために使われる。</summary>
    private Box3D savedView;

    internal RotateTool(CadViewer hostView, CadViewer targetView, ToolContext toolContext)
        : base(hostView, targetView, toolContext)
    {
        this.camera = this.TargetView.SectionView;
    }

    internal override void OnLeftButtonDown(MouseEventArgs e)
    {
        base.OnLeftButtonDown(e);
        // マウスクリック対象モデル座標を、カメラ位置と注視位置に残しておく。
        this.dragPoints.Min = this.HostView.ActiveView.ToNormalized(e.Location);
        // The segment is copied so that later drag steps measure from the press-time segment
        // rather than from the context's current one.
        this.savedView = new Box3D(this.ToolContext.ViewSegment);
    }

    internal override void OnLeftButtonUp(MouseEventArgs e)
    {
        // A click acts on release; a drag was already applied in OnMouseMoved, so nothing more is
        // done for it here.
        if (!this.IsDragging)
        {
            var point = this.HostView.ActiveView.ToNormalized(e.Location);
            if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
            {
                this.AlignCamera(point);
            }
            else
            {
                var center = point;
                this.MoveZoomCenter(ref center);
            }
        }

        // The target is invalidated after both clicks and drags so it repaints with the final
        // camera.
        this.TargetView.InvalidateView();
        base.OnLeftButtonUp(e);
    }

    internal override void OnRightButtonDown(MouseEventArgs e)
    {
        // A right press only saves the segment; the base class keeps the press point itself as
        // PressLocation.
        base.OnRightButtonDown(e);
        // マウスクリック対象モデル座標を、カメラ位置と注視位置に残しておく。
        this.savedView = new Box3D(this.ToolContext.ViewSegment);
    }

    internal override void OnRightButtonUp(MouseEventArgs e)
    {
        if (!this.IsDragging)
        {
            var point = this.HostView.ActiveView.ToNormalized(e.Location);
            // On a click, the center goes to the clicked point, then the camera aligns toward the
            // saved segment start.
            this.MoveAndAlign(ref this.savedView.Min, ref point);
        }

        this.TargetView.InvalidateView();
        base.OnRightButtonUp(e);
    }

    internal override void OnMouseMoved(MouseEventArgs e)
    {
        base.OnMouseMoved(e);

        if (this.IsDragging)
        {
            this.dragPoints.Max = this.HostView.ActiveView.ToNormalized(e.Location);
            if (this.LeftPressed)
            {
                if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
                {
                    this.AlignCamera(this.dragPoints.Max);
                }
                else
                {
                    // The offset is the whole drag vector from the press, not the last step. A
                    // press at (0,0) followed by moves to (3,4) and then (5,5) sets the centers
                    // Max+(3,4) and then Max+(5,5).
                    var center = this.savedView.Max + (this.dragPoints.Max - this.dragPoints.Min);
                    this.MoveZoomCenter(ref center);
                }
            }
            else
            {
                if (this.RightPressed)
                {
                    // On a right drag, the center follows the pointer while the alignment target
                    // stays at the saved segment start.
                    this.MoveAndAlign(ref this.savedView.Min, ref this.dragPoints.Max);
                }
            }

            this.HostView.InvalidateCanvas();
            // The target is redrawn immediately only when the host is an IViewHost with
            // IsRealtimeRedraw set.
            if ((this.HostView as IViewHost) != null && ((IViewHost) this.HostView).IsRealtimeRedraw)
            {
                this.TargetView.RedrawView();
            }
        }
    }

    private void AlignCamera(Point3D point)
    {
        // Nothing is aligned when the saved segment's projected length is near zero, since no
        // slope angle exists for it.
        if (this.savedView.ProjectedDiagonalLengthSquared > 1e-9)
        {
            var height = this.ComputeHeight(ref point);
            point.Z = height;
            this.camera.AlignToVector(ref point);
        }
    }

    private void MoveZoomCenter(in Point3D point)
    {
        // カメラから見たZ値を維持する。
        var camera = this.camera;
        // Z is replaced by the current segment's Max.Z, so moving the center keeps the camera's
        // height.
        var center = new Point3D(point.X, point.Y, this.ToolContext.ViewSegment.Max.Z);
        camera.SetZoomCenter(ref center);
    }

    private void MoveAndAlign(in Point3D alignPoint, in Point3D centerPoint)
    {
        // カメラから見たZ値を維持する。
        this.MoveZoomCenter(in centerPoint);
        this.AlignCamera(alignPoint);
    }

    private double ComputeHeight(in Point3D point)
    {
        // The angle is built from the saved segment's horizontal length and its Z drop. Its
        // tangent scales the distance from the camera offset to the point, and the saved Max.Z is
        // added as a base height.
        var angle = MAngle.FromComponents(Math.Sqrt(this.savedView.ProjectedDiagonalLengthSquared), this.savedView.Min.Z - this.savedView.Max.Z);
        var radian = angle.Radian;

        var offset = this.camera.Offset;
        return Point3D.Distance(ref offset, in point) * Math.Tan(radian) + this.savedView.Max.Z;
    }
}
