/*
 * Turns mouse presses, drags, releases and wheel turns into rotate, pan and zoom steps on the
 * perspective view, and does nothing unless the cursor is enabled and the view is in Perspective
 * mode. The HoverTarget state (set through SetState and by the public ZoomPoint and ZoomMove
 * toggles) decides what a press starts, what each move does and where a release returns to. Three
 * fields carry data between the handlers: pressLocation is the press point used by IsNearPress,
 * lastLocation is the reference for each incremental drag step, and zoomMoveArmed records whether
 * the current ZoomMoving drag began from the ZoomingMove mode. A press also decides whether the
 * viewer's own selection stays enabled for that click.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

public class PointerZoomTool : ViewTool
{
    public PointerZoomTool(CadViewer viewer) : base(viewer)
    {
        // All four handlers hang off the view's own mouse events, so each one fires for every
        // mouse action on the view and filters by CursorEnabled and view mode itself.
        this.View.MouseDown += new MouseEventHandler(this.OnViewMouseDown);
        this.View.MouseUp += new MouseEventHandler(this.OnViewMouseUp);
        this.View.MouseMove += new MouseEventHandler(this.OnViewMouseMove);
        this.View.MouseWheel += new MouseEventHandler(this.OnViewMouseWheel);
    }

    /// <summary>
    /// A press either starts a drag mode or leaves SelectionEnabled on. Every branch that consumes
    /// the press turns selection off, so the viewer does not also treat the click as a pick.
    /// </summary>
    private void OnViewMouseDown(object sender, MouseEventArgs e)
    {
        if (this.View.CursorEnabled)
        {
            switch (this.View.CurrentViewMode)
            {
                case ViewMode.Perspective:
                    // Stored on every perspective press, before any branch, so IsNearPress in the
                    // move and release handlers always measures from this press.
                    this.pressLocation = e.Location;
                    // When IsSticky holds and no mode is active, any button starts a drag at once:
                    // the right button pans and every other button goes through BeginDrag's
                    // modifier checks.
                    if (this.IsSticky && this.State == HoverTarget.Normal)
                    {
                        this.View.SelectionEnabled = false;
                        this.BeginDrag(e.Location, e.Button == MouseButtons.Right);
                    }
                    else
                    {
                        this.View.SelectionEnabled = true;
                        switch (e.Button)
                        {
                            case MouseButtons.Left:
                                // A plain left press in Normal is left to selection. Only an
                                // active mode or a held Ctrl makes the tool take it.
                                if (this.State != HoverTarget.Normal || (Control.ModifierKeys & Keys.Control) == Keys.Control)
                                {
                                    this.HandleLeftPress(e.Location);
                                    this.View.SelectionEnabled = false;
                                    break;
                                }
                                break;
                            case MouseButtons.Middle:
                                this.BeginDrag(e.Location, false);
                                this.View.SelectionEnabled = false;
                                break;
                            case MouseButtons.Right:
                                // A right press in an active mode only blocks selection. Leaving
                                // the mode happens on the release, in OnViewMouseUp.
                                if (this.State != HoverTarget.Normal)
                                {
                                    this.View.SelectionEnabled = false;
                                    break;
                                }
                                break;
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Acts on a left press according to the current state. Point zoom stays in its mode after
    /// acting, while the move-zoom and default branches switch into a drag state that
    /// OnViewMouseMove drives.
    /// </summary>
    private void HandleLeftPress(Point location)
    {
        switch (this.State)
        {
            case HoverTarget.ZoomingPoint:
                {
                    Size clientSize = this.View.ClientSize;
                    double side = (double)Math.Min(clientSize.Width, this.View.ClientSize.Height);
                    // The offset of the click from the view centre becomes an angle, scaled so a
                    // distance equal to the shorter client side is 45 degrees. For example, on an
                    // 800x600 view a click at (700,300) gives angleX (700-400)/600*45 = 22.5 and
                    // angleY 0.
                    double angleX = ((double)location.X - (double)this.View.ClientSize.Width / 2.0) / side * 45.0;
                    double angleY = ((double)location.Y - (double)this.View.ClientSize.Height / 2.0) / side * 45.0;
                    this.View.PerspectiveView.RotateBy(angleX, angleY);
                    // Shift is checked before Ctrl, so Shift+Ctrl zooms out by the normal step,
                    // not the large one.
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
                }
            case HoverTarget.ZoomingMove:
                this.lastLocation = location;
                // Marks this drag as started from the ZoomingMove mode, so a left release returns
                // to that mode instead of Normal.
                this.zoomMoveArmed = true;
                this.SetState(HoverTarget.ZoomMoving);
                break;

            default:
                this.lastLocation = location;
                // Reached with Ctrl held in Normal, or in any state without its own case: Shift
                // picks panning, anything else picks rotation.
                this.SetState(((Control.ModifierKeys & Keys.Shift) == Keys.Shift) ? HoverTarget.ShiftPanning : HoverTarget.Rotating);
                break;
        }
    }

    /// <summary>
    /// Chooses the drag mode for a middle press, or for any press in sticky Normal. Shift wins over
    /// the button, so Shift with a right press zooms rather than pans; then the right button pans,
    /// Ctrl starts a move-zoom, and anything else rotates.
    /// </summary>
    private void BeginDrag(Point location, bool rightButton)
    {
        if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
        {
            this.SetState(HoverTarget.DragZooming);
        }
        else
        {
            if (rightButton)
            {
                this.SetState(HoverTarget.RightPanning);
            }
            else
            {
                if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
                {
                    // A Ctrl-started move-zoom is not armed, so its release ends in Normal rather
                    // than in ZoomingMove.
                    this.zoomMoveArmed = false;
                    this.SetState(HoverTarget.ZoomMoving);
                }
                else
                {
                    this.SetState(HoverTarget.Rotating);
                }
            }
        }
        // Set for every chosen mode, so the first move step measures from the press point.
        this.lastLocation = location;
    }

    private void OnViewMouseUp(object sender, MouseEventArgs e)
    {
        if (this.View.CursorEnabled)
        {
            switch (this.View.CurrentViewMode)
            {
                case ViewMode.Perspective:
                    // The comparison is exact, so Ctrl together with Shift or Alt counts as not
                    // Ctrl here and re-enables selection.
                    if (this.State == HoverTarget.Normal && Control.ModifierKeys != Keys.Control)
                    {
                        this.View.SelectionEnabled = true;
                    }
                    else
                    {
                        // Kept before the switch changes State, because the sticky check below
                        // needs the mode the drag was in.
                        HoverTarget previous = this.State;
                        switch (this.State)
                        {
                            case HoverTarget.ZoomingPoint:
                                // A left release keeps point zoom active so that each further
                                // click zooms again. Only a right release leaves it.
                                if (e.Button == MouseButtons.Right)
                                {
                                    this.SetState(HoverTarget.Normal);
                                }
                                break;

                            case HoverTarget.ZoomMoving:
                                // A left release goes back to the armed move-zoom state, when the
                                // drag started from it, so the next left press can drag again;
                                // otherwise the release leaves the tool.
                                this.SetState((e.Button == MouseButtons.Left && this.zoomMoveArmed) ? HoverTarget.ZoomingMove : HoverTarget.Normal);
                                this.View.InvalidateView();
                                break;

                            case HoverTarget.DragZooming:
                            // A release that still finds ZoomingMove, such as after a right press
                            // in that mode, leaves the mode.
                            case HoverTarget.ZoomingMove:
                            case HoverTarget.ShiftPanning:
                            case HoverTarget.RightPanning:
                            case HoverTarget.Rotating:
                                this.SetState(HoverTarget.Normal);
                                this.View.InvalidateView();
                                break;
                        }
                        this.View.SelectionEnabled = false;
                        // In sticky mode, a rotate or right-pan press released within Tolerance of
                        // its press point counts as a click, so selection is turned back on for
                        // it.
                        if (this.IsSticky)
                        {
                            if (this.IsNearPress(e.Location))
                            {
                                if (previous == HoverTarget.Rotating || previous == HoverTarget.RightPanning)
                                {
                                    this.View.SelectionEnabled = true;
                                }
                            }
                        }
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
                case ViewMode.Perspective:
                    {
                        HoverTarget mapState = this.State;
                        switch (mapState)
                        {
                            // Each step needs more than Tolerance pixels of vertical travel since
                            // the last step: upward zooms in, downward zooms out. lastLocation
                            // moves only when a step fires, so slow motion still adds up.
                            case HoverTarget.DragZooming:
                                if (this.lastLocation.Y > e.Y + ViewTool.Tolerance)
                                {
                                    this.View.PerspectiveView.ZoomIn();
                                    this.View.RedrawView();
                                    this.lastLocation = e.Location;
                                }
                                else
                                {
                                    if (this.lastLocation.Y < e.Y - ViewTool.Tolerance)
                                    {
                                        this.View.PerspectiveView.ZoomOut();
                                        this.View.RedrawView();
                                        this.lastLocation = e.Location;
                                    }
                                }
                                break;
                            case HoverTarget.Rotating:
                                // No rotation happens while the pointer stays within Tolerance of
                                // the press point, so small jitter after a press does not turn the
                                // view. Beyond that, each step uses the motion since lastLocation.
                                if (!this.IsNearPress(e.Location))
                                {
                                    double side = (double)Math.Min(this.View.ClientSize.Width, this.View.ClientSize.Height);
                                    // Same scale as point zoom: motion equal to the shorter client
                                    // side is 45 degrees. For example, 20 pixels on a 600-pixel
                                    // side gives 1.5.
                                    double x = (double)(e.X - this.lastLocation.X) / side * 45.0;
                                    double y = (double)(e.Y - this.lastLocation.Y) / side * 45.0;
                                    this.View.PerspectiveView.RotateBy(x, y);
                                    this.lastLocation = e.Location;
                                    this.View.RedrawView();
                                }
                                break;
                            case HoverTarget.ZoomMoving:
                            case HoverTarget.ShiftPanning:
                            case HoverTarget.RightPanning:
                                if (!this.IsNearPress(e.Location))
                                {
                                    // Pixel motion is divided by 40 and scaled by ZoomDistance.
                                    // For example, 40 pixels to the right at a ZoomDistance of 10
                                    // pans by 10. Y is negated before PanBy, because screen Y
                                    // grows downward.
                                    double x = (double)(e.X - this.lastLocation.X) / 40.0 * this.View.PerspectiveView.ZoomDistance;
                                    double y = (double)(e.Y - this.lastLocation.Y) / 40.0 * this.View.PerspectiveView.ZoomDistance;
                                    this.View.PerspectiveView.PanBy(x, -y);
                                    this.lastLocation = e.Location;
                                    this.View.RedrawView();
                                }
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
                case ViewMode.Perspective:
                    // A negative Delta zooms out and any other value zooms in. Ctrl is checked
                    // before Shift, so Ctrl+Shift takes the large step.
                    if (e.Delta < 0)
                    {
                        if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
                        {
                            this.View.PerspectiveView.ZoomOutLarge();
                        }
                        else
                        {
                            if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
                            {
                                this.View.PerspectiveView.ZoomOutLittle();
                            }
                            else
                            {
                                this.View.PerspectiveView.ZoomOut();
                            }
                        }
                    }
                    else
                    {
                        if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
                        {
                            this.View.PerspectiveView.ZoomInLarge();
                        }
                        else
                        {
                            if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
                            {
                                this.View.PerspectiveView.ZoomInLittle();
                            }
                            else
                            {
                                this.View.PerspectiveView.ZoomIn();
                            }
                        }
                    }
                    // A single redraw after whichever zoom step was chosen.
                    this.View.RedrawView();
                    break;
            }
        }
    }

    /// <summary>
    /// An inclusive square test on each axis, not a distance test. For example, with a Tolerance of
    /// 3 and a press at (5,5), (8,2) is near and (9,5) is not.
    /// </summary>
    private bool IsNearPress(Point location)
    {
        return Math.Abs(this.pressLocation.X - location.X) <= ViewTool.Tolerance && Math.Abs(this.pressLocation.Y - location.Y) <= ViewTool.Tolerance;
    }

    /// <summary>
    /// Toggles point zoom: from any other state, including a running drag, it switches straight to
    /// ZoomingPoint, and only a second call while in that mode returns to Normal.
    /// </summary>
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
    /// Toggles move-zoom the same way. Calling it during a ZoomMoving drag sets ZoomingMove rather
    /// than Normal, because only ZoomingMove itself counts as on.
    /// </summary>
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
    /// Press point of the current perspective press, read by IsNearPress.
    /// </summary>
    private Point pressLocation;

    /// <summary>
    /// Reference point for incremental drag steps. It moves forward each time a step is applied.
    /// </summary>
    private Point lastLocation;

    /// <summary>
    /// True only when the current ZoomMoving drag began from the ZoomingMove mode.
    /// </summary>
    private bool zoomMoveArmed;
}
