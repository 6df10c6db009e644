/*
 * Command that opens an InputDialog and runs Apply either when the dialog raises Accepted or when
 * the user left-clicks after a point has been selected.
 */
using System;
using System.Windows.Forms;

[CommandEntry]
internal partial class DialogCommand : CommandBase
{
    [CommandEntry]
    public static void RegisterDialog(RegistrationContext e) => e.Register(LookupKeys.GetString(5545), typeof(DialogCommand));

    protected override void OnStart()
    {
        base.OnStart();
        OpenForm(() => new InputDialog());
        // SubForm must be an InputDialog; otherwise the cast yields null and the next line throws.
        inputDialog = SubForm as InputDialog;
        inputDialog.Accepted += OnDialogAccepted;
        inputDialog.Enabled = false;
        UpdateView();
    }

    protected override void OnLButtonUp(object sender, MouseEventArgs e)
    {
        base.OnLButtonUp(sender, e);
        // With no selection (-1), the click only picks a point and returns. A later click applies
        // and refreshes the view.
        if (selectedIndex == -1)
        {
            SelectPoint(e.Location);
            return;
        }

        Apply();
        UpdateView();
    }

    private void OnDialogAccepted(object e, EventArgs a)
    {
        Apply();
    }
}
