/*
 * Command that starts only when PreviewItemRegistry holds at least one work point. Otherwise it
 * shows a localized warning and exits.
 */
using MellaRa.Properties;

[CommandEntry]
internal partial class PreviewLaunchCommand : CommandBase
{
    [CommandEntry]
    public static void RegisterPreviewLaunch(RegistrationContext e) => e.Register(LookupKeys.GetString(29216), typeof(PreviewLaunchCommand));

    protected override void OnStart()
    {
        base.OnStart();

        WorkPointList items = PreviewItemRegistry.Items;
        // Returning early keeps Prepare and UpdateView from running on a null or empty list.
        if (items == null || PreviewItemRegistry.Items.Count == 0)
        {
            ErrorDisplay.Warn(new[] { Resources.LocalizedText09 });
            Exit(false);
            return;
        }

        Prepare();
        UpdateView();
    }
}
