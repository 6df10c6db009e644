/*
 * Turns mouse input on a CadViewer in its three-dimensional view mode into orbit-view navigation:
 * rotating, tilting, panning, moving the center and zooming. Every handler acts only while the
 * view's cursor is enabled and its mode is ViewMode.Three. A press picks a hover state, through
 * BeginPrimaryAction for the left button and through BeginDrag for sticky or middle-button drags.
 * Moves then act on that state, and the release either resets it or, after a click that stayed
 * inside the tolerance box, recenters the view or re-enables selection. The press point, the
 * reference point and the center at drag start are shared across the handlers, so a drag depends
 * on a press having run first.
 */
#region Using Directives

using System;
using System.Drawing;
using System.Windows.Forms;

using CyraVio;

#endregion

public class MouseNavigationController : ViewTool
{
    #region Var

    /// <summary>
    /// Point of the latest press in the 3D mode; IsWithinTolerance measures against it to tell a
    /// click from a drag.
    /// </summary>
    private Point mouseDownLocation;
    /// <summary>
    /// Reference point whose meaning depends on the state: for Move and Pan it stays the fixed
    /// press anchor, while Rotate and ZoomY move it forward after each applied step.
    /// </summary>
    private Point lastLocation;
    private Point currentLocation;
    /// <summary>
    /// Orbit center captured when a drag starts; Move and Pan offsets are always added to this
    /// value and never to the current center.
    /// </summary>
    private Point2D startCenter;
    /// <summary>
    /// Set when a Move drag was started from the ZoomMove mode, so that the release returns to
    /// ZoomMove instead of None.
    /// </summary>
    private bool zoomMoveArmed;

    #endregion

    /// <summary>
    /// The controller subscribes to its own view's mouse events here, so it has no effect until it
    /// is constructed.
    /// </summary>
    public MouseNavigationController(CadViewer view)
      : base(view)
    {
        View.MouseDown += new MouseEventHandler(
            OnMouseDown);
        View.MouseUp += new MouseEventHandler(
            OnMouseUp);
        View.MouseMove += new MouseEventHandler(
            OnMouseMove);
        View.MouseWheel += new MouseEventHandler(
            OnMouseWheel);
    }

    #region Overrides

    /// <summary>
    /// Toggles the point-zoom mode: a second call while in Point returns to None. Otherwise the
    /// state passes through None before Point is set.
    /// </summary>
    public override void ZoomPoint()
    {
        switch (State)
        {
            case HoverTarget.Point:
                SetState(
                    HoverTarget.None);
                break;

            default:
                SetState(
                    HoverTarget.None);
                SetState(
                    HoverTarget.Point);
                break;
        }
    }

    /// <summary>
    /// Toggles the ZoomMove mode the same way ZoomPoint toggles Point.
    /// </summary>
    public override void ZoomMove()
    {
        switch (State)
        {
            case HoverTarget.ZoomMove:
                SetState(
                    HoverTarget.None);
                break;

            default:
                SetState(
                    HoverTarget.None);
                SetState(
                    HoverTarget.ZoomMove);
                break;
        }
    }

    #endregion

    #region Events

    /// <summary>
    /// Decides what a press starts. Sticky mode with no active state turns any button into a drag,
    /// with the right button meaning Pan. Otherwise the left button starts an action only with an
    /// active state or Ctrl held, and the middle button always drags. Selection is switched off
    /// whenever navigation takes the press.
    /// </summary>
    private void OnMouseDown(
      object sender,
      MouseEventArgs args)
    {
        if (View.CursorEnabled)
        {
            switch (View.CurrentViewMode)
            {
                case ViewMode.Three:
                    mouseDownLocation = args.Location;

                    if (IsSticky &&
                        State == HoverTarget.None)
                    {
                        View.SelectionEnabled = false;
                        BeginDrag(
                            args.Location,
                            args.Button == MouseButtons.Right);
                        return;
                    }

                    switch (args.Button)
                    {
                        case MouseButtons.Left:
                            // With no active state and no Ctrl, a left press is left to selection
                            // and the state does not change.
                            if (State != HoverTarget.None ||
                                (Control.ModifierKeys &
                                 Keys.Control) == Keys.Control)
                            {
                                BeginPrimaryAction(
                                    args.Location);
                                View.SelectionEnabled = false;
                            }
                            break;

                        case MouseButtons.Middle:
                            BeginDrag(
                                args.Location,
                                false);
                            View.SelectionEnabled = false;
                            break;

                        // A right press only blocks selection here; leaving the Point or Zoom
                        // modes happens on the release.
                        case MouseButtons.Right:
                            if (State != HoverTarget.None)
                            {
                                View.SelectionEnabled = false;
                            }
                            break;
                    }
                    break;
            }
        }
    }

    #region Sub Methods

