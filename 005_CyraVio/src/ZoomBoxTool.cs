/*
 * Pans and box-zooms the target view's 2D camera with the left mouse button on the host. A plain
 * left drag shifts the center by the drag vector, measured from the view segment start saved at
 * press. A left click centers the view on the clicked point. With Shift held at press, the drag
 * instead zooms to the rectangle between the press and the pointer and draws that rectangle on the
 * overlay. Right button events only update the base state.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using CyraVio;

/// <summary>「平行移動+ズーム」の制御。</summary>
[SuppressMessage("ReSharper", "ArrangeStaticMemberQualifier")]
internal class ZoomBoxTool : DragToolBase
{
    /// <summary>クリック対象モデルのカメラから見たZを維持するために使われる。</summary>
    private Point3D pressedPoint;

    /// <summary>
    /// Fixed at press from the Shift state; pressing or releasing Shift during the drag has no
    /// effect.
    /// </summary>
    private bool zoomBoxMode;

    /// <summary>クリック座標(と解釈したもの)</summary>
    private readonly Box3D dragBox = new Box3D();

    internal ZoomBoxTool(CadViewer hostView, CadViewer targetView, ToolContext toolContext)
        : base(hostView, targetView, toolContext)
    {
    }

    internal override void OnLeftButtonDown(MouseEventArgs e)
    {
        base.OnLeftButtonDown(e);
        // マウスクリック対象モデル座標の、カメラから見たZを維持する。
        this.dragBox.Min = this.HostView.ActiveView.ToNormalized(e.Location);
        // Start of the current view segment, used as the origin for pan steps.
        this.pressedPoint = this.ToolContext.ViewSegment.Min;
        // Shift押下中は範囲ズームにする。
        this.zoomBoxMode = (Control.ModifierKeys & Keys.Shift) == Keys.Shift;
    }

    internal override void OnLeftButtonUp(MouseEventArgs e)
    {
        // A box zoom was already applied during the moves, so release only leaves box mode; a
        // Shift click without a drag zooms nothing.
        if (this.zoomBoxMode)
        {
            this.zoomBoxMode = false;
        }
        else
        {
            if (!this.IsDragging)
            {
                var center = this.HostView.ActiveView.ToNormalized(e.Location);
                this.MoveCenter(ref center);
            }
        }

        this.TargetView.InvalidateView();
        base.OnLeftButtonUp(e);
    }

    internal override void OnMouseMoved(MouseEventArgs e)
    {
        base.OnMouseMoved(e);

        if (this.IsDragging)
        {
            if (this.LeftPressed)
            {
                this.dragBox.Max = this.HostView.ActiveView.ToNormalized(e.Location);
                if (this.zoomBoxMode)
                {
                    this.ZoomToBox();
                }
                else
                {
                    // For example, pressedPoint (4,4) with press (1,1) and pointer (3,0) sets the
                    // center to (6,3).
                    var center = this.pressedPoint + this.dragBox.Max - this.dragBox.Min;
                    this.MoveCenter(ref center);
                }

                this.HostView.InvalidateCanvas();
                if ((this.HostView as IViewHost) != null && ((IViewHost) this.HostView).IsRealtimeRedraw)
                {
                    this.TargetView.RedrawView();
                }
            }
        }
    }

    internal override void OnPaint(RenderEventArgs e)
    {
        if (this.zoomBoxMode)
        {
            // The box is drawn only while in box mode, which ends on release.
            DragToolBase.DrawSelectionBox(e.Overlay, this.dragBox);
        }
    }

    private void MoveCenter(in Point3D point)
    {
        var camera = this.TargetView.TwoDView;
        var center = (Point2D) point;
        camera.SetCenter(ref center);
    }

    private void ZoomToBox()
    {
        var width = Math.Abs(this.dragBox.Width);
        var minimum = 16d;
        // Both sides must be at least 16 units in absolute size, so a drag from (0,0) to (10,40)
        // zooms nothing. Width and Height are passed with their sign.
        if (width >= minimum)
        {
            if (Math.Abs(this.dragBox.Height) >= 16d)
            {
                var camera = this.TargetView.TwoDView;
                var range = new RectangleD(this.dragBox.Min.X, this.dragBox.Min.Y, this.dragBox.Width, this.dragBox.Height);
                camera.ZoomRange(ref range);
            }
        }
    }
}
