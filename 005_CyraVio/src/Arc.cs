/*
 * Models a circular arc as a center, a radius and start and end angles. The setters reject a
 * radius of zero or less and any angle outside 0 to 360. StartPoint and EndPoint are worked out
 * from those values on every read. IsFullCircle holds only for exactly 0 and 360 degrees. As a
 * Geometry, the arc reports bounds through CheckMinMax, copies itself through Clone and moves
 * through Transform, and each of these passes points through Matrix4.TransformPoint3D.
 */
using CyraVio;
using System;
using System.Runtime.InteropServices;

public class Arc : Geometry
{
    private double radius;
    private MAngle startAngle;
    private MAngle endAngle;
    private Point3D center;
    public Arc()
    {
        this.Center = new Point3D(0.0, 0.0);
    }
    /// <summary>
    /// The default angles of 0 and 360 give a full circle. Every value goes through the Radius and
    /// angle setters, so a bad radius or angle throws here.
    /// </summary>
    public Arc(double x, double y, double radius, double startAngle = 0.0, double endAngle = 360.0)
    {
        this.Center = new Point3D(x, y);
        this.Radius = radius;
        this.StartAngle = new MAngle(startAngle);
        this.EndAngle = new MAngle(endAngle);
    }
    public Arc(double x, double y, double z, double radius, double startAngle = 0.0, double endAngle = 360.0)
    {
        this.Center = new Point3D(x, y, z);
        this.Radius = radius;
        this.StartAngle = new MAngle(startAngle);
        this.EndAngle = new MAngle(endAngle);
    }
    public Arc(in Point2D center, double radius, double startAngle = 0.0, double endAngle = 360.0)
    {
        this.Center = (Point3D)center;
        this.Radius = radius;
        this.StartAngle = new MAngle(startAngle);
        this.EndAngle = new MAngle(endAngle);
    }
    public Arc(in Point3D center, double radius, double startAngle = 0.0, double endAngle = 360.0)
    {
        this.Center = center;
        this.Radius = radius;
        this.StartAngle = new MAngle(startAngle);
        this.EndAngle = new MAngle(endAngle);
    }
    public Arc(Box3D box)
    {
        this.Center = box.Min;
        this.Radius = Point3D.Distance(ref box.Min, ref box.Max);
        this.StartAngle = MAngle.A0;
        this.EndAngle = MAngle.A360;
    }
    public Arc(Arc other)
    {
        this.Center = other.Center;
        this.Radius = other.Radius;
        this.StartAngle = other.StartAngle;
        this.EndAngle = other.EndAngle;
    }
    public Point3D Center
    {
        get
        {
            return this.center;
        }
        set
        {
            this.center = value;
        }
    }
    public double Radius
    {
        get
        {
            return this.radius;
        }
        set
        {
            if (value <= 0.0)
            {
                throw new ArgumentException("0이하로 반지름을 설정할수 없습니다.");
            }
            this.radius = value;
        }
    }
    public MAngle StartAngle
    {
        get
        {
            return this.startAngle;
        }
        set
        {
            // Both bounds are inclusive, so 0 and 360 pass while -1 or 360.5 throw. Start and end
            // are checked on their own, and start may be larger than end.
            if (value < 0.0 || value > 360.0)
            {
                throw new ArgumentException("각도의 범위가 벗어 났습니다.");
            }
            this.startAngle = value;
        }
    }
    public MAngle EndAngle
    {
        get
        {
            return this.endAngle;
        }
        set
        {
            if (value < 0.0 || value > 360.0)
            {
                throw new ArgumentException("각도의 범위가 벗어 났습니다.");
            }
            this.endAngle = value;
        }
    }
    public Point3D StartPoint
    {
        get
        {
            // Worked out on each read, so it follows later changes to Center, Radius or
            // StartAngle. EndPoint does the same with EndAngle.
            return this.Center + (Point3D)this.startAngle.ToScaledVector(this.Radius);
        }
    }
    public Point3D EndPoint
    {
        get
        {
            return this.Center + (Point3D)this.endAngle.ToScaledVector(this.Radius);
        }
    }
    public bool IsFullCircle
    {
        get
        {
            // The comparison is exact, so an arc from 360 to 0, or from 0 to 359.999, is not
            // reported as full.
            return this.startAngle.Degree == 0.0 && this.endAngle.Degree == 360.0;
        }
    }
    /// <summary>
    /// The transformed corners of the square enclosing the full circle are added, so the bounds include the radius extent.
    /// </summary>
    public override void CheckMinMax(Bounds3D minmax, Matrix4 matrix)
    {
        double r = this.Radius;
        for (int i = 0; i < 4; i++)
        {
            // Bit 0 of i picks the x offset and bit 1 picks the y offset, giving (-r,-r), (r,-r),
            // (-r,r) and (r,r). With center (5,5) and r of 2, the corners are (3,3), (7,3), (3,7)
            // and (7,7) before the matrix is applied. The angles are not used, so a partial arc
            // gets the bounds of its whole circle.
            Point3D point = matrix.TransformPoint3D(this.Center + new Point3D((i & 1) == 0 ? -r : r, (i & 2) == 0 ? -r : r));
            minmax.IncludePoint(ref point);
        }
    }

    public override Geometry Clone(Matrix4 matrix)
    {
        Point3D transformedCenter = matrix.TransformPoint3D(this.Center);
        // Only the center goes through the matrix. Radius and angles are copied as they are, so a
        // scale in the matrix leaves the radius unchanged.
        return new Arc(ref transformedCenter, this.Radius, this.startAngle.Degree, this.endAngle.Degree);
    }
    public override void Transform(Matrix4 matrix)
    {
        Point3D transformedCenter = matrix.TransformPoint3D(this.Center);
        this.Center = transformedCenter;
        // Assigning the angles to themselves only re-runs the setter range checks. As in Clone,
        // radius and angles keep their values.
        this.StartAngle = this.StartAngle;
        this.EndAngle = this.EndAngle;
    }
    public override string ToString()
    {
        return Formatter.Format(this);
    }
}
