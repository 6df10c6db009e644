/*
 * Command that hosts a ChildForm: it draws that form during the override paint pass, passes one
 * named message on to the form's panel, and ends itself on right-click.
 */
using System.Windows.Forms;

[CommandEntry]
internal partial class ChildCommand : CommandBase
{
    [CommandEntry]
    public static void RegisterChild(RegistrationContext e) => e.Register(LookupKeys.GetString(5508), typeof(ChildCommand));

    protected override void OnRButtonUp(object sender, MouseEventArgs e)
    {
        base.OnRButtonUp(sender, e);
        Exit(false);
    }

    protected override void OnOverride(object sender, DrawEventArgs e)
    {
        base.OnOverride(sender, e);

        // While childForm is null, drawing is skipped.
        childForm?.Draw(e);
    }

    protected override bool OnMessage(string messageName, object param)
    {
        // Returning true marks the message as handled; every other message name returns false.
        if (messageName == LookupKeys.GetString(5530))
        {
            childForm.ActivatePanel();
            return true;
        }

        return false;
    }

    private Form CreateChildForm()
    {
        return new ChildForm(targets);
    }
}
