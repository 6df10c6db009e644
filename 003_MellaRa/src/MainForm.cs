/*
 * Command form that lets its command enable or disable the action control and re-raises a status
 * event with itself as the sender. OnStart does nothing.
 */
using System;
using System.Windows.Forms;

internal partial class MainForm : Form, ICommandForm
{
    public MainForm()
    {
        InitializeComponent();
    }

    internal event EventHandler StatusChanged;

    public CommandBase Command { get; set; }

    public void OnStart() { }

    internal void SetControlEnabled(bool e)
    {
        actionControl.Enabled = e;
    }

    /// <summary>
    /// Pairs a primary panel reference with a secondary one.
    /// </summary>
    private class MainFormState
    {
        internal PrimaryPanelRef Primary { get; set; }
        internal SecondaryPanelRef Secondary { get; set; }
    }

    /// <summary>
    /// The original sender is replaced by this form; the event args are passed through unchanged.
    /// </summary>
    private void RaiseStatusChanged(object e, EventArgs a)
    {
        StatusChanged?.Invoke(this, a);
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
