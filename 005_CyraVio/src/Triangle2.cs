/*
 * Holds a triangle as three 3D vertices that can be read by name or by index. Bounds, cloning and
 * transforming each run the three vertices through the same matrix one by one; Clone builds a new
 * triangle from the moved points, while Transform overwrites the originals. The index getter wraps
 * one step past each end, so neighbouring vertices can be reached without modular arithmetic.
 */
using System;

using CyraVio;

/// <summary>
/// Triangle sketch formed by three vertices.
/// </summary>
public class Triangle2 : Geometry
{
    private Point3D _point1;
    private Point3D _point2;
    private Point3D _point3;

    public Triangle2()
    {
        this._point1 = new Point3D();
        this._point2 = new Point3D();
        this._point3 = new Point3D();
    }

    /// <summary>
    /// Arguments pair up in order: (point1_x, point1_y) becomes VertexA, the next pair VertexB and
    /// the last pair VertexC.
    /// </summary>
    public Triangle2(double point1_x, double point1_y, double point2_x, double point2_y, double point3_x, double point3_y)
    {
        this._point1 = new Point3D(point1_x, point1_y);
        this._point2 = new Point3D(point2_x, point2_y);
        this._point3 = new Point3D(point3_x, point3_y);
    }

    public Triangle2(double point1_x, double point1_y, double point1_z,
                        double point2_x, double point2_y, double point2_z,
                        double point3_x, double point3_y, double point3_z)
    {
        this._point1 = new Point3D(point1_x, point1_y, point1_z);
        this._point2 = new Point3D(point2_x, point2_y, point2_z);
        this._point3 = new Point3D(point3_x, point3_y, point3_z);
    }

    /// <summary>
    /// Each Point2D is assigned straight into a Point3D field, which relies on a conversion between
    /// the two types.
    /// </summary>
    public Triangle2(in Point2D point1, in Point2D point2, in Point2D point3)
    {
        this._point1 = point1;
        this._point2 = point2;
        this._point3 = point3;
    }

    public Triangle2(in Point3D point1, in Point3D point2, in Point3D point3)
    {
        this._point1 = point1;
        this._point2 = point2;
        this._point3 = point3;
    }

    public Triangle2(Triangle2 sketch)
    {
        this._point1 = sketch._point1;
        this._point2 = sketch._point2;
        this._point3 = sketch._point3;
    }

    public Point3D VertexA
    {
        get
        {
            return this._point1;
        }
        set
        {
            this._point1 = value;
        }
    }

    public Point3D VertexB
    {
        get
        {
            return this._point2;
        }
        set
        {
            this._point2 = value;
        }
    }

    public Point3D VertexC
    {
        get
        {
            return this._point3;
        }
        set
        {
            this._point3 = value;
        }
    }
    /// <summary>
    /// Get index point of triangle.
    /// </summary>
    public Point3D this[int index] 
    {
        get
        {
            // Index 3 also returns VertexA and -1 also returns VertexC, so for i from 0 to 2,
            // this[i + 1] and this[i - 1] are the next and previous vertex; for i = 2, this[3]
            // yields VertexA, and for i = 0, this[-1] yields VertexC.
            switch (index)
            {
                case 0:
                case 3:
                    return this._point1;
                case 1:
                    return this._point2;
                case 2:
                case -1:
                    return this._point3;
                default:
                    throw new System.ArgumentException("Invalid index value.");
            }
        }
        set 
        {
            // Unlike the getter, the setter accepts only 0, 1 and 2; writing this[3] or this[-1]
            // throws ArgumentException.
            switch (index)
            {
                case 0:
                    this._point1 = value;
                    break;
                case 1:
                    this._point2 = value;
                    break;
                case 2:
                    this._point3 = value;
                    break;
                default:
                    throw new System.ArgumentException("Invalid index value.");
            }
        }
    }

    /// <summary>
    /// One local is reused for each transformed vertex, because IncludePoint takes it by ref and a
    /// ref argument must be a variable, not a call result.
    /// </summary>
    public override void CheckMinMax(Bounds3D minmax, Matrix4 matrix)
    {
        Point3D point = matrix.TransformPoint3D(this._point1);
        minmax.IncludePoint(ref point);
        point = matrix.TransformPoint3D(this._point2);
        minmax.IncludePoint(ref point);
        point = matrix.TransformPoint3D(this._point3);
        minmax.IncludePoint(ref point);
    }

    public override Geometry Clone(Matrix4 matrix)
    {
        Point3D pt1 = matrix.TransformPoint3D(this._point1);
        Point3D pt2 = matrix.TransformPoint3D(this._point2);
        Point3D pt3 = matrix.TransformPoint3D(this._point3);
        return new Triangle2(in pt1, in pt2, in pt3);
    }

    public override void Transform(Matrix4 matrix)
    {
        // Each vertex is replaced in place; callers that need the original triangle kept use Clone
        // instead.
        this._point1 = matrix.TransformPoint3D(this._point1);
        this._point2 = matrix.TransformPoint3D(this._point2);
        this._point3 = matrix.TransformPoint3D(this._point3);
    }

    public override string ToString()
    {
        return Formatter.PropertiesToString(this);
    }
}
