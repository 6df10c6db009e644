/*
 * Turns mouse input into zoom, pan and rotate steps on the section view, and adds a rubber-band
 * rectangle zoom drawn in the viewer's Paint handler. Like the perspective tool, it acts only when
 * the cursor is enabled, here in Section mode, and the HoverTarget state set through SetState and
 * the public toggles decides what each event does. A rectangle can be made by press-drag-release
 * or by two separate clicks, and both paths end in ZoomToRectangle. startLocation serves both as
 * the rectangle's first corner and as the reference point for every incremental drag, and
 * endLocation is the rectangle's other corner.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using CyraVio;

public class RectangleZoomTool : ViewTool
{
    public RectangleZoomTool(CadViewer viewer) : base(viewer)
    {
        // Painting is hooked on the viewer passed in and the mouse events on View, so the outline
        // is drawn on every repaint of the viewer.
        viewer.Paint += new PaintEventHandler(this.OnViewPaint);
        this.View.MouseDown += new MouseEventHandler(this.OnViewMouseDown);
        this.View.MouseUp += new MouseEventHandler(this.OnViewMouseUp);
        this.View.MouseMove += new MouseEventHandler(this.OnViewMouseMove);
        this.View.MouseWheel += new MouseEventHandler(this.OnViewMouseWheel);
    }

    private void OnViewPaint(object sender, PaintEventArgs e)
    {
        // The caller's smoothing mode is saved and restored on both exits, so the anti-aliasing
        // turned on here does not reach later painting.
        SmoothingMode smoothingMode = e.Graphics.SmoothingMode;
        e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
        HoverTarget state = this.State;
        if (state != HoverTarget.DraggingRectangle)
        {
            e.Graphics.SmoothingMode = smoothingMode;
            return;
        }
        Pen thickPen = Theme.ThickPen;
        // The four edges join the two stored corners directly, so the outline is right whichever
        // corner is the top-left one.
        e.Graphics.DrawLine(thickPen, this.startLocation.X, this.startLocation.Y, this.endLocation.X, this.startLocation.Y);
        e.Graphics.DrawLine(thickPen, this.endLocation.X, this.startLocation.Y, this.endLocation.X, this.endLocation.Y);
        e.Graphics.DrawLine(thickPen, this.endLocation.X, this.endLocation.Y, this.startLocation.X, this.endLocation.Y);
        e.Graphics.DrawLine(thickPen, this.startLocation.X, this.endLocation.Y, this.startLocation.X, this.startLocation.Y);
        e.Graphics.SmoothingMode = smoothingMode;
    }

    /// <summary>
    /// Unlike the perspective tool, this one has no sticky branch, and the right button never
    /// starts a drag. The middle button always starts one, and the left button acts only in a mode
    /// or with Ctrl held.
    /// </summary>
    private void OnViewMouseDown(object sender, MouseEventArgs e)
    {
        if (this.View.CursorEnabled)
        {
            switch (this.View.CurrentViewMode)
            {
                case ViewMode.Section:
                    this.View.SelectionEnabled = true;
                    switch (e.Button)
                    {
                        case MouseButtons.Left:
                            if (this.State != HoverTarget.Normal || (Control.ModifierKeys & Keys.Control) == Keys.Control)
                            {
                                this.HandleLeftPress(e.Location);
                                this.View.SelectionEnabled = false;
                            }
                            break;
                        case MouseButtons.Middle:
                            this.BeginDrag(e.Location);
                            this.View.SelectionEnabled = false;
                            break;
                        case MouseButtons.Right:
                            if (this.State != HoverTarget.Normal)
                            {
                                this.View.SelectionEnabled = false;
                                break;
                            }
                            break;
                    }
                    break;
            }
        }
    }

    private void HandleLeftPress(Point location)
    {
        switch (this.State)
        {
            case HoverTarget.ZoomingPoint:
                // Point zoom first moves the pan to the clicked screen point, then zooms: Shift
                // zooms out, otherwise Ctrl zooms out by the large step, otherwise it zooms in.
                // The mode stays on for further clicks.
                this.View.SectionView.SetPanFromScreen(location);
                if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
                {
                    this.View.ZoomOut();
                }
                else
                {
                    if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
                    {
                        this.View.ZoomOutLarge();
                    }
                    else
                    {
                        this.View.ZoomIn();
                    }
                }
                break;

            case HoverTarget.ZoomingRectangle:
                // The first click sets both corners to the same point, so the outline starts at
                // zero size and grows as the pointer moves.
                this.startLocation = (this.endLocation = location);
                this.SetState(HoverTarget.DraggingRectangle);
                return;

            // A second left click while dragging finishes a two-click rectangle at this point.
            case HoverTarget.DraggingRectangle:
                this.endLocation = location;
                this.ZoomToRectangle();
                break;

            case HoverTarget.ZoomingMove:
                this.SetState(HoverTarget.ZoomMoving);
                this.startLocation = location;
                break;

            default:
                this.startLocation = location;
                // Reached with Ctrl held in Normal, or in any state without its own case: Shift
                // pans, and anything else rotates.
                this.SetState(((Control.ModifierKeys & Keys.Shift) == Keys.Shift) ? HoverTarget.ShiftPanning : HoverTarget.Rotating);
                break;
        }
    }

    /// <summary>
    /// Chooses the drag mode for a middle press: Shift zooms, Ctrl move-zooms, and anything else
    /// rotates. startLocation is set first, as every mode measures its steps from it.
    /// </summary>
    private void BeginDrag(Point location)
    {
        this.startLocation = location;
        if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
        {
            this.SetState(HoverTarget.DragZooming);
        }
        else
        {
            if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
            {
                this.SetState(HoverTarget.ZoomMoving);
            }
            else
            {
                this.SetState(HoverTarget.Rotating);
            }
        }
    }

    private void OnViewMouseUp(object sender, MouseEventArgs e)
    {
        if (this.View.CursorEnabled)
        {
            switch (this.View.CurrentViewMode)
            {
                case ViewMode.Section:
                    // The comparison is exact, so Ctrl together with another modifier still
                    // re-enables selection here.
                    if (this.State == HoverTarget.Normal && Control.ModifierKeys != Keys.Control)
                    {
                        this.View.SelectionEnabled = true;
                    }
                    else
                    {
                        switch (this.State)
                        {
                            case HoverTarget.ZoomingPoint:
                            case HoverTarget.ZoomingRectangle:
                                // Left releases keep point and rectangle zoom modes active. A
                                // right release leaves them.
                                if (e.Button == MouseButtons.Right)
                                {
                                    this.SetState(HoverTarget.Normal);
                                }
                                break;
                            case HoverTarget.DraggingRectangle:
                                if (e.Button == MouseButtons.Left)
                                {
                                    // A release farther than Tolerance from the first corner
                                    // finishes a press-drag-release rectangle. A release near it
                                    // keeps DraggingRectangle, so the next left click sets the
                                    // second corner.
                                    if (!this.IsNearStart(e.Location))
                                    {
                                        this.endLocation = e.Location;
                                        this.ZoomToRectangle();
                                    }
                                }
                                else
                                {
                                    // A non-left release abandons the rectangle but stays in
                                    // rectangle mode, and the canvas is invalidated so the outline
                                    // is erased.
                                    this.SetState(HoverTarget.ZoomingRectangle);
                                    this.View.InvalidateCanvas();
                                }
                                break;

                            case HoverTarget.ZoomMoving:
                                // With no armed flag here, any left release returns to
                                // ZoomingMove, even after a Ctrl+middle drag that ends on a left
                                // release. Any other button ends in Normal.
                                this.SetState((e.Button == MouseButtons.Left) ? HoverTarget.ZoomingMove : HoverTarget.Normal);
                                this.View.InvalidateView();
                                break;

                            case HoverTarget.DragZooming:
                            case HoverTarget.ZoomingMove:
                            case HoverTarget.ShiftPanning:
                            case HoverTarget.Rotating:
                                this.SetState(HoverTarget.Normal);
                                this.View.InvalidateView();
                                break;
                        }
                        this.View.SelectionEnabled = false;
                    }
                    break;
            }
        }
    }

    private void OnViewMouseMove(object sender, MouseEventArgs e)
    {
        if (this.View.CursorEnabled)
        {
            switch (this.View.CurrentViewMode)
            {
                case ViewMode.Section:
                    {
                        HoverTarget mapState = this.State;
                        switch (mapState)
                        {
                            case HoverTarget.DraggingRectangle:
                                // Not tied to a held button, so after a first click the outline
                                // follows the pointer until the second click.
                                this.endLocation = e.Location;
                                this.View.InvalidateCanvas();
                                break;
                            case HoverTarget.DragZooming:
                                // Each zoom step needs more than Tolerance pixels of vertical
                                // travel since the last step: upward zooms in, downward zooms out.
                                // startLocation moves only when a step fires.
                                if (this.startLocation.Y > e.Y + ViewTool.Tolerance)
                                {
                                    this.View.SectionView.ZoomIn();
                                    this.View.RedrawView();
                                    this.startLocation = e.Location;
                                }
                                else
                                {
                                    if (this.startLocation.Y < e.Y - ViewTool.Tolerance)
                                    {
                                        this.View.SectionView.ZoomOut();
                                        this.View.RedrawView();
                                        this.startLocation = e.Location;
                                    }
                                }
                                break;
                            case HoverTarget.Rotating:
                                {
                                    // No press threshold here, and the scale is 90 degrees per
                                    // shorter client side. For example, 30 pixels on a 600-pixel
                                    // side rotates 4.5 degrees.
                                    double side = (double)Math.Min(this.View.ClientSize.Width, this.View.ClientSize.Height);
                                    double x = (double)(e.X - this.startLocation.X) / side * 90.0;
                                    double y = (double)(e.Y - this.startLocation.Y) / side * 90.0;
                                    this.View.SectionView.RotateBy(x, y);
                                    this.startLocation = e.Location;
                                    this.View.RedrawView();
                                    break;
                                }
                            case HoverTarget.ZoomMoving:
                            case HoverTarget.ShiftPanning:
                                // The raw pixel motion goes straight to PanBy, with no scaling and
                                // no sign change.
                                this.View.SectionView.PanBy(e.X - this.startLocation.X, e.Y - this.startLocation.Y);
                                this.startLocation = e.Location;
                                this.View.RedrawView();
                                break;
                        }
                        break;
                    }
            }
        }
    }

    private void OnViewMouseWheel(object sender, MouseEventArgs e)
    {
        if (this.View.CursorEnabled)
        {
            switch (this.View.CurrentViewMode)
            {
                case ViewMode.Section:
                    {
                        // The plane point under the cursor is sampled before and after the zoom,
                        // and the pan offset is shifted back by how far that point moved. For
                        // example, with an old offset of (0,0), an anchor of (10,5) and a new
                        // point of (12,6), the offset becomes (-2,-1).
                        Point2D anchorPosition = this.View.SectionView.ScreenToPlane(e.Location);
                        Point2D oldPosition = this.View.SectionView.PanOffset;
                        if (e.Delta < 0)
                        {
                            if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
                            {
                                this.View.SectionView.ZoomOutLarge();
                            }
                            else if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
                            {
                                this.View.SectionView.ZoomOutLittle();
                            }
                            else
                            {
                                this.View.SectionView.ZoomOut();
                            }
                        }
                        else if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
                        {
                            this.View.SectionView.ZoomInLarge();
                        }
                        else if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
                        {
                            this.View.SectionView.ZoomInLittle();
                        }
                        else
                        {
                            this.View.SectionView.ZoomIn();
                        }
                        Point2D newPosition = this.View.SectionView.ScreenToPlane(e.Location);
                        this.View.SectionView.SetPanOffset(oldPosition - (newPosition - anchorPosition));
                        this.View.RedrawView();
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Shared end of both rectangle paths: it zooms to the two screen corners, returns to Normal,
    /// and invalidates so the outline is no longer drawn.
    /// </summary>
    private void ZoomToRectangle()
    {
        this.View.SectionView.ZoomRect(this.startLocation, this.endLocation);
        this.SetState(HoverTarget.Normal);
        this.View.InvalidateView();
    }

    /// <summary>
    /// An inclusive per-axis square around the first corner, with the same Tolerance as the drag
    /// thresholds.
    /// </summary>
    private bool IsNearStart(Point location)
    {
        return Math.Abs(this.startLocation.X - location.X) <= ViewTool.Tolerance && Math.Abs(this.startLocation.Y - location.Y) <= ViewTool.Tolerance;
    }

    public override void ZoomPoint()
    {
        if (this.State != HoverTarget.ZoomingPoint)
        {
            this.SetState(HoverTarget.ZoomingPoint);
        }
        else
        {
            this.SetState(HoverTarget.Normal);
        }
    }

    /// <summary>
    /// Treats both rectangle states as on, so calling it mid-drag cancels the rectangle and returns
    /// to Normal.
    /// </summary>
    public override void ZoomRect()
    {
        if (this.State != HoverTarget.ZoomingRectangle && this.State != HoverTarget.DraggingRectangle)
        {
            this.SetState(HoverTarget.ZoomingRectangle);
        }
        else
        {
            this.SetState(HoverTarget.Normal);
        }
    }

    public override void ZoomMove()
    {
        if (this.State != HoverTarget.ZoomingMove)
        {
            this.SetState(HoverTarget.ZoomingMove);
        }
        else
        {
            this.SetState(HoverTarget.Normal);
        }
    }

    /// <summary>
    /// First rectangle corner, and also the last applied point for the drag modes.
    /// </summary>
    private Point startLocation;

    /// <summary>
    /// Second rectangle corner, which follows the pointer while dragging.
    /// </summary>
    private Point endLocation;
}
