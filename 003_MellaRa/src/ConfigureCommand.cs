/*
 * Registers the command type under a key from the string table and adds no other behavior.
 */
using MsfCommon;

[CommandEntry]
internal class ConfigureCommand : CommandBase
{
    [CommandEntry]
    public static void Register(RegistrationContext user)
    {
        user.SelectElements(LookupKeys.GetString(30094), typeof(ConfigureCommand));
    }
}
