/*
 * A command form that needs both a point-cloud layer and a reference cloud before it opens. The
 * layer is fetched once in the constructor, and OnStart shows an error and returns false if either
 * is missing. The OK button applies the layer's source lines when it has them, or default lines
 * otherwise. A failed apply ends the command with Exit(false); a successful one shows a message
 * and ends it with Exit(true). GetPointStyle maps a kind number to a style.
 */
using MellaRa.Properties;
using MsfCommon;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

[CommandEntry]
internal partial class StartupCheckForm : Form, ICommandForm
{
    private PointCloudLayer pointCloud;
    private CommandBase command;

    public StartupCheckForm()
    {
        InitializeComponent();
        // The layer is captured at construction, so a point cloud registered later is not seen by
        // this form.
        pointCloud = SnapshotRegistry.GetPointCloud();
    }

    public CommandBase Command
    {
        get => this.command;
        set => this.command = value;
    }

    [CommandEntry]
    public static void Register(RegistrationContext user)
    {
        user.SelectElements(LookupKeys.GetString(30106), typeof(ComponentRef<StartupCheckForm>));
    }

    public bool OnStart()
    {
        // Both conditions are checked together, and either one missing gives the same error.
        if (pointCloud == null || SnapshotRegistry.GetReferenceCloud() == null)
        {
            ErrorDisplay.ShowError(Resources.LocalizedText31);
            return false;
        }
        return true;
    }

    private void btnOK_Click(object sender, EventArgs e)
    {
        IReadOnlyCollection<string> lines = this.pointCloud.SourceLines;
        // A null SourceLines selects the default lines, while an empty but non-null list still
        // goes through ApplySourceLines.
        bool done = lines != null ? ApplySourceLines(this.pointCloud.SourceLines) : ApplyDefaultLines();
        if (!done)
        {
            Command.Exit(false);
            return;
        }
        ErrorDisplay.ShowInfo(Resources.LocalizedText29);
        Command.Exit(true);
    }

    private PointStyle GetPointStyle(int kind)
    {
        // Kind 1 gives a long dash and kind 2 a sparse pattern with three flags. Every other
        // value, including 0, gives the default style.
        switch (kind)
        {
            case 1:
                return new PointStyle(LinePattern.LongDash);
            case 2:
                return new PointStyle(false, true, true, LinePattern.Sparse);
            default:
                return PointStyle.Default;
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
            components.Dispose();
        base.Dispose(disposing);
    }

    /// <summary>
    /// A plain holder for one dialog entry's caption, description, size and tag.
    /// </summary>
    private class DialogItem
    {
        internal string Caption { get; set; }
        internal string Description { get; set; }
        internal int Width { get; set; }
        internal int Height { get; set; }
        internal ItemTag Tag { get; set; }
    }
}
