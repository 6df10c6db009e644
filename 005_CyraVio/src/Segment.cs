/// <summary>
/// Two points with a caller-supplied length that is not computed from them.
/// </summary>
public struct Segment
{
    Point2D start;

    Point2D end;

    double length;

    public Segment(Point2D start, Point2D end, double length)
    {
        this.start = start;
        this.end = end;
        this.length = length;
    }
}
