/// <summary>
/// Registers DetailsCommand under the string LookupKeys.GetString returns.
/// </summary>
[CommandEntry]
internal class DetailsCommand : CommandBase
{
    [CommandEntry]
    public static void RegisterDetails(RegistrationContext e) => e.Register(LookupKeys.GetString(29609), typeof(DetailsCommand));
}
