using System.Windows.Forms;

/// <summary>
/// Stand-in for the viewer's navigation-device hook: CadViewer offers it every window message and
/// takes the mouse events it raises. No such device is served here, so it takes no message and
/// raises no event; the viewer's own mouse handling is untouched.
/// </summary>
public class MouseNavigator
{
    private readonly CadViewer view;

    public MouseNavigator(CadViewer view)
    {
        this.view = view;
    }

    public event MouseEventHandler MouseDown;

    public event MouseEventHandler MouseUp;

    public event MouseEventHandler MouseMove;

    public bool IsEnabled { get; set; }

    /// <summary>True when the message was handled and the base window procedure is to be skipped.</summary>
    public bool ProcessWindowMessage(ref Message m)
    {
        return false;
    }
}
