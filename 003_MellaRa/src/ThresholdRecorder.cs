/*
 * Records 3D points picked on a map and raises Triggered when a left click comes with at least a
 * threshold number of points, given at construction and 2 by default. An optional initial centre
 * position lets mouse-down handling refresh the map before any point exists. After triggering,
 * IsTriggered blocks further triggers until ClearPoints. The constructor hooks the host's external
 * mouse moves through the command cast to IAppHost. Triggered, Reset and Changed each store
 * subscribers with a compare-and-swap retry loop.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CyraVio;

public partial class ThresholdRecorder
{
    private readonly string _bathyPickType;
    /// <summary>
    /// When this is not NaN, AddPointPositionMouseDown accepts clicks even while Points is empty.
    /// </summary>
    private readonly MXYZ _initialCentrePosition;
    /// <summary>
    /// Trigger threshold. With the default 2, a left click with 1 point is ignored, and a click
    /// with 2 points raises Triggered.
    /// </summary>
    private readonly int _pointsAddedToNewStream;
    private bool _fromCurrentMouseLocation;
    private bool _enableDraw;
    private bool _pendingPick;
    private EventHandler _triggeredEvent;
    private EventHandler _resetEvent;
    private EventHandler _changedEvent;
    private bool _isTriggered;
    private readonly System.Collections.Generic.List<MXYZ> _scanPosition;

    /// <summary>
    /// u is the initial centre and t the trigger threshold. A t of 0 or less lets the first left
    /// click trigger with no points at all, since 0 &lt; 0 is false.
    /// </summary>
    public ThresholdRecorder(CommandBase command, string bathyPickType, in MXYZ u, int t = 2)
    {
        _scanPosition = new System.Collections.Generic.List<MXYZ>();
        _command = command;
        _bathyPickType = bathyPickType;
        _initialCentrePosition = u;
        _pointsAddedToNewStream = t;
        InitialisePickMode();
        ((IAppHost)command).ExternalMouseMove += OnExternalMouseMove;
    }

    public bool IsTriggered
    {
        get { return _isTriggered; }
        private set { _isTriggered = value; }
    }

    public System.Collections.Generic.List<MXYZ> Points
    {
        get { return _scanPosition; }
    }

    public event EventHandler Triggered
    {
        add
        {
            EventHandler localHandler = _triggeredEvent;
            EventHandler dataChangedHandler;

            do
            {
                dataChangedHandler = localHandler;
                // Retries the combine until the field still holds the delegate it was built from,
                // so concurrent subscriptions are not lost.
                localHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref _triggeredEvent, (EventHandler)Delegate.Combine(dataChangedHandler, value), dataChangedHandler);
            }
            while (localHandler != dataChangedHandler);
        }
        remove
        {
            EventHandler localHandler = _triggeredEvent;
            EventHandler dataChangedEventHandler;

            do
            {
                dataChangedEventHandler = localHandler;
                localHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref _triggeredEvent, (EventHandler)Delegate.Remove(dataChangedEventHandler, value), dataChangedEventHandler);
            }
            while (localHandler != dataChangedEventHandler);
        }
    }

    public event EventHandler Reset
    {
        add
        {
            EventHandler localHandler = _resetEvent;
            EventHandler filterCompletedEventHandler;

            do
            {
                filterCompletedEventHandler = localHandler;
                localHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref _resetEvent, (EventHandler)Delegate.Combine(filterCompletedEventHandler, value), filterCompletedEventHandler);
            }
            while (localHandler != filterCompletedEventHandler);
        }
        remove
        {
            EventHandler localHandler = _resetEvent;
            EventHandler filterCompletedHandler;

            do
            {
                filterCompletedHandler = localHandler;
                localHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref _resetEvent, (EventHandler)Delegate.Remove(filterCompletedHandler, value), filterCompletedHandler);
            }
            while (localHandler != filterCompletedHandler);
        }
    }

    public event EventHandler Changed
    {
        add
        {
            EventHandler localHandler = _changedEvent;
            EventHandler drawInvalidatedHandler;

            do
            {
                drawInvalidatedHandler = localHandler;
                localHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref _changedEvent, (EventHandler)Delegate.Combine(drawInvalidatedHandler, value), drawInvalidatedHandler);
            }
            while (localHandler != drawInvalidatedHandler);
        }
        remove
        {
            EventHandler localHandler = _changedEvent;
            EventHandler drawInvalidatedHandler;

            do
            {
                drawInvalidatedHandler = localHandler;
                localHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref _changedEvent, (EventHandler)Delegate.Remove(drawInvalidatedHandler, value), drawInvalidatedHandler);
            }
            while (localHandler != drawInvalidatedHandler);
        }
    }

    public void ClearPoints()
    {
        System.Collections.Generic.List<MXYZ> scanPositions = Points;

        scanPositions.Clear();
        // Clearing IsTriggered allows the next click that reaches the threshold to trigger again.
        IsTriggered = false;

        InitialisePickMode();
    }

    internal void SetTracking(bool enable, bool useCurrentMouseLocation = false)
    {
        ThresholdRecorder bathyPickerArea = this;

        bathyPickerArea._enableDraw = enable;
        _fromCurrentMouseLocation = useCurrentMouseLocation;
        ((IAppHost)_command).Map.ForceMapRefresh();
        InitialisePickMode();
    }

    /// <summary>
    /// Returns false for non-left buttons, after triggering, or below the threshold. Only a click
    /// that reaches CheckTrigger is reported as handled.
    /// </summary>
    private bool AddMousePositionToNewStream(MouseEventArgs e)
    {
        MouseButtons chk = e.Button;
        MouseButtons leftMouseButton = MouseButtons.Left;

        if (chk != leftMouseButton)
            return false;

        bool triggered = IsTriggered;

        if (triggered)
            return false;

        if (Points.Count < _pointsAddedToNewStream)
            return false;

        CheckTrigger();

        return true;
    }

    private bool AddPointPositionMouseDown()
    {
        bool pickAreaCompleted = IsTriggered;

        if (pickAreaCompleted)
            return false;

        // Both conditions must hold to refuse the click, so an empty list is accepted when a
        // centre position was supplied.
        if (Points.Count <= 0 && _initialCentrePosition.IsNaN)
            return false;

        ((IAppHost)_command).Map.ForceMapRefresh();

        return true;
    }

    private void CheckTrigger()
    {
        // Checks the threshold again, independently of the caller.
        if (Points.Count < _pointsAddedToNewStream)
            return;

        // Set before Triggered is raised, so handlers already see IsTriggered true and later
        // clicks return early.
        IsTriggered = true;

        EventHandler handler = _triggeredEvent;

        if (handler != null)
            handler(this, EventArgs.Empty);

        ((IAppHost)_command).Map.ForceMapRefresh();
        InitialisePickMode();
    }

    /// <summary>
    /// Raises Triggered, refreshes and re-initialises pick mode without checking the threshold or
    /// setting IsTriggered.
    /// </summary>
    private void DrawNewStream()
    {
        EventHandler dataChng = _triggeredEvent;

        if (dataChng != null)
        {
            EventArgs args = EventArgs.Empty;

            dataChng(this, args);
        }

        ((IAppHost)_command).Map.ForceMapRefresh();
        InitialisePickMode();
    }
}
