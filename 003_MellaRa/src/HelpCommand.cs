/// <summary>
/// Registration only; all behaviour comes from CommandBase.
/// </summary>
[CommandEntry]
internal class HelpCommand : CommandBase
{
    [CommandEntry]
    public static void RegisterHelp(RegistrationContext e) => e.Register(LookupKeys.GetString(29572), typeof(HelpCommand));
}
