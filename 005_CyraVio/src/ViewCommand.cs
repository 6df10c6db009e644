/// <summary>
/// Exposes the base view as a CadViewer, and the getter returns null when the view is of another
/// type.
/// </summary>
public class ViewCommand : ViewCommandBase
{
	public CadViewer View { get { return this.view as CadViewer; } set { this.view = value; } }
}
