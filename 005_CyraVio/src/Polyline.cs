/*
 * Extends the point list with a closed flag and a color, and overrides bounds, cloning and
 * transforming so each point is moved by the matrix. Clone returns a Polyline that keeps the flag
 * and color, which the point-list version would drop.
 */
using System.Collections.Generic;
using System.Drawing;
using CyraVio;

/// <summary>
/// Sketch POLYLINE.
/// </summary>
public class Polyline : PointList
{
    private bool _closed;

    private Color _color;

    /// <summary>
    /// Starts open, with no points and the default Color value.
    /// </summary>
    public Polyline()
        : base()
    {
    }

    /// <summary>
    /// Copies only the points of the given list; closed stays false and color stays at its default.
    /// </summary>
    public Polyline(PointList sketchpoints)
        : base(sketchpoints)
    {
    }

    public Polyline(IEnumerable<Point3D> points)
        : base(points)
    {
    }

    public Polyline(IEnumerable<Point3D> points, bool closed, Color color)
        : base(points)
    {
        this._closed = closed;
        this._color = color;
    }

    public bool IsClosed
    {
        get
        {
            return this._closed;
        }
        set
        {
            this._closed = value;
        }
    }

    public Color Color
    {
        get
        {
            return this._color;
        }
        set
        {
            this._color = value;
        }
    }

    public override void CheckMinMax(Bounds3D minmax, Matrix4 matrix)
    {
        foreach (Point3D point in this.Points)
        {
            Point3D transformed = matrix.TransformPoint3D(point);
            minmax.IncludePoint(ref transformed);
        }
    }

    public override Geometry Clone(Matrix4 matrix)
    {
        var newpoints = new Point3D[this.Points.Count];
        for (int i = 0; i < this.Points.Count; ++i)
        {
            newpoints[i] = matrix.TransformPoint3D(this.Points[i]);
        }
        return new Polyline(newpoints, this._closed, this._color);
    }

    public override void Transform(Matrix4 matrix)
    {
        // Writes each transformed point back into the list that Points returns, so any caller
        // holding that list sees the change.
        for (int i = 0; i < this.Points.Count; ++i)
        {
            this.Points[i] = matrix.TransformPoint3D(this.Points[i]);
        }
    }

    public override string ToString()
    {
        return Formatter.PropertiesToString(this);
    }
}
