/*
 * Command that creates a PathRecorder from itself and a localized text on start, and ends itself
 * through Exit(false) once the recorder raises Cleared.
 */
using System;
using MellaRa.Properties;

[CommandEntry]
internal partial class ExitOnDialogCommand : CommandBase
{
    [CommandEntry]
    public static void RegisterExitOnDialog(RegistrationContext e) => e.Register(LookupKeys.GetString(29274), typeof(ExitOnDialogCommand));

    protected override void OnStart()
    {
        base.OnStart();
        recorder = new PathRecorder(this, Resources.LocalizedText01);
        recorder.Cleared += OnRecorderCleared;
        recorder.Refreshed += OnRecorderRefreshed;
    }

    /// <summary>
    /// Clearing the recorder is this command's exit path.
    /// </summary>
    private void OnRecorderCleared(object e, EventArgs a)
    {
        Exit(false);
    }
}
