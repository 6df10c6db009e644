/// <summary>
/// A vertex of the half-edge mesh, shared by reference between the edges that start at it.
/// </summary>
public class Point2
{
    public double TmX;

    public double TmY;

    public Point2(double x, double y)
    {
        TmX = x;
        TmY = y;
    }

    public override string ToString() => $"{TmX},{TmY}";
}
