/// <summary>
/// Three Point3D vertices, with a method that reorders them by the sign of their 2D turn.
/// </summary>
public struct VertexTriangle
{
    Point3D psp1, psp2, psp3;

    public Point3D First
    {
        get { return psp1; }
        set { psp1 = value; }
    }

    public Point3D Second
    {
        get { return psp2; }
        set { psp2 = value; }
    }

    public Point3D Third
    {
        get
        {
            return this.psp3;
        }
        set
        {
            this.psp3 = value;
        }
    }

    public void SortVertices()
    {
        // Local 2D copies are passed by ref to TurnSign, so it cannot alter the stored vertices.
        Point2D sarf = (Point2D)First;
        Point2D second = (Point2D)Second;
        Point2D third = (Point2D)Third;
        // Only a result of -1 swaps Second and Third, reversing their cyclic order. When called on
        // a copy, such as TrianglePair.First, the swap changes only that copy.
        if (PlanarGeometry.TurnSign(ref sarf, ref second, ref third) == -1)
        {
            Point3D tmp = Third;
            Third = Second;
            Second = tmp;
        }
    }
}
