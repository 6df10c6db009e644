[CommandEntry]
internal partial class ReportCommand : CommandBase
{
    [CommandEntry]
    public static void RegisterReport(RegistrationContext e) => e.Register(LookupKeys.GetString(30124), typeof(ReportCommand));

    /// <summary>
    /// Prepares and refreshes the view on every start, without first checking any item registry.
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();
        Prepare();
        UpdateView();
    }
}
