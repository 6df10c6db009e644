using CyraVio;

/// <summary>
/// Straight line from Start to End. Edge gives the two ends as a Box3D, Min
/// the start and Max the end, for the renderers.
/// </summary>
public class LineShape : Geometry
{
    private readonly Box3D edge = new Box3D();

    public LineShape(double x1, double y1, double x2, double y2)
        : this(new Point3D(x1, y1, 0.0), new Point3D(x2, y2, 0.0))
    {
    }

    public LineShape(double x1, double y1, double z1, double x2, double y2, double z2)
        : this(new Point3D(x1, y1, z1), new Point3D(x2, y2, z2))
    {
    }

    public LineShape(in Point2D start, in Point2D end)
        : this((Point3D)start, (Point3D)end)
    {
    }

    public LineShape(in Point3D start, in Point3D end)
    {
        this.edge.Min = start;
        this.edge.Max = end;
    }

    public LineShape(Box3D line)
        : this(line.Min, line.Max)
    {
    }

    public Point3D Start { get { return this.edge.Min; } set { this.edge.Min = value; } }

    public Point3D End { get { return this.edge.Max; } set { this.edge.Max = value; } }

    public Point3D StartPoint => this.Start;

    public Point3D EndPoint => this.End;

    internal Point3D kkv => this.Start;

    internal Point3D kkw => this.End;

    /// <summary>The line's own box: changes to it move the line.</summary>
    public Box3D Edge => this.edge;

    public override void CheckMinMax(Bounds3D minmax, Matrix4 matrix)
    {
        Point3D start = matrix.TransformPoint3D(this.Start);
        Point3D end = matrix.TransformPoint3D(this.End);
        minmax.IncludePoint(ref start);
        minmax.IncludePoint(ref end);
    }

    public override Geometry Clone(Matrix4 matrix)
    {
        return new LineShape(matrix.TransformPoint3D(this.Start), matrix.TransformPoint3D(this.End));
    }

    public override void Transform(Matrix4 matrix)
    {
        this.Start = matrix.TransformPoint3D(this.Start);
        this.End = matrix.TransformPoint3D(this.End);
    }

    public override string ToString()
    {
        return Formatter.PropertiesToString(this);
    }
}
