using System;

/// <summary>
/// Intersections of two lines and of two segments, given by their end points.
/// </summary>
internal static class GeometryHelper
{
    /// <summary>
    /// Intersection of the line through a and b with the line through c and d. Parallel lines give
    /// false and leave the result at NaN.
    /// </summary>
    public static bool LineIntersection(double ax, double ay, double bx, double by, double cx, double cy, double dx, double dy, out double x, out double y)
    {
        double denominator = (bx - ax) * (dy - cy) - (by - ay) * (dx - cx);
        if (GeometryMath.IsZero(denominator))
        {
            x = y = double.NaN;
            return false;
        }
        double t = ((cx - ax) * (dy - cy) - (cy - ay) * (dx - cx)) / denominator;
        x = ax + t * (bx - ax);
        y = ay + t * (by - ay);
        return true;
    }

    /// <summary>True when segment ab and segment cd cross or touch.</summary>
    public static bool SegmentsIntersect(in Point2D a, in Point2D b, in Point2D c, in Point2D d)
    {
        double d1 = Orientation(c, d, a), d2 = Orientation(c, d, b);
        double d3 = Orientation(a, b, c), d4 = Orientation(a, b, d);
        if (((d1 > 0 && d2 < 0) || (d1 < 0 && d2 > 0)) && ((d3 > 0 && d4 < 0) || (d3 < 0 && d4 > 0)))
        {
            return true;
        }
        return (d1 == 0 && OnSegment(c, d, a)) || (d2 == 0 && OnSegment(c, d, b))
            || (d3 == 0 && OnSegment(a, b, c)) || (d4 == 0 && OnSegment(a, b, d));
    }

    /// <summary>
    /// Plan intersection of the line through a and b with the line through c and d, written to
    /// result with the Z of the line cd at that point.
    /// </summary>
    public static bool LineIntersection3D(in Point3D a, in Point3D b, in Point3D c, in Point3D d, ref Point3D result)
    {
        if (!LineIntersection(a.X, a.Y, b.X, b.Y, c.X, c.Y, d.X, d.Y, out double x, out double y))
        {
            return false;
        }
        double length = Point3D.Distance2D(c, d);
        double along = length > 0.0 ? Math.Sqrt((x - c.X) * (x - c.X) + (y - c.Y) * (y - c.Y)) / length : 0.0;
        result = new Point3D(x, y, c.Z + (d.Z - c.Z) * along);
        return true;
    }

    private static double Orientation(in Point2D p, in Point2D q, in Point2D r) => Point2D.Cross(q - p, r - p);

    private static bool OnSegment(in Point2D p, in Point2D q, in Point2D r) =>
        Math.Min(p.X, q.X) <= r.X && r.X <= Math.Max(p.X, q.X) && Math.Min(p.Y, q.Y) <= r.Y && r.Y <= Math.Max(p.Y, q.Y);
}
