/*
 * Command that paints its cache panel during the override draw pass, shows the panel's details for
 * one named message and ends itself on right-click.
 */
using System.Windows.Forms;

[CommandEntry]
internal partial class ExportCommand : CommandBase
{
    [CommandEntry]
    public static void RegisterExport(RegistrationContext e) => e.Register(LookupKeys.GetString(7173), typeof(ExportCommand));

    protected override void OnRButtonUp(object sender, MouseEventArgs e)
    {
        base.OnRButtonUp(sender, e);
        Exit(false);
    }

    protected override void OnOverride(object sender, DrawEventArgs e)
    {
        base.OnOverride(sender, e);

        // While cachePanel is null, drawing is skipped.
        cachePanel?.Draw(e);
    }

    protected override bool OnMessage(string messageName, object param)
    {
        if (messageName == LookupKeys.GetString(5530))
        {
            // Returns true to mark the message as handled; every other name returns false.
            cachePanel.ShowDetails();
            return true;
        }

        return false;
    }
}
