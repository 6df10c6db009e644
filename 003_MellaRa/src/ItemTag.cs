/// <summary>
/// The tag a startup-check dialog item carries; the form reads nothing from it.
/// </summary>
internal class ItemTag
{
}
