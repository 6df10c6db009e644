/// <summary>
/// The layout of an area-sections file handed to PointSet.Load/Save; the callers pass null, which
/// means the one layout AreaSectionsFile writes.
/// </summary>
internal class PointFormat
{
}
