/*
 * On start, creates a threshold recorder with no start point (MXYZ.NaN) and connects its two
 * events to the command. A reset ends the command with Exit(false), and a change runs Process2.
 */
using MellaRa.Properties;
using MsfCommon;
using CyraVio;
using System;

[CommandEntry]
internal partial class LauncherCommand : CommandBase
{
    private ThresholdRecorder connect06;

    [CommandEntry]
    public static void Register(RegistrationContext user)
    {
        user.SelectElements(LookupKeys.GetString(29819), typeof(LauncherCommand));
    }

    protected override void OnStart()
    {
        base.OnStart();
        // The handlers are attached right after construction, so no recorder event can fire before
        // the command is listening.
        connect06 = new ThresholdRecorder(this, Resources.LocalizedText01, ref MXYZ.NaN, 2);
        connect06.Reset += new EventHandler(this.Old_Process);
        connect06.Changed += new EventHandler(this.Applied_Estimate);
    }
    private void Old_Process(object sender, EventArgs e)
    {
        // Exit(false) is the result this code also gives on failed or cancelled runs, as in the
        // form handlers.
        Exit(false);
    }
    private void Applied_Estimate(object sender, EventArgs e)
    {
        Process2();
    }
}
