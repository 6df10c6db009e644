/// <summary>
/// This class has no members.
/// </summary>
internal class PointDefaults
{
}
