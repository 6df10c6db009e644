/// <summary>
/// What the route layer asks of its route (005's Document) under the names it uses: the steps that
/// build a route from its waypoints (labels) are ClearDerived (path), ClearLinks (stations) and
/// Refresh (cross lines).
/// </summary>
internal static class RouteDocument
{
    /// <summary>Builds the path, the stations and the cross lines again from the waypoints.</summary>
    internal static void Rebuild(this Document route)
    {
        route.ClearDerived();
        route.ClearLinks();
        route.Refresh();
    }

    /// <summary>Drops what was built from the waypoints; the waypoints and settings stay.</summary>
    internal static void ClearResults(this Document route)
    {
        route.Contours.Clear();
        route.Arcs.Clear();
        route.Index.Clear();
        route.Segments.Clear();
    }

    /// <summary>Drops the cross lines (the legs) of the stations.</summary>
    internal static void Deselect(this Document route)
    {
        route.Segments.Clear();
    }

    /// <summary>Takes every station of the path again, each with its standard cross line.</summary>
    internal static void SelectAll(this Document route)
    {
        route.ClearLinks();
        route.Refresh();
    }

    /// <summary>The height of the route at station index (Document.GetLength).</summary>
    internal static double GetLegValue(this Document route, int index)
    {
        return route.GetLength(index);
    }
}
