[CommandEntry]
internal partial class StartupTasksCommand : CommandBase
{
    [CommandEntry]
    public static void RegisterStartupTasks(RegistrationContext e) => e.Register(LookupKeys.GetString(30141), typeof(StartupTasksCommand));

    /// <summary>
    /// Runs Prepare and then UpdateView on every start; no item registry is checked first.
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();
        Prepare();
        UpdateView();
    }
}
