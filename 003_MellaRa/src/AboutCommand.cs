/// <summary>
/// Registers AboutCommand under the string LookupKeys.GetString returns.
/// </summary>
[CommandEntry]
internal class AboutCommand : CommandBase
{
    [CommandEntry]
    public static void RegisterAbout(RegistrationContext e) => e.Register(LookupKeys.GetString(29590), typeof(AboutCommand));
}
