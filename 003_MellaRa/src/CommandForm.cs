/*
 * Form implementing MsfIForm that registers as ComponentRef<CommandForm> under a looked-up key,
 * holds its owning command and disposes its designer components when disposed.
 */
using System.Windows.Forms;
using MsfCommon;
using CyraVio;

[CommandEntry]
internal partial class CommandForm : Form, MsfIForm
{
    public CommandBase Command { get; set; }

    [CommandEntry]
    public static void RegisterCommandForm(RegistrationContext e)
    {
        e.Register(LookupKeys.GetString(29512), typeof(ComponentRef<CommandForm>));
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