    /// <summary>
    /// Starts a left-button action from the current state.
    /// </summary>
    private void BeginPrimaryAction(
      Point point)
    {
        switch (State)
        {
            case HoverTarget.Point:
                // In Point mode the clicked spot becomes the new center before zooming, so each
                // further click zooms around the point under the cursor. The state stays Point for
                // the next click.
                Point3D target = View.OrbitView.ToNormalized(
                    point);
                Point2D center = (Point2D)target;
                View.OrbitView.SetCenter(
                    ref center);

                // Shift is checked before Ctrl, so Shift+Ctrl zooms out by the normal step.
                if ((Control.ModifierKeys &
                     Keys.Shift) == Keys.Shift)
                {
                    View.ZoomOut();
                }
                else if (
                    (Control.ModifierKeys &
                     Keys.Control) == Keys.Control)
                {
                    View.ZoomOutLarge();
                }
                else
                {
                    View.ZoomIn();
                }
                break;

            // ZoomMove becomes a Move drag anchored at the press point with the current center;
            // the armed flag brings the mode back after release.
            case HoverTarget.ZoomMove:
                lastLocation = point;
                startCenter = View.OrbitView.Center;
                zoomMoveArmed = true;
                SetState(
                    HoverTarget.Move);
                break;

            // Any other state starts a fresh Move when Shift is held and a Rotate otherwise,
            // including when Ctrl with no active state led here.
            default:
                lastLocation = point;
                zoomMoveArmed = false;
                SetState((Control.ModifierKeys &
                          Keys.Shift) == Keys.Shift
                        ? HoverTarget.Move
                        : HoverTarget.Rotate);
                break;
        }
    }

    /// <summary>
    /// Records the anchor and start center and then picks the drag state by priority: Shift gives
    /// ZoomY, then the right button gives Pan, then Ctrl gives Move, and anything else gives
    /// Rotate.
    /// </summary>
    private void BeginDrag(
      Point point,
      bool rightButton)
    {
        lastLocation = point;
        startCenter = View.OrbitView.Center;
        zoomMoveArmed = false;

        #region State

        if ((Control.ModifierKeys &
             Keys.Shift) == Keys.Shift)
        {
            SetState(
                HoverTarget.ZoomY);
            return;
        }

        if (rightButton)
        {
            SetState(
                HoverTarget.Pan);
            return;
        }

        if ((Control.ModifierKeys &
             Keys.Control) == Keys.Control)
        {
            SetState(
                HoverTarget.Move);
            return;
        }

        SetState(
            HoverTarget.Rotate);

        #endregion
    }

    #endregion

    /// <summary>
    /// Ends a press. With no active state and any modifier set other than Ctrl alone, selection is
    /// simply re-enabled. Otherwise the state is resolved and selection is switched off, except for
    /// sticky clicks.
    /// </summary>
    private void OnMouseUp(
      object sender,
      MouseEventArgs args)
    {
        if (View.CursorEnabled)
        {
            switch (View.CurrentViewMode)
            {
                case ViewMode.Three:
                    // The comparison is against the whole modifier set, so Ctrl+Shift counts as
                    // not Control here.
                    if (State == HoverTarget.None &&
                        Control.ModifierKeys !=
                        Keys.Control)
                    {
                        View.SelectionEnabled = true;
                        return;
                    }

                    // Kept because the switch below changes State, and the sticky check needs the
                    // state the drag had.
                    HoverTarget previousState = State;

                    #region State

                    switch (State)
                    {
                        // Point and Zoom survive a left release and end only on a right release.
                        case HoverTarget.Point:
                        case HoverTarget.Zoom:
                            if (args.Button ==
                                MouseButtons.Right)
                            {
                                SetState(
                                    HoverTarget.None);
                            }
                            break;

                        case HoverTarget.Move:
                        case HoverTarget.ZoomX:
                            // A release inside the tolerance box means the Move was a click, so
                            // the view recenters on the press point held in lastLocation.
                            if (IsWithinTolerance(
                                    args.Location))
                            {
                                Point3D target =
                                    View.OrbitView.ToNormalized(
                                        lastLocation);
                                Point2D center = (Point2D)target;
                                View.OrbitView.SetCenter(
                                    ref center);
                            }
                            // An armed Move goes back to ZoomMove, so that mode stays active
                            // across repeated drags; all other cases return to None.
                            SetState(
                                State == HoverTarget.Move && zoomMoveArmed
                                    ? HoverTarget.ZoomMove
                                    : HoverTarget.None);
                            View.InvalidateView();
                            break;

                        case HoverTarget.ZoomY:
                        case HoverTarget.ZoomMove:
                        case HoverTarget.Pan:
                        case HoverTarget.Rotate:
                            SetState(
                                HoverTarget.None);
                            View.InvalidateView();
                            break;
                    }

                    #endregion

                    View.SelectionEnabled = false;

                    // In sticky mode, a Pan or Rotate that never left the tolerance box is treated
                    // as a plain click, and selection is enabled again.
                    if (!IsSticky)
                    {
                        break;
                    }

                    if (IsWithinTolerance(args.Location))
                    {
                        switch (previousState)
                        {
                            case HoverTarget.Pan:
                            case HoverTarget.Rotate:
                                View.SelectionEnabled =
                                    true;
                                break;

                            default:
                                break;
                        }
                    }
                    break;
            }
        }
    }

