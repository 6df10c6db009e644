using CyraVio;

/// <summary>
/// One cross-section page: its point (X, Y, Z, Kind), its offset along the route and the
/// deviations measured on its first (left, min) and second (right, max) side with the points they
/// reach; PointSet.Rebuild reads the deviations as the first and second distance.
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
        Offset = source.Offset;
        MinDeviation = source.MinDeviation;
        MinPoint = source.MinPoint;
        MaxDeviation = source.MaxDeviation;
        MaxPoint = source.MaxPoint;
    }

    internal double X { get; set; }
    internal double Y { get; set; }
    internal double Z { get; set; }
    internal int Kind { get; set; }
    internal double Offset { get; set; }
    internal double MinDeviation { get; set; }
    internal MXY MinPoint { get; set; }
    internal double MaxDeviation { get; set; }
    internal MXY MaxPoint { get; set; }
    internal double FirstDistance => MinDeviation;
    internal double SecondDistance => MaxDeviation;
}
