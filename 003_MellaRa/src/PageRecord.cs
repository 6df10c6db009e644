using CyraVio;

/// <summary>
/// One cross-section of a route: the route point (X, Y, Z, Kind) and the clearances found on its
/// left and right. The left clearance is the first distance and the right one the second, as
/// PointSet.Rebuild reads them.
/// </summary>
internal class PageRecord
{
    internal PageRecord()
    {
    }

    internal PageRecord(PageRecord source)
    {
        X = source.X;
        Y = source.Y;
        Z = source.Z;
        Kind = source.Kind;
        LeftDistance = source.LeftDistance;
        LeftX = source.LeftX;
        LeftY = source.LeftY;
        RightDistance = source.RightDistance;
        RightX = source.RightX;
        RightY = source.RightY;
    }

    internal double X { get; set; }
    internal double Y { get; set; }
    internal double Z { get; set; }
    internal int Kind { get; set; }
    internal double LeftDistance { get; set; }
    internal double LeftX { get; set; }
    internal double LeftY { get; set; }
    internal double RightDistance { get; set; }
    internal double RightX { get; set; }
    internal double RightY { get; set; }
    internal double FirstDistance => LeftDistance;
    internal double SecondDistance => RightDistance;
}
