/*
 * Command that will not start without registered work points. After that, each left-click either
 * sets or confirms a reference point, depending on the current action, and the view is refreshed.
 */
using System;
using System.Windows.Forms;
using MellaRa.Properties;

[CommandEntry]
internal partial class LaunchGuard : CommandBase
{
    [CommandEntry]
    public static void RegisterLaunchGuard(RegistrationContext e)
    {
        e.Register(LookupKeys.GetString(29432), typeof(LaunchGuard));
    }

    protected override void OnStart()
    {
        base.OnStart();

        WorkPointList items = ItemRegistry.Items;
        // A null or empty list shows a warning, exits and returns before Prepare can run.
        if (items == null || ItemRegistry.Items.Count == 0)
        {
            ErrorDisplay.Warn(new[] { Resources.LocalizedText09 });
            Exit(false);
            return;
        }

        Prepare();
        UpdateView();
    }

    protected override void OnLButtonUp(object sender, MouseEventArgs e)
    {
        base.OnLButtonUp(sender, e);

        switch (action)
        {
            case ClickAction.SetRefPoint:
                SetReferencePoint(e.Location);
                break;

            case ClickAction.ConfirmRefPoint:
                ConfirmReferencePoint();
                break;

            // Any other action value throws, so UpdateView is not reached.
            default: throw new ArgumentOutOfRangeException();
        }

        UpdateView();
    }
}
