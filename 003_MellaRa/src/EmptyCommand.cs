/// <summary>
/// Registers EmptyCommand, which adds no overrides, under a looked-up key.
/// </summary>
[CommandEntry]
internal class EmptyCommand : CommandBase
{
    [CommandEntry]
    public static void RegisterEmpty(RegistrationContext e)
    {
        e.Register(LookupKeys.GetString(29293), typeof(EmptyCommand));
    }
}
