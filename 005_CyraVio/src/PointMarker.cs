/*
 * Describes a marker at one 3D center with a mode, a radius and an arc angle. The radius must be
 * above zero and the angle between 0 and 360 degrees; the setters enforce this and four of the
 * five constructors go through them. For bounds, cloning and transforming, only the center takes
 * part: the matrix moves it, while radius, mode and angle carry over unchanged.
 */
using System;

using CyraVio;

/// <summary>
/// Sketch with center, mode, radius and arc angle.
/// </summary>
public class PointMarker : Geometry
{
    private MAngle _arc;
    private double _radius;
    private Point3D _center;
    private ShapeKind _normal;

    /// <summary>
    /// Sets fields directly without the setters; the arc keeps the default value of its type.
    /// </summary>
    public PointMarker()
    {
        this._center = new Point3D();
        this._normal = ShapeKind.Z;
        this._radius = 1.0;
    }

    /// <summary>
    /// Places the center at z = 0 and delegates to the three-coordinate constructor.
    /// </summary>
    public PointMarker(double center_x, double center_y, ShapeKind normal, double radius = 1.0, double arc = 0.0)
        : this(center_x, center_y, 0, normal, radius, arc)
    {
    }

    public PointMarker(double center_x, double center_y, double center_z, ShapeKind normal, double radius = 1.0, double arc = 0.0)
    {
        this._center = new Point3D(center_x, center_y, center_z);
        this._normal = normal;
        this.Radius = radius;
        this.Angle = new MAngle(arc);
    }

    public PointMarker(in Point3D center, ShapeKind normal, double radius = 1.0, double arc = 0.0)
    {
        this._center = center;
        this._normal = normal;
        this.Radius = radius;
        this.Angle = new MAngle(arc);
    }

    /// <summary>
    /// Radius and angle pass through their setters again, so they are checked once more.
    /// </summary>
    public PointMarker(PointMarker sketch)
    {
        this._center = sketch._center;
        this._normal = sketch._normal;
        this.Radius = sketch._radius;
        this.Angle = sketch._arc;
    }

    public Point3D Center
    {
        get
        {
            return this._center;
        }
        set
        {
            this._center = value;
        }
    }

    public ShapeKind Mode
    {
        get
        {
            return this._normal;
        }
        set
        {
            this._normal = value;
        }
    }

    public double Radius
    {
        get
        {
            return this._radius;
        }
        set
        {
            // Zero is rejected as well as negatives: 0.0 throws ArgumentException, while 0.5 is
            // stored.
            if (value <= 0.0)
            {
                throw new System.ArgumentException("Radius of Circle, must be greater than 0.0");
            }
            else
            {
                this._radius = value;
            }
        }
    }

    public MAngle Angle
    {
        get
        {
            return this._arc;
        }
        set
        {
            if (value < 0.0 || value > 360.0)
            {
                throw new System.ArgumentException("Arc of Circle, must be between 0.0 and 360.0°.");
            }
            else
            {
                this._arc = value;
            }
        }
    }

    /// <summary>
    /// Only the transformed center is added to the bounds; the radius does not widen them.
    /// </summary>
    public override void CheckMinMax(Bounds3D minmax, Matrix4 matrix)
    {
        Point3D point = matrix.TransformPoint3D(this._center);
        minmax.IncludePoint(ref point);
    }

    public override Geometry Clone(Matrix4 matrix)
    {
        Point3D new_center = matrix.TransformPoint3D(this._center);
        // The angle is handed over as degrees and rebuilt into a new MAngle, which then passes the
        // Angle setter check.
        return new PointMarker(in new_center, this._normal, this._radius, this._arc.Degree);
    }

    public override void Transform(Matrix4 matrix)
    {
        this._center = matrix.TransformPoint3D(_center);
    }

    public override string ToString()
    {
        return Formatter.PropertiesToString(this);
    }
}
