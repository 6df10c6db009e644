internal partial class MainMenuCommand
{
    private MainForm mainForm;

    private PanelModeSwitch PanelMode => mainForm.ModeSwitch;

    /// <summary>
    /// Opens the main form and wires its controls: execute, cancel, the panel mode and the value.
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();
        ShowForm(() => mainForm = new MainForm());
        mainForm.ActionControl.Click += OnExecuteClick;
        mainForm.CancelControl.Click += OnCancelClick;
        PanelMode.CheckedChanged += OnModeChanged;
        mainForm.StatusChanged += OnValueChanged;
        mainForm.SetControlEnabled(PanelMode.IsChecked);
    }

    /// <summary>Executing redraws the view with the form's current value.</summary>
    private void Execute()
    {
        UpdateView();
    }
}
