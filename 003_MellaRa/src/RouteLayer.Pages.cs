using System.Collections.Generic;
using CyraVio;

/// <summary>
/// The route layer as the measurement the export lists: one page a station and the water area's
/// trails beside them.
/// </summary>
internal partial class RouteLayer
{
    /// <summary>
    /// One page a station of the route: the station point with the route's height there and its
    /// offset along the route, and its cross line's left clearance and point as the min deviation,
    /// the right ones as the max; a station without a cross line has zero deviations at the station
    /// point.
    /// </summary>
    internal List<PageRecord> Pages
    {
        get
        {
            var pages = new List<PageRecord>();
            if (this.RouteData == null)
                return pages;
            for (int i = 0; i < this.RouteOptions.Count; i++)
            {
                Vertex station = this.RouteOptions[i];
                var page = new PageRecord { X = station.X, Y = station.Y, Z = this.GetRouteValue(i), Kind = (int)station.Kind, Offset = station.Offset, MinPoint = station.Location, MaxPoint = station.Location };
                if (i < this.RouteLegs.Count)
                {
                    Edge leg = this.RouteLegs[i];
                    page.MinDeviation = leg.Thickness;
                    page.MinPoint = leg.Start;
                    page.MaxDeviation = leg.Bulge;
                    page.MaxPoint = leg.End;
                }
                pages.Add(page);
            }
            return pages;
        }
    }

    /// <summary>The water area's trails, one a page; an empty set until an area is loaded or set.</summary>
    internal PointSet Trails => this.WaterArea ??= new PointSet();
}
