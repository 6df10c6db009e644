/*
 * Command whose only behavior is to end itself via Exit(false) when the right mouse button is
 * released, after the base handler runs.
 */
using System.Windows.Forms;

[CommandEntry]
internal class ExitOnRightClickCommand : CommandBase
{
    [CommandEntry]
    public static void RegisterExitOnRightClick(RegistrationContext e) => e.Register(LookupKeys.GetString(29594), typeof(ExitOnRightClickCommand));

    protected override void OnRButtonUp(object sender, MouseEventArgs e)
    {
        base.OnRButtonUp(sender, e);
        Exit(false);
    }
}
