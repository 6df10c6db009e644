/*
 * A command form registered through a ComponentRef wrapper. The registry must hold a reference
 * cloud before it can start. OnStart acts as the gate: it shows an error and returns false when
 * there is none, and returns true otherwise. The Command property stores whatever owning command
 * the caller assigns.
 */
using MellaRa.Properties;
using MsfCommon;
using System.Windows.Forms;

[CommandEntry]
internal partial class LicenseCheckForm : Form, ICommandForm
{
    private CommandBase command;

    public LicenseCheckForm()
    {
        InitializeComponent();
    }

    public CommandBase Command
    {
        get => this.command;
        set => this.command = value;
    }

    [CommandEntry]
    public static void Register(RegistrationContext user)
    {
        user.SelectElements(LookupKeys.GetString(30380), typeof(ComponentRef<LicenseCheckForm>));
    }

    public bool OnStart()
    {
        PointCloudLayer layer = SnapshotRegistry.GetReferenceCloud();
        // The check runs each time OnStart is called, so a cloud registered after the form was
        // built is still found.
        if (layer == null)
        {
            ErrorDisplay.ShowError(Resources.LocalizedText55);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Only frees designer components when called from Dispose, not from a finalizer.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
            components.Dispose();
        base.Dispose(disposing);
    }
}
