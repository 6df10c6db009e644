/*
 * Handles mouse input in the 2-D view, offering point zoom, rectangle zoom and drag panning on
 * View.TwoDView, and draws the rubber-band rectangle in the viewer's Paint event. The mouse
 * handlers act only when the cursor is enabled and the view is in TwoD mode. Panning stores the
 * press point and the view center at the press, and every move recomputes the center from that
 * anchor instead of adding per-move deltas. Wheel zoom shifts the center so the point under the
 * cursor stays put, and ApplyZoomRect finishes a rectangle and returns to Neutral.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using CyraVio;

public class RectZoomTool : ViewTool
{
  /// <summary>
  /// _mouseDownPos is the press point, the first rectangle corner and the moving reference for
  /// ZoomActionPress steps; _mousePos is the opposite rectangle corner or the latest pan point.
  /// </summary>
  Point _mouseDownPos, _mousePos;
  /// <summary>
  /// View center captured at the press; panning offsets from it.
  /// </summary>
  Point2D _mouseDownMxy;

  public RectZoomTool(CadViewer manipulation) : base(manipulation)
  {
    manipulation.Paint += Manipulation_Paint;
    manipulation.MouseDown += Manipulation_MouseDown;
    manipulation.MouseUp += Manipulation_MouseUp;
    manipulation.MouseMove += Manipulation_MouseMove;
    manipulation.MouseWheel += Manipulation_MouseWheel;
  }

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

  /// <summary>
  /// Both ZoomRect and ZoomRectClip lead to Neutral, so calling this during a rectangle drag
  /// cancels the drag.
  /// </summary>
  public override void ZoomRect()
  {
    switch (State)
    {
      case HoverTarget.ZoomRect:
        SetState(HoverTarget.Neutral);
        break;
      case HoverTarget.ZoomRectClip:
        SetState(HoverTarget.Neutral);
        break;
      default:
        SetState(HoverTarget.Neutral);
        SetState(HoverTarget.ZoomRect);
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
  /// The rectangle is drawn as four lines through both corners, so it works whichever way the drag
  /// goes; the smoothing mode is put back so later drawing on the same Graphics is unchanged.
  /// </summary>
  private void Manipulation_Paint(object sender, PaintEventArgs e)
  {
    var oldsmoth = e.Graphics.SmoothingMode;
    e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
    if (State == HoverTarget.ZoomRectClip)
    {
      e.Graphics.DrawLine(Theme.ThickPen, _mouseDownPos.X, _mouseDownPos.Y, _mousePos.X, _mouseDownPos.Y);
      e.Graphics.DrawLine(Theme.ThickPen, _mousePos.X, _mouseDownPos.Y, _mousePos.X, _mousePos.Y);
      e.Graphics.DrawLine(Theme.ThickPen, _mousePos.X, _mousePos.Y, _mouseDownPos.X, _mousePos.Y);
      e.Graphics.DrawLine(Theme.ThickPen, _mouseDownPos.X, _mousePos.Y, _mouseDownPos.X, _mouseDownPos.Y);
    }
    e.Graphics.SmoothingMode = oldsmoth;
  }

  private void Manipulation_MouseDown(object sender, MouseEventArgs e)
  {
    if (View.CursorEnabled && View.CurrentViewMode == ViewMode.TwoD)
    {
      if (IsSticky && State == HoverTarget.Neutral)
      {
        View.SelectionEnabled = false;
        _ZoomActionMouseDown(e.Location);
      }
      else
      {
        View.SelectionEnabled = true;
        switch (e.Button)
        {
          case MouseButtons.Left:
            if (State != HoverTarget.Neutral
              || (Control.ModifierKeys & Keys.Control) == Keys.Control)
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
  /// In ZoomPoint the clicked point first becomes the view center and the zoom then happens about
  /// it; in ZoomRect the first click sets both corners and starts the clip, and a second click
  /// while clipping finishes the zoom, so a rectangle can be made by two clicks as well as by a
  /// drag.
  /// </summary>
  private void _mouseDown(Point pt)
  {
    switch (State)
    {
      case HoverTarget.ZoomPoint:
        Point2D pointCenter = (Point2D)View.TwoDView.ToNormalized(pt);
        View.TwoDView.SetCenter(ref pointCenter);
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
      case HoverTarget.ZoomRect:
        _mouseDownPos = _mousePos = pt;
        SetState(HoverTarget.ZoomRectClip);
        break;
      case HoverTarget.ZoomRectClip:
        _mousePos = pt;
        ApplyZoomRect();
        break;
      case HoverTarget.ZoomMove:
        _mouseDownPos = pt;
        _mouseDownMxy = View.TwoDView.Center;
        SetState(HoverTarget.ZoomMoveMove);
        break;
      default:
        _mouseDownPos = pt;
        _mouseDownMxy = View.TwoDView.Center;
        SetState(HoverTarget.ZoomGestureMove);
        break;
    }
  }

  private void Manipulation_MouseUp(object sender, MouseEventArgs e)
  {
    if (View.CursorEnabled && View.CurrentViewMode == ViewMode.TwoD)
    {
      if (State == HoverTarget.Neutral && Control.ModifierKeys != Keys.Control)
      {
        View.SelectionEnabled = true;
        return;
      }
      switch (State)
      {
        case HoverTarget.ZoomPoint:
        case HoverTarget.ZoomRect:
          if (e.Button == MouseButtons.Right)
          {
            SetState(HoverTarget.Neutral);
          }
          break;
        // A left release beyond Tolerance finishes a dragged rectangle; a release inside it keeps
        // the clip open for a second click; any other button drops back to ZoomRect and repaints
        // to erase the rectangle.
        case HoverTarget.ZoomRectClip:
          if (e.Button == MouseButtons.Left)
          {
            if (!IsInMin(e.Location))
            {
              _mousePos = e.Location;
              ApplyZoomRect();
            }
          }
          else
          {
            SetState(HoverTarget.ZoomRect);
            View.InvalidateCanvas();
          }
          break;
        case HoverTarget.ZoomMoveMove:
          // A click in move mode without real movement recenters on the press point, and the mode
          // stays ZoomMove for the next drag either way.
          if (IsInMin(e.Location))
          {
            Point2D center = (Point2D)View.TwoDView.ToNormalized(_mouseDownPos);
            View.TwoDView.SetCenter(ref center);
          }
          SetState(HoverTarget.ZoomMove);
          View.InvalidateView();
          break;
        case HoverTarget.ZoomActionPress:
        case HoverTarget.ZoomMove:
        case HoverTarget.ZoomGestureMove:
          SetState(HoverTarget.Neutral);
          View.InvalidateView();
          // A sticky click that stayed inside the Tolerance box returns before the last line,
          // leaving selection enabled.
          if (IsSticky && IsInMin(e.Location))
          {
            View.SelectionEnabled = true;
            return;
          }
          break;
        default:
          break;
      }
      View.SelectionEnabled = false;
    }
  }

  private void Manipulation_MouseMove(object sender, MouseEventArgs e)
  {
    if (View.CursorEnabled && View.CurrentViewMode == ViewMode.TwoD)
    {
      switch (State)
      {
        case HoverTarget.ZoomRectClip:
          _mousePos = e.Location;
          View.InvalidateCanvas();
          break;
        case HoverTarget.ZoomActionPress:
          // Same stepping as a vertical zoom drag, but _mouseDownPos is moved forward as the
          // reference after each step, which also shifts the IsInMin box.
          if (_mouseDownPos.Y > e.Y + Tolerance)
          {
            View.TwoDView.ZoomIn();
            View.RedrawView();
            _mouseDownPos = e.Location;
          }
          else if (_mouseDownPos.Y < e.Y - Tolerance)
          {
            View.TwoDView.ZoomOut();
            View.RedrawView();
            _mouseDownPos = e.Location;
          }
          break;
        case HoverTarget.ZoomMoveMove:
        case HoverTarget.ZoomGestureMove:
          if (!IsInMin(e.Location))
          {
            _mousePos = e.Location;
            // New center is the press center plus the normalized press point minus the normalized
            // current point: center (0,0), press at (0.2,0.1) and cursor at (0.5,0.1) give
            // (-0.3,0), so the content follows the cursor.
            Point3D moved = (Point3D)_mouseDownMxy;
            moved += View.TwoDView.ToNormalized(_mouseDownPos);
            moved -= View.TwoDView.ToNormalized(_mousePos);
            Point2D center = (Point2D)moved;
            View.TwoDView.SetCenter(ref center);
            View.RedrawView();
          }
          break;
        default:
          break;
      }
    }
  }

  private void Manipulation_MouseWheel(object sender, MouseEventArgs e)
  {
    if (View.CursorEnabled && View.CurrentViewMode == ViewMode.TwoD)
    {
      // pt2 is where the cursor maps before the zoom and mxcell2 the center then; after the zoom
      // the center moves by pt3 - pt2, for example center (10,10), pt2 (12,10) and pt3 (11,10)
      // give (11,10).
      Point2D pt2 = (Point2D)View.ActiveView.ToNormalized(e.Location);
      Point2D mxcell2 = View.TwoDView.Center;
      if (e.Delta < 0)
      {
        // Ctrl is tested before Shift in both directions, and a zero Delta zooms in.
        if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
        {
          View.TwoDView.ZoomOutLarge();
        }
        else if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
        {
          View.TwoDView.ZoomOutLittle();
        }
        else
        {
          View.TwoDView.ZoomOut();
        }
      }
      else
      {
        if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
        {
          View.TwoDView.ZoomInLarge();
        }
        else if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
        {
          View.TwoDView.ZoomInLittle();
        }
        else
        {
          View.TwoDView.ZoomIn();
        }
      }
      // With the cursor outside the client area the zoom stays about the current center.
      if (View.ClientRectangle.Contains(e.Location))
      {
        Point2D pt3 = (Point2D)View.ActiveView.ToNormalized(e.Location);
        Point2D center = mxcell2 - (pt3 - pt2);
        View.TwoDView.SetCenter(ref center);
      }
      View.RedrawView();
    }
  }

  void _ZoomActionMouseDown(Point e)
  {
    _mouseDownPos = e;
    _mouseDownMxy = View.TwoDView.Center;
    // Shift starts a vertical zoom drag, and any other sticky or middle press starts a pan; this
    // tool has no rotate gesture.
    SetState(((Control.ModifierKeys & Keys.Shift) == Keys.Shift) ?
      HoverTarget.ZoomActionPress : HoverTarget.ZoomGestureMove);
  }

  /// <summary>
  /// Rectangle zoom is one-shot: the state returns to Neutral, so ZoomRect must be called again for
  /// the next rectangle.
  /// </summary>
  void ApplyZoomRect()
  {
    View.TwoDView.ZoomRect(_mouseDownPos, _mousePos);
    SetState(HoverTarget.Neutral);
    View.InvalidateView();
  }

  /// <summary>
  /// Inclusive box of plus or minus Tolerance around _mouseDownPos.
  /// </summary>
  bool IsInMin(Point p)
  {
    return Math.Abs(_mouseDownPos.X - p.X) <= Tolerance &&
      Math.Abs(_mouseDownPos.Y - p.Y) <= Tolerance;
  }

}
