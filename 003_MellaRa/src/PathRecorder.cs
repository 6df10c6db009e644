/*
 * Records a closed path of 3D points picked on a map. Points gather in Points, and a left click
 * once there are more than two points closes the path: it appends a copy of the first point, sets
 * IsArmed and raises Completed. The constructor subscribes to the host's external mouse moves
 * through the command cast to IAppHost. Most state changes end with a forced map refresh and a
 * call to InitialisePickMode. Completed, Cleared and Refreshed all store subscribers with the same
 * compare-and-swap loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CyraVio;

public partial class PathRecorder
{
    private readonly String _bathyPickType;
    /// <summary>
    /// Cleared each time a picked item reaches AddPointToPickArea.
    /// </summary>
    private bool _fromTrueCentre;
    private bool _fromCurrentMouseLocation;
    private bool _useWidths;
    private bool _enableWarDraw;
    private EventHandler _completedEvent;
    private EventHandler _clearedEvent;
    private EventHandler _refreshedEvent;
    /// <summary>
    /// Set once the path is closed. While it is set, clicks neither close the path again nor
    /// refresh the map.
    /// </summary>
    private bool _isArmed;
    /// <summary>
    /// Points returns this same list rather than a copy, so callers' changes affect the recorded
    /// path directly.
    /// </summary>
    private readonly List<MXYZ> _points;

    public PathRecorder(CommandBase command, string bathyPickType)
    {
        _points = new List<MXYZ>();
        _command = command;
        _bathyPickType = bathyPickType;
        InitialisePickMode();
        ((IAppHost)command).ExternalMouseMove += OnExternalMouseMove;
    }

    public bool IsArmed
    {
        get { return _isArmed; }
        private set { _isArmed = value; }
    }

    public List<MXYZ> Points
    {
        get { return _points; }
    }

    public event EventHandler Completed
    {
        add
        {
            EventHandler localHandler = _completedEvent;
            EventHandler waterCompletedHandler;

            // Retries until the delegate read before the swap is still the one in the field, so
            // concurrent subscriptions are not lost.
            do
            {
                waterCompletedHandler = localHandler;
                localHandler = System.Threading.Interlocked.CompareExchange(ref _completedEvent, (EventHandler)Delegate.Combine(waterCompletedHandler, value), waterCompletedHandler);
            }
            while (localHandler != waterCompletedHandler);
        }
        remove
        {
            EventHandler localHandler = _completedEvent;
            EventHandler waterCompletedHandler;

            do
            {
                waterCompletedHandler = localHandler;
                localHandler = System.Threading.Interlocked.CompareExchange(ref _completedEvent, (EventHandler)Delegate.Remove(waterCompletedHandler, value), waterCompletedHandler);
            }
            while (localHandler != waterCompletedHandler);
        }
    }

    public event EventHandler Cleared
    {
        add
        {
            EventHandler localHandler = _clearedEvent;
            EventHandler clearedHandler;

            do
            {
                clearedHandler = localHandler;
                localHandler = System.Threading.Interlocked.CompareExchange(ref _clearedEvent, (EventHandler)Delegate.Combine(clearedHandler, value), clearedHandler);
            }
            while (localHandler != clearedHandler);
        }
        remove
        {
            EventHandler localHandler = _clearedEvent;
            EventHandler clearedHandler;

            do
            {
                clearedHandler = localHandler;
                localHandler = System.Threading.Interlocked.CompareExchange(ref _clearedEvent, (EventHandler)Delegate.Remove(clearedHandler, value), clearedHandler);
            }
            while (localHandler != clearedHandler);
        }
    }

    public event EventHandler Refreshed
    {
        add
        {
            EventHandler localHandler = _refreshedEvent;
            EventHandler drawHandler;

            do
            {
                drawHandler = localHandler;
                localHandler = System.Threading.Interlocked.CompareExchange(ref _refreshedEvent, (EventHandler)Delegate.Combine(drawHandler, value), drawHandler);
            }
            while (localHandler != drawHandler);
        }
        remove
        {
            EventHandler localHandler = _refreshedEvent;
            EventHandler drawHandler;

            do
            {
                drawHandler = localHandler;
                localHandler = System.Threading.Interlocked.CompareExchange(ref _refreshedEvent, (EventHandler)Delegate.Remove(drawHandler, value), drawHandler);
            }
            while (localHandler != drawHandler);
        }
    }

    public void Reset()
    {
        List<MXYZ> areaPoints = Points;

        areaPoints.Clear();
        IsArmed = false;
        // IsArmed false lets the next qualifying click close a new path. _useWidths is also
        // cleared here.
        _useWidths = false;

        InitialisePickMode();
    }

    public void SetTracking(bool enable, bool useCurrrentMouseLocation = false)
    {
        PathRecorder waterPickerArea = this;

        waterPickerArea._enableWarDraw = enable;
        _fromCurrentMouseLocation = useCurrrentMouseLocation;
        ((IAppHost)_command).Map.ForceMapRefresh();
        InitialisePickMode();
    }

    /// <summary>
    /// Returns false only for non-left buttons. Every left click counts as handled, even when the
    /// path is already armed or has too few points. Example: with 3 points, CheckFinishArea appends
    /// the first point, making 4, and raises Completed.
    /// </summary>
    private bool FinishAreaMouseDown(MouseEventArgs e)
    {
        MouseButtons chk = e.Button;

        const MouseButtons left = MouseButtons.Left;

        if (chk != left)
            return false;

        bool pickAreaCompleted = IsArmed;

        if (pickAreaCompleted)
            return true;

        // Two or fewer points cannot enclose an area, so the click is consumed without closing.
        if (Points.Count <= 2)
            return true;

        CheckFinishArea();

        return true;
    }

    /// <summary>
    /// Returns true, after refreshing the map, only while the path is open and holds at least one
    /// point; otherwise the click is left unhandled.
    /// </summary>
    private bool AddPointPositionMouseDown()
    {
        bool pickAreaCompleted = IsArmed;

        if (pickAreaCompleted)
            return false;

        if (Points.Count <= 0)
            return false;

        ((IAppHost)_command).Map.ForceMapRefresh();

        return true;
    }

    private void AddPointToPickArea(ValueEventArgs<ItemData> e)
    {
        _fromTrueCentre = false;

        {
            // A null item restarts pick mode instead of adding a point. The cast to object makes
            // this a reference test that bypasses any == overload on ItemData.
            if ((object) e.Item == null)
                InitialisePickMode();
            else
                AddPointToPickArea(e.Item);
        }
    }

    private void CheckFinishArea()
    {
        // Enforces the three-point minimum on its own, independently of the caller's check.
        if (Points.Count < 3)
            return;

        List<MXYZ> areaPoints = Points;
        MXYZ xyz = areaPoints.First();

        // Repeats the first point at the end, so the list's first and last entries match and the
        // ring is closed.
        areaPoints.Add(xyz);
        IsArmed = true;
        FinalisePickArea();
    }

    private void FinalisePickArea()
    {
        // The delegate is copied before the test, so the invocation uses the same delegate that
        // passed the null check.
        EventHandler areaCompletedChkEvent = _completedEvent;

        if (areaCompletedChkEvent != null)
        {
            EventArgs args = EventArgs.Empty;

            areaCompletedChkEvent(this, args);
        }

        ((IAppHost)_command).Map.ForceMapRefresh();
        InitialisePickMode();
    }
}
