using System;
using System.Windows.Forms;
using CyraVio;

public partial class ThresholdRecorder
{
    private readonly CommandBase _command;

    /// <summary>
    /// Readies the next pick: while the threshold has not fired, mouse moves add points. The
    /// command's clicks come here too (subscribed once).
    /// </summary>
    private void InitialisePickMode()
    {
        _pendingPick = !IsTriggered;
        ((IAppHost)_command).InputReceived -= OnInputReceived;
        ((IAppHost)_command).InputReceived += OnInputReceived;
    }

    /// <summary>
    /// Each mouse move over the viewer to a new position adds its plan point (z 0) while a pick is
    /// pending and raises Changed.
    /// </summary>
    private void OnExternalMouseMove(object sender, MouseEventArgs e)
    {
        MXYZ point = (MXY)((IAppHost)_command).View.View.ActiveView.ToNormalized(e.Location);
        if (!_pendingPick || (Points.Count > 0 && Points[Points.Count - 1] == point))
            return;
        Points.Add(point);
        _changedEvent?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// A left click triggers once enough points are in; a right click clears them and raises Reset.
    /// </summary>
    private void OnInputReceived(object sender, HostInputEventArgs e)
    {
        if (e.Mouse.Button == MouseButtons.Right)
        {
            ClearPoints();
            _resetEvent?.Invoke(this, EventArgs.Empty);
            return;
        }
        AddMousePositionToNewStream(e.Mouse);
    }
}
