/*
 * Turns mouse presses, drags and wheel turns in the plan view into zoom, rotate and pan calls on
 * View.PlanView. The constructor hooks the viewer's mouse events, and each handler does nothing
 * unless the cursor is enabled and the view is in plan mode. A press picks a HoverTarget state, a
 * move acts on that state using _mousePos as the last point that changed the view, and a release
 * drops back to Neutral or ZoomMove. _mouseDownPos anchors IsInMin, which keeps small jitter from
 * panning or rotating and decides whether a sticky click gives selection back.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

public class PanTool : ViewTool
{
  /// <summary>
  /// _mouseDownPos stays fixed from press to press and feeds only IsInMin; _mousePos moves forward
  /// after each view change, so every drag step uses the delta since the last step, not since the
  /// press.
  /// </summary>
  Point _mouseDownPos, _mousePos;
  /// <summary>
  /// True when ZoomMoveMove was entered from the ZoomMove mode and false when a sticky Ctrl press
  /// entered it; the release handler reads it to pick the next state.
  /// </summary>
  bool _zoomMoveArmed;

  public PanTool(CadViewer manipulation)
    : base(manipulation)
  {
    View.MouseDown += Manipulation_MouseDown;
    View.MouseUp += Manipulation_MouseUp;
    View.MouseMove += Manipulation_MouseMove;
    View.MouseWheel += Manipulation_MouseWheel;
  }

  /// <summary>
  /// Calling this again while in ZoomPoint turns the mode off; otherwise the state passes through
  /// Neutral first, so StateChanged fires twice, once for leaving the old mode and once for
  /// entering ZoomPoint.
  /// </summary>
  public override void ZoomPoint()
  {
    switch (State)
    {
      case HoverTarget.ZoomPoint:
        SetState(HoverTarget.Neutral);
        break;
      default:
        SetState(HoverTarget.Neutral);
        SetState(HoverTarget.ZoomPoint);
        break;
    }
  }

  public override void ZoomMove()
  {
    switch (State)
    {
      case HoverTarget.ZoomMove:
        SetState(HoverTarget.Neutral);
        break;
      default:
        SetState(HoverTarget.Neutral);
        SetState(HoverTarget.ZoomMove);
        break;
    }
  }

  /// <summary>
  /// SelectionEnabled is set true before the button switch and cleared only when the tool takes the
  /// press, so presses the tool ignores still reach selection; a sticky press in Neutral is taken
  /// with any button.
  /// </summary>
  private void Manipulation_MouseDown(object sender, MouseEventArgs e)
  {
    if (View.CursorEnabled && View.CurrentViewMode == ViewMode.Plan)
    {
      _mouseDownPos = e.Location;
      if (IsSticky && State == HoverTarget.Neutral)
      {
        View.SelectionEnabled = false;
        _ZoomActionMouseDown(e.Location, e.Button == MouseButtons.Right);
      }
      else
      {
        View.SelectionEnabled = true;
        switch (e.Button)
        {
          case MouseButtons.Left:
            if (State != HoverTarget.Neutral || (Control.ModifierKeys & Keys.Control) == Keys.Control)
            {
              _mouseDown(e.Location);
              View.SelectionEnabled = false;
            }
            break;
          case MouseButtons.Middle:
            _ZoomActionMouseDown(e.Location);
            View.SelectionEnabled = false;
            break;
          case MouseButtons.Right:
            if (State != HoverTarget.Neutral)
            {
              View.SelectionEnabled = false;
            }
            break;
          default:
            break;
        }
      }
    }
  }

  /// <summary>
  /// Shift is tested before Ctrl, so Shift+Ctrl in ZoomPoint zooms out by the normal step; any
  /// state other than ZoomPoint or ZoomMove, such as Neutral with Ctrl held, starts a drag that
  /// rotates with Shift and pans otherwise.
  /// </summary>
  private void _mouseDown(Point pt)
  {
    switch (State)
    {
      case HoverTarget.ZoomPoint:
        if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
        {
          View.ZoomOut();
        }
        else if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
        {
          View.ZoomOutLarge();
        }
        else
        {
          View.ZoomIn();
        }
        break;
      case HoverTarget.ZoomMove:
        _mousePos = pt;
        _zoomMoveArmed = true;
        SetState(HoverTarget.ZoomMoveMove);
        break;
      default:
        _mousePos = pt;
        SetState(((Control.ModifierKeys & Keys.Shift) == Keys.Shift) ?
          HoverTarget.ZoomGestureWheel : HoverTarget.ZoomGestureMove);
        break;
    }
  }

  private void Manipulation_MouseUp(object sender, MouseEventArgs e)
  {
    if (View.CursorEnabled && View.CurrentViewMode == ViewMode.Plan)
    {
      // The test is exact equality, so Ctrl together with Shift counts as no Ctrl here.
      if (State == HoverTarget.Neutral && Control.ModifierKeys != Keys.Control)
      {
        View.SelectionEnabled = true;
        return;
      }
      // The switch below resets State, so the gesture that just ended is kept for the sticky check
      // after it.
      var previous = State;
      switch (State)
      {
        // Left releases keep ZoomPoint active for further clicks; only a right release leaves it.
        case HoverTarget.ZoomPoint:
          if (e.Button == MouseButtons.Right)
          {
            SetState(HoverTarget.Neutral);
          }
          break;
        case HoverTarget.ZoomMoveMove:
          // A left release keeps move mode active for the next drag when the drag started from
          // it; otherwise the release leaves it.
          SetState(e.Button == MouseButtons.Left && _zoomMoveArmed ? HoverTarget.ZoomMove : HoverTarget.Neutral);
          View.InvalidateView();
          break;
        case HoverTarget.ZoomActionPress:
        case HoverTarget.ZoomMove:
        case HoverTarget.ZoomGestureMove:
        case HoverTarget.ZoomMotionMove:
        case HoverTarget.ZoomGestureWheel:
          SetState(HoverTarget.Neutral);
          View.InvalidateView();
          break;
        default:
          break;
      }
      // A sticky click that never left the Tolerance box after a rotate or motion-pan press hands
      // the click to selection instead of leaving it disabled.
      View.SelectionEnabled = false;
      if (IsSticky && IsInMin(e.Location)
        && (previous == HoverTarget.ZoomGestureWheel || previous == HoverTarget.ZoomMotionMove))
      {
        View.SelectionEnabled = true;
      }
    }
  }

  private void Manipulation_MouseMove(object sender, MouseEventArgs e)
  {
    if (View.CursorEnabled && View.CurrentViewMode == ViewMode.Plan)
    {
      double d1, d2;
      switch (State)
      {
        case HoverTarget.ZoomActionPress:
          // One zoom step per Tolerance pixels of vertical travel: with a last point at Y=100,
          // moving to Y=91 passes 100 > 91 + 8 and zooms in, then Y=91 becomes the new reference
          // for the next step.
          if (_mousePos.Y > e.Y + Tolerance)
          {
            View.PlanView.ZoomIn();
            View.RedrawView();
            _mousePos = e.Location;
          }
          else if (_mousePos.Y < e.Y - Tolerance)
          {
            View.PlanView.ZoomOut();
            View.RedrawView();
            _mousePos = e.Location;
          }
          break;
        case HoverTarget.ZoomGestureWheel:
          if (!IsInMin(e.Location))
          {
            // The delta is scaled by the smaller client side, so dragging across that whole side
            // gives 90: on a 600x400 client a 40-pixel move right gives d1 = 40 / 400 * 90 = 9.
            double wh = Math.Min(View.ClientSize.Width, View.ClientSize.Height);
            d1 = (e.X - _mousePos.X) / wh * 90;
            d2 = (e.Y - _mousePos.Y) / wh * 90;
            View.PlanView.RotateBy(d1, d2);
            _mousePos = e.Location;
            View.RedrawView();
          }
          break;
        case HoverTarget.ZoomMoveMove:
        case HoverTarget.ZoomGestureMove:
        case HoverTarget.ZoomMotionMove:
          if (!IsInMin(e.Location))
          {
            // Pan speed grows with the square root of the eye distance (-Translation.Z), so -100 gives a
            // rate of 10 and 50 pixels move 10 units.
            var rate = Math.Sqrt(-View.PlanView.Translation.Z);
            d1 = (e.X - _mousePos.X) / 50d * rate;
            d2 = (e.Y - _mousePos.Y) / 50d * rate;
            // Only the vertical delta is negated, because screen Y grows downward.
            View.PlanView.PanBy(d1, -d2);
            _mousePos = e.Location;
            View.RedrawView();
          }
          break;
        default:
          break;
      }
    }
  }

  /// <summary>
  /// Ctrl wins over Shift when both are held, a zero Delta counts as zoom in, and each wheel event
  /// zooms by exactly one step whatever the size of Delta.
  /// </summary>
  private void Manipulation_MouseWheel(object sender, MouseEventArgs e)
  {
    if (View.CursorEnabled && View.CurrentViewMode == ViewMode.Plan)
    {
      if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
      {
        if (e.Delta < 0)
        {
          View.PlanView.ZoomOutLarge();
        }
        else
        {
          View.PlanView.ZoomInLarge();
        }
      }
      else if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
      {
        if (e.Delta < 0)
        {
          View.PlanView.ZoomOutLittle();
        }
        else
        {
          View.PlanView.ZoomInLittle();
        }
      }
      else
      {
        if (e.Delta < 0)
        {
          View.PlanView.ZoomOut();
        }
        else
        {
          View.PlanView.ZoomIn();
        }
      }
      View.RedrawView();
    }
  }

  /// <summary>
  /// Inclusive box of plus or minus Tolerance around the press point, which is 17 by 17 pixels for
  /// a Tolerance of 8.
  /// </summary>
  private bool IsInMin(Point p)
  {
    return Math.Abs(_mouseDownPos.X - p.X) <= Tolerance &&
      Math.Abs(_mouseDownPos.Y - p.Y) <= Tolerance;
  }

  /// <summary>
  /// Shift is tested first, so it beats both the right button and Ctrl; a Ctrl press clears
  /// _zoomMoveArmed so the release returns to Neutral, not ZoomMove, and the middle button always
  /// takes the default false for r.
  /// </summary>
  private void _ZoomActionMouseDown(Point e, bool r = false)
  {
    _mousePos = e;
    if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
    {
      SetState(HoverTarget.ZoomActionPress);
      return;
    }
    if (r)
    {
      SetState(HoverTarget.ZoomMotionMove);
      return;
    }
    if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
    {
      _zoomMoveArmed = false;
      SetState(HoverTarget.ZoomMoveMove);
      return;
    }
    SetState(HoverTarget.ZoomGestureWheel);
  }
}
