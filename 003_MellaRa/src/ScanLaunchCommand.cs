/*
 * Command that starts only when ScanItemRegistry has work points, showing a warning and exiting
 * otherwise, and then prepares and refreshes its view.
 */
using MellaRa.Properties;

[CommandEntry]
internal partial class ScanLaunchCommand : CommandBase
{
    [CommandEntry]
    public static void RegisterScanLaunch(RegistrationContext e) => e.Register(LookupKeys.GetString(29245), typeof(ScanLaunchCommand));

    protected override void OnStart()
    {
        base.OnStart();

        WorkPointList items = ScanItemRegistry.Items;
        // A null list and an empty list are treated the same way; both stop startup.
        if (items == null || ScanItemRegistry.Items.Count == 0)
        {
            ErrorDisplay.Warn(new[] { Resources.LocalizedText09 });
            Exit(false);
            return;
        }

        Prepare();
        UpdateView();
    }
}
