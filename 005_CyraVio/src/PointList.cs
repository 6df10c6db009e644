using CyraVio;
using System.Collections.Generic;

/// <summary>
/// Sketch for a point set, also the base class of polyline.
/// </summary>
public class PointList : Geometry, IEnumerable<Point3D>
{
    private readonly List<Point3D> _points;

    public PointList()
    {
        this._points = new List<Point3D>();
    }

    public PointList(PointList sketchpoints)
    {
        // The new list is a separate copy, so later changes to either list do not show in the
        // other.
        this._points = new List<Point3D>(sketchpoints._points);
    }

    public PointList(IEnumerable<Point3D> points)
    {
        this._points = new List<Point3D>(points);
    }

    /// <summary>
    /// This hands out the live list itself, so callers can add, remove or replace points directly.
    /// </summary>
    public List<Point3D> Points
    {
        get
        {
            return this._points;
        }
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return _points.GetEnumerator();
    }
    IEnumerator<Point3D> IEnumerable<Point3D>.GetEnumerator()
    {
        return _points.GetEnumerator();
    }

    /// <summary>
    /// Check MinMax for Sketch points.
    /// </summary>
    public override void CheckMinMax(Bounds3D minmax, Matrix4 matrix)
    {
        // With no points the box is left untouched.
        foreach(Point3D point in this._points)
        {
            Point3D transformed = matrix.TransformPoint3D(point);
            minmax.IncludePoint(ref transformed);
        }
    }
    /// <summary>
    /// Clone Sketch to new Sketch points.
    /// </summary>
    public override Geometry Clone(Matrix4 matrix)
    {
        var newpoints = new Point3D[this._points.Count];
        for (int i = 0; i < this._points.Count; ++i)
        {
            newpoints[i] = matrix.TransformPoint3D(this._points[i]);
        }
        // This always builds a plain PointList, so a subclass must override Clone to keep its own
        // type and fields.
        return new PointList(newpoints);   // Construct a new Sketch which is points.
    }
    /// <summary>
    /// Transform the points.
    /// </summary>
    public override void Transform(Matrix4 matrix)
    {
        for (int i = 0; i < this._points.Count;++i )
        {
            this._points[i] = matrix.TransformPoint3D(this._points[i]);
        }
    }

    public override string ToString()
    {
        return Formatter.PropertiesToString(this);
    }
}
