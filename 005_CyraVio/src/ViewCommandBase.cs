/// <summary>
/// Command that keeps one object for its subclasses (ViewCommand reads it as a viewer).
/// </summary>
public class ViewCommandBase : Command
{
    protected object view;
}