    private void OnMouseMove(
      object sender,
      MouseEventArgs args)
    {
        if (View.CursorEnabled)
        {
            switch (View.CurrentViewMode)
            {
                case ViewMode.Three:
                    switch (State)
                    {
                        #region ZoomY

                        // Vertical drag zooms one step each time the cursor has moved more than
                        // Tolerance pixels past the last step. Upward zooms in and downward zooms
                        // out, and the reference point then moves to the cursor.
                        case HoverTarget.ZoomY:
                            if (lastLocation.Y >
                                args.Y +
                                ViewTool.Tolerance)
                            {
                                View.OrbitView.ZoomIn();
                                View.RedrawView();
                                lastLocation =
                                    args.Location;
                                return;
                            }
                            else
                            {
                                if (
                                    lastLocation.Y <
                                    args.Y -
                                    ViewTool.Tolerance)
                                {
                                    View.OrbitView.ZoomOut();
                                    View.RedrawView();
                                    lastLocation =
                                        args.Location;
                                    return;
                                }
                            }
                            break;

                        #endregion

                        #region Move

                        case HoverTarget.Move:
                        case HoverTarget.Pan:
                            if (!IsWithinTolerance(
                                    args.Location))
                            {
                                currentLocation =
                                    args.Location;
                                // The new center is the start center plus the normalized offset
                                // from the press anchor to the cursor, with the sign reversed.
                                // Because it is computed from fixed values on every move, no drift
                                // builds up over many events.
                                Point3D target =
                                    (Point3D)startCenter +
                                    View.OrbitView.ToNormalized(
                                        lastLocation) -
                                    View.OrbitView.ToNormalized(
                                        currentLocation);
                                Point2D center = (Point2D)target;
                                View.OrbitView.SetCenter(
                                    ref center);
                                View.RedrawView();
                            }
                            break;

                        #endregion

                        #region Rotate

                        case HoverTarget.Rotate:
                            {
                                // The check is against the press point, not lastLocation, so
                                // rotation also pauses whenever the cursor comes back near where
                                // the press began.
                                if (IsWithinTolerance(args.Location))
                                {
                                    break;
                                }

                                // Horizontal motion equal to the shorter client side turns the
                                // view by 90, and vertical motion over that side gives tilt as a
                                // plain fraction. In an 800×600 client, size is 600, so 60 pixels
                                // right gives rotation 9 and 30 pixels down gives tilt 0.05.
                                double size =
                                    Math.Min(
                                        View.ClientSize.Width,
                                        View.ClientSize.Height);
                                double rotation =
                                    (args.X -
                                     lastLocation.X) /
                                    size *
                                    90;
                                double tilt =
                                    (args.Y -
                                     lastLocation.Y) / size;
                                View.OrbitView.AdjustRotationAndTilt(
                                    rotation,
                                    tilt);

                                // Moving the reference point makes each rotation step incremental
                                // from the previous event.
                                lastLocation =
                                    args.Location;

                                View.RedrawView();
                            }
                            break;

                        #endregion
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Each wheel notch zooms the orbit view once: a negative delta zooms out and a zero or
    /// positive delta zooms in. Ctrl picks the large step and Shift the little one; Ctrl is checked
    /// first, so Ctrl+Shift gives the large step.
    /// </summary>
    private void OnMouseWheel(
      object sender,
      MouseEventArgs args)
    {
        if (View.CursorEnabled)
        {
            switch (View.CurrentViewMode)
            {
                case ViewMode.Three:
                    if (args.Delta < 0)
                    {
                        if ((Control.ModifierKeys &
                             Keys.Control) ==
                            Keys.Control)
                        {
                            View.OrbitView.ZoomOutLarge();
                        }
                        else if ((Control.ModifierKeys &
                                  Keys.Shift) ==
                                 Keys.Shift)
                        {
                            View.OrbitView.ZoomOutLittle();
                        }
                        else
                        {
                            View.OrbitView.ZoomOut();
                        }
                    }
                    else if ((Control.ModifierKeys &
                              Keys.Control) ==
                             Keys.Control)
                    {
                        View.OrbitView.ZoomInLarge();
                    }
                    else if ((Control.ModifierKeys &
                              Keys.Shift) ==
                             Keys.Shift)
                    {
                        View.OrbitView.ZoomInLittle();
                    }
                    else
                    {
                        View.OrbitView.ZoomIn();
                    }
                    View.RedrawView();
                    break;
            }
        }
    }

    #endregion

    /// <summary>
    /// The tolerance area is a square around the press point, inclusive on both axes, and not a
    /// circle.
    /// </summary>
    private bool IsWithinTolerance(
      Point point)
    {
        return Math.Abs(
                   mouseDownLocation.X -
                   point.X) <=
                 ViewTool.Tolerance &&
               Math.Abs(
                   mouseDownLocation.Y -
                   point.Y) <=
                 ViewTool.Tolerance;
    }
}
