using CyraVio;

/// <summary>
/// A text of a drawing: the geometry wrapper of a MapLabel (Annotation), which holds the position,
/// size, angle and alignment and works out the corners.
/// </summary>
public class TextShape : Geometry
{
    private readonly MapLabel annotation;

    public TextShape(double x, double y, double z, string text, double height, double width, TextAlignment vAlign = TextAlignment.BottomRight, double rotation = 0.0, double fromLeft = 1.0, ViewFlags mask = null)
    {
        this.annotation = new MapLabel(x, y, z, text, width, height, vAlign, rotation, fromLeft, mask);
    }

    public TextShape(double x, double y, string text, double height, double width, TextAlignment vAlign = TextAlignment.BottomRight, double rotation = 0.0, double fromLeft = 1.0, ViewFlags mask = null)
        : this(x, y, 0.0, text, height, width, vAlign, rotation, fromLeft, mask)
    {
    }

    public TextShape(in Point2D p, string text, double height, double width, TextAlignment vAlign = TextAlignment.BottomRight, double rotation = 0.0, double fromLeft = 1.0, ViewFlags mask = null)
        : this(p.X, p.Y, 0.0, text, height, width, vAlign, rotation, fromLeft, mask)
    {
    }

    public TextShape(in Point3D p, string text, double height, double width, TextAlignment vAlign = TextAlignment.BottomRight, double rotation = 0.0, double fromLeft = 1.0, ViewFlags mask = null)
        : this(p.X, p.Y, p.Z, text, height, width, vAlign, rotation, fromLeft, mask)
    {
    }

    private TextShape(MapLabel annotation)
    {
        this.annotation = annotation;
    }

    public MapLabel Annotation => this.annotation;

    public Point3D Position => this.annotation.Location;

    public string Text => this.annotation.Text;

    public double Height => this.annotation.Height;

    public double Width => this.annotation.Width;

    public TextAlignment Alignment => this.annotation.Alignment;

    public MAngle Angle => this.annotation.Rotation;

    public double Spacing => this.annotation.Scale;

    public ViewFlags Font => this.annotation.Style;

    internal Point3D klk => this.Position;

    internal string kll => this.Text;

    internal double kln => this.Height;

    internal MAngle klo => this.Angle;

    internal TextAlignment klq => this.Alignment;

    public Point3D[] GetCorners()
    {
        return this.annotation.ComputeCorners();
    }

    public override void CheckMinMax(Bounds3D minmax, Matrix4 matrix)
    {
        foreach (Point3D corner in this.GetCorners())
        {
            Point3D point = matrix.TransformPoint3D(corner);
            minmax.IncludePoint(ref point);
        }
    }

    public override Geometry Clone(Matrix4 matrix)
    {
        var copy = new TextShape(new MapLabel(this.annotation));
        copy.Transform(matrix);
        return copy;
    }

    /// <summary>Moves the insertion point; size and angle stay.</summary>
    public override void Transform(Matrix4 matrix)
    {
        this.annotation.Location = matrix.TransformPoint3D(this.annotation.Location);
    }

    public override string ToString()
    {
        return Formatter.PropertiesToString(this);
    }
}
