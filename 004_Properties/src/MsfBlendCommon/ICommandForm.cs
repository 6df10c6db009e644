namespace MsfBlendCommon.Command
{
    /// <summary>
    /// A form opened by a command. The forms write OnStart in three shapes (bool, void, none), so
    /// only Command is in the interface; ComponentRef calls a form's OnStart where it has one.
    /// </summary>
    public interface ICommandForm
    {
        CommandBase Command { get; set; }
    }
}
