/*
 * Registers the command type under a key from the string table; it adds nothing else to its base.
 */
using MsfCommon;

[CommandEntry]
internal class CancelCommand : CommandBase
{
    [CommandEntry]
    public static void Register(RegistrationContext user)
    {
        user.SelectElements(LookupKeys.GetString(29423), typeof(CancelCommand));
    }
}
