[CommandEntry]
internal partial class ValidateCommand : CommandBase
{
    [CommandEntry]
    public static void RegisterValidate(RegistrationContext e) => e.Register(LookupKeys.GetString(29789), typeof(ValidateCommand));

    /// <summary>
    /// Every start prepares and then refreshes the view, with nothing checked beforehand.
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();
        Prepare();
        UpdateView();
    }
}
