using CyraVio;

/// <summary>
/// One cross-section page: its point (X, Y, Z, Kind) and the distances measured on its first
/// (left) and second (right) side, as PointSet.Rebuild reads them.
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
        FirstDistance = source.FirstDistance;
        SecondDistance = source.SecondDistance;
    }

    internal double X { get; set; }
    internal double Y { get; set; }
    internal double Z { get; set; }
    internal int Kind { get; set; }
    internal double FirstDistance { get; set; }
    internal double SecondDistance { get; set; }
}
