using System;
using System.Windows.Forms;
using CyraVio;

public partial class PathRecorder
{
    private readonly CommandBase _command;

    /// <summary>Readies the next pick; the command's clicks come here too (subscribed once).</summary>
    private void InitialisePickMode()
    {
        ((IAppHost)_command).InputReceived -= OnInputReceived;
        ((IAppHost)_command).InputReceived += OnInputReceived;
    }

    /// <summary>
    /// Each mouse move over the viewer to a new position adds its plan point (z 0) while the area is
    /// open, and raises Refreshed.
    /// </summary>
    private void OnExternalMouseMove(object sender, MouseEventArgs e)
    {
        MXYZ point = (MXY)((IAppHost)_command).View.View.ActiveView.ToNormalized(e.Location);
        if (IsArmed || (Points.Count > 0 && Points[Points.Count - 1] == point))
            return;
        Points.Add(point);
        _refreshedEvent?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>A left click closes the area; a right click clears it and raises Cleared.</summary>
    private void OnInputReceived(object sender, HostInputEventArgs e)
    {
        if (e.Mouse.Button == MouseButtons.Right)
        {
            Reset();
            _clearedEvent?.Invoke(this, EventArgs.Empty);
            return;
        }
        FinishAreaMouseDown(e.Mouse);
    }

    /// <summary>A picked item adds the point it was picked at.</summary>
    private void AddPointToPickArea(ItemData item)
    {
        Points.Add(item.Position);
        _refreshedEvent?.Invoke(this, EventArgs.Empty);
    }
}
