/*
 * Command wired to form events. The execute button and any value change both run Execute, cancel
 * exits, and PanelMode's checked state turns the main form's action control on or off.
 */
using System;

[CommandEntry]
internal partial class MainMenuCommand : CommandBase
{
    [CommandEntry]
    public static void RegisterMainMenu(RegistrationContext e) => e.Register(LookupKeys.GetString(5205), typeof(MainMenuCommand));

    private void OnExecuteClick(object e, EventArgs a)
    {
        Execute();
    }

    private void OnCancelClick(object e, EventArgs a)
    {
        Exit(false);
    }

    private void OnModeChanged(object e, EventArgs a)
    {
        mainForm.SetControlEnabled(PanelMode.IsChecked);
    }

    /// <summary>
    /// Every value change executes at once, without waiting for a click.
    /// </summary>
    private void OnValueChanged(object e, EventArgs a)
    {
        Execute();
    }
}
