/*
 * Form paired with a command: it keeps the panel's selected item index, asks the command's view to
 * redraw when that index changes, and reports panel visibility to VisibilityChanged subscribers.
 * Command must be set and must implement IExitableCommand and IAppHost, because the handlers cast
 * it directly.
 */
using System;
using System.Windows.Forms;

internal partial class ChildForm : Form, ICommandForm
{
    internal event EventHandler<ValueEventArgs<bool>> VisibilityChanged;

    public CommandBase Command { get; set; }

    private void OnCloseClick(object e, EventArgs a)
    {
        ((IExitableCommand)Command).Exit(true);
    }

    private void OnItemSelected(object e, ValueEventArgs<int> a)
    {
        selectedIndex = a.Item;
        ((IAppHost)Command).View.Redraw();
    }

    internal void ActivatePanel()
    {
        // Activation and item selection are ignored while the panel is hidden.
        if (panel.Visible)
            panel.Activate(true);
    }

    private void OnPanelVisibleChanged(object e, EventArgs a)
    {
        // Subscribers receive the original sender. Hiding the panel resets the selection to -1 and
        // redraws, so the view drops the old selection.
        VisibilityChanged?.Invoke(e, new ValueEventArgs<bool>(panel.Visible));
        if (!panel.Visible)
        {
            selectedIndex = -1;
            ((IAppHost)Command).View.Redraw();
        }
    }

    internal void SelectPanel(int e)
    {
        if (panel.Visible)
            panel.SelectItem(e);
    }

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
        base.OnFormClosed(e);
        // The panel is released before it is disposed, and only after the base close handling has
        // run.
        panel.Release();
        panel.Dispose();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            components?.Dispose();
        }

        base.Dispose(disposing);
    }
}
