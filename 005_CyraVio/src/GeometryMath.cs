/*
 * Stateless static helpers for tolerance comparisons, vector lengths and distances, angle
 * normalization, guarded division, linear interpolation, point rotation and coordinate rounding
 * and formatting. Most comparisons go through AlmostEqual or IsZero with the shared absolute
 * Tolerance. The interpolation methods rely on those comparisons to return endpoint values exactly
 * and to avoid dividing by a near-zero span. The normalization and between-vectors angle methods
 * work in degrees, converting Math.Acos results with the same factor ToDegrees uses.
 * RoundToDecimals feeds the two formatting methods, which print the already rounded value in a
 * fixed-point format using the invariant culture.
 */
using System;
using System.Globalization;
using CyraVio;

public static class GeometryMath
{
    /// <summary>
    /// Absolute, not relative, tolerance: the same band of ±1e-9 is used whatever the magnitude of
    /// the values compared.
    /// </summary>
    public const double Tolerance = 1e-09;

    /// <summary>
    /// Math.Max is applied last, so if min exceeds max the result is min; for example ClampInt(5,
    /// 10, 0) gives Min(5, 0) = 0, then Max(10, 0) = 10.
    /// </summary>
    public static int ClampInt(int value, int min, int max)
    {
        return Math.Max(min, Math.Min(value, max));
    }

    public static double ClampDouble(double value, double min, double max)
    {
        return Math.Max(min, Math.Min(value, max));
    }

    /// <summary>
    /// Both bounds are inclusive, so exactly ±Tolerance still counts as zero.
    /// </summary>
    public static bool IsZero(double value)
    {
        return value >= -Tolerance && value <= Tolerance;
    }

    public static bool IsWithin(double value, double tolerance)
    {
        return value >= -tolerance && value <= tolerance;
    }

    public static bool AlmostEqual(double a, double b)
    {
        double difference = a - b;
        return difference >= -Tolerance && difference <= Tolerance;
    }

    public static bool AlmostEqualWithin(double a, double b, double tolerance)
    {
        double difference = a - b;
        return difference >= -tolerance && difference <= tolerance;
    }

    /// <summary>
    /// Each axis is tested on its own, so the accepted region is a square of half-width Tolerance
    /// around the point, not a circle.
    /// </summary>
    public static bool AlmostEqualPoint2D(double x1, double y1, double x2, double y2)
    {
        bool result;
        if (!GeometryMath.AlmostEqual(x1, x2))
        {
            result = false;
        }
        else
        {
            result = GeometryMath.AlmostEqual(y1, y2);
        }
        return result;
    }

    /// <summary>
    /// Uses the same per-axis test as AlmostEqualPoint2D, but with the tolerance supplied by the
    /// caller.
    /// </summary>
    public static bool AlmostEqualPoint3D(double x1, double y1, double x2, double y2, double tolerance)
    {
        bool result;
        if (!GeometryMath.AlmostEqualWithin(x1, x2, tolerance))
        {
            result = false;
        }
        else
        {
            result = GeometryMath.AlmostEqualWithin(y1, y2, tolerance);
        }
        return result;
    }

    public static double ToRadians(double degrees)
    {
        return 0.017453292519943295 * degrees;
    }

    public static double ToDegrees(double radians)
    {
        return 57.29577951308232 * radians;
    }

    /// <summary>
    /// Squared forms skip Math.Sqrt and suit comparisons of distances, since squaring keeps the
    /// order of non-negative lengths.
    /// </summary>
    public static double SquaredLength2D(double x, double y)
    {
        return x * x + y * y;
    }

    public static double SquaredLength3D(double x, double y, double z)
    {
        return x * x + y * y + z * z;
    }

    public static double SquaredDistance2D(double x1, double y1, double x2, double y2)
    {
        double dx = x2 - x1;
        double dy = y2 - y1;
        return dx * dx + dy * dy;
    }

    public static double SquaredDistance3D(double x1, double y1, double z1, double x2, double y2, double z2)
    {
        return (x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1) + (z2 - z1) * (z2 - z1);
    }

    public static double Length2D(double x, double y)
    {
        return Math.Sqrt(x * x + y * y);
    }

    public static double Length3D(double x, double y, double z)
    {
        return Math.Sqrt(x * x + y * y + z * z);
    }

    /// <summary>
    /// The order of the two points does not matter, because each difference is squared.
    /// </summary>
    public static double Distance2D(double x1, double y1, double x2, double y2)
    {
        double dx = x2 - x1;
        double dy = y2 - y1;
        return Math.Sqrt(dx * dx + dy * dy);
    }

    public static double Distance3D(double x1, double y1, double z1, double x2, double y2, double z2)
    {
        return Math.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1) + (z2 - z1) * (z2 - z1));
    }

    /// <summary>
    /// Shifts by whole turns until the angle is in [0, 360): -30 becomes 330, and 720 becomes 0.
    /// </summary>
    public static double NormalizeAngle360(double angle)
    {
        while (angle < 0.0)
        {
            angle += 360.0;
        }
        while (angle >= 360.0)
        {
            angle -= 360.0;
        }
        return angle;
    }

    /// <summary>
    /// Angles already in [-180, 180] are returned unchanged, including both endpoints. Others are
    /// shifted by 180, reduced with %, whose result keeps the sign of the dividend, and shifted
    /// back. For example, 270 gives 450 % 360 = 90 and then -90, while -270 gives -90 and then 90.
    /// </summary>
    public static double NormalizeAngle180(double angle)
    {
        double result;
        if (angle < -180.0 || angle > 180.0)
        {
            angle = (angle + 180.0) % 360.0;
            if (angle < 0.0)
            {
                result = angle + 180.0;
            }
            else
            {
                result = angle - 180.0;
            }
        }
        else
        {
            result = angle;
        }
        return result;
    }

    /// <summary>
    /// Returns 0 instead of dividing when total is exactly zero; otherwise part 50 of total 200
    /// gives 25.
    /// </summary>
    public static double PercentOf(double total, double part)
    {
        double result;
        if (total == 0.0)
        {
            result = 0.0;
        }
        else
        {
            result = part / total * 100.0;
        }
        return result;
    }

    /// <summary>
    /// A zero denominator gives ±9.999999999E+06, taking the sign of the numerator, with a zero
    /// numerator counting as positive. A zero numerator over a non-zero denominator returns 0
    /// without dividing.
    /// </summary>
    public static double SafeDivide(double numerator, double denominator)
    {
        double result;
        if (denominator == 0.0)
        {
            if (numerator < 0.0)
            {
                result = -9.999999999E+06;
            }
            else
            {
                result = 9.999999999E+06;
            }
        }
        else
        {
            if (numerator == 0.0)
            {
                result = 0.0;
            }
            else
            {
                result = numerator / denominator;
            }
        }
        return result;
    }

    /// <summary>
    /// Forms the vectors from the vertex to each point and combines their dot product with the
    /// product of their squared lengths to get the cosine. For example, with the vertex at (0,0)
    /// and points (1,0) and (0,1), the dot product is 0 and the result is 90.
    /// </summary>
    public static double AngleBetweenVectors2D(double x1, double y1, double vertexX, double vertexY, double x2, double y2)
    {
        double firstX = x1 - vertexX;
        double secondX = x2 - vertexX;
        double firstY = y1 - vertexY;
        double secondY = y2 - vertexY;
        double product = GeometryMath.SquaredLength2D(firstX, firstY) * GeometryMath.SquaredLength2D(secondX, secondY);
        // If either point coincides with the vertex, a vector has zero length, and 0 is returned
        // instead of dividing by zero.
        if (GeometryMath.IsZero(product))
        {
            return 0.0;
        }
        double cosine = (firstX * secondX + firstY * secondY) / Math.Sqrt(product);
        // Cosines within Tolerance of ±1 are snapped to exactly 0 or 180, so a value that rounding
        // pushes just past ±1 never reaches Math.Acos and cannot produce NaN.
        if (GeometryMath.AlmostEqual(cosine, 1.0))
        {
            return 0.0;
        }
        if (GeometryMath.AlmostEqual(cosine, -1.0))
        {
            return 180.0;
        }
        return Math.Acos(cosine) * 57.29577951308232;
    }

    /// <summary>
    /// Works like the 2D version, but clamps the cosine rather than snapping it, so the result lies
    /// in [0, 180].
    /// </summary>
    public static double AngleBetweenVectors3D(double x1, double y1, double z1, double vertexX, double vertexY, double vertexZ, double x2, double y2, double z2)
    {
        double firstX = x1 - vertexX;
        double secondX = x2 - vertexX;
        double firstY = y1 - vertexY;
        double secondY = y2 - vertexY;
        double firstZ = z1 - vertexZ;
        double secondZ = z2 - vertexZ;
        double product = GeometryMath.SquaredLength3D(firstX, firstY, firstZ) * GeometryMath.SquaredLength3D(secondX, secondY, secondZ);
        if (GeometryMath.IsZero(product))
        {
            return 0.0;
        }
        // The cosine is clamped to [-1, 1], so a value that rounding pushes just outside that
        // range does not make Math.Acos return NaN.
        return Math.Acos(GeometryMath.ClampDouble((firstX * secondX + firstY * secondY + firstZ * secondZ) / Math.Sqrt(product), -1.0, 1.0)) * 57.29577951308232;
    }

    /// <summary>
    /// Inverse of PercentOf: 25 percent of 200 gives 50, and a zero total gives 0.
    /// </summary>
    public static double ValueFromPercent(double total, double percent)
    {
        double result;
        if (total == 0.0)
        {
            result = 0.0;
        }
        else
        {
            result = percent * total / 100.0;
        }
        return result;
    }

    public static double Multiply(double a, double b)
    {
        return b * a;
    }

    /// <summary>
    /// Returns dividend / divisor, taking the second argument as numerator, and returns 0 when
    /// divisor is exactly zero.
    /// </summary>
    public static double DivideOrZero(double divisor, double dividend)
    {
        double result;
        if (divisor == 0.0)
        {
            result = 0.0;
        }
        else
        {
            result = dividend / divisor;
        }
        return result;
    }

    /// <summary>
    /// Linear interpolation through (x1,y1) and (x2,y2); x outside the span extrapolates along the
    /// same line. An x within Tolerance of an endpoint returns that endpoint's y exactly. A
    /// vertical segment, where x1 is close to x2, returns y2 instead of dividing by a near-zero
    /// span. For example, (0,0) to (10,20) at x = 5 gives 10.
    /// </summary>
    public static double InterpolateYAtX(double x1, double y1, double x2, double y2, double x)
    {
        double result;
        if (GeometryMath.AlmostEqual(x1, x))
        {
            result = y1;
        }
        else
        {
            if (GeometryMath.AlmostEqual(x2, x))
            {
                result = y2;
            }
            else
            {
                if (GeometryMath.AlmostEqual(x1, x2))
                {
                    result = y2;
                }
                else
                {
                    result = (y2 - y1) / (x2 - x1) * (x - x1) + y1;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Mirror of InterpolateYAtX with the axes swapped; a horizontal segment returns x2.
    /// </summary>
    public static double InterpolateXAtY(double x1, double y1, double x2, double y2, double y)
    {
        double result;
        if (GeometryMath.AlmostEqual(y1, y))
        {
            result = x1;
        }
        else
        {
            if (GeometryMath.AlmostEqual(y2, y))
            {
                result = x2;
            }
            else
            {
                if (GeometryMath.AlmostEqual(y1, y2))
                {
                    result = x2;
                }
                else
                {
                    result = (x2 - x1) / (y2 - y1) * (y - y1) + x1;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Same branches and formula as InterpolateYAtX, reading the coordinates from Point2D values.
    /// </summary>
    public static double InterpolateYAtXOnPlane(in Point2D first, in Point2D second, double x)
    {
        double result;
        if (GeometryMath.AlmostEqual(first.X, x))
        {
            result = first.Y;
        }
        else
        {
            if (GeometryMath.AlmostEqual(second.X, x))
            {
                result = second.Y;
            }
            else
            {
                if (GeometryMath.AlmostEqual(first.X, second.X))
                {
                    result = second.Y;
                }
                else
                {
                    result = (second.Y - first.Y) / (second.X - first.X) * (x - first.X) + first.Y;
                }
            }
        }
        return result;
    }

    public static double InterpolateXAtYOnPlane(in Point2D first, in Point2D second, double y)
    {
        double result;
        if (GeometryMath.AlmostEqual(first.Y, y))
        {
            result = first.X;
        }
        else
        {
            if (GeometryMath.AlmostEqual(second.Y, y))
            {
                result = second.X;
            }
            else
            {
                if (GeometryMath.AlmostEqual(first.Y, second.Y))
                {
                    result = second.X;
                }
                else
                {
                    result = (second.X - first.X) / (second.Y - first.Y) * (y - first.Y) + first.X;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Only X and Y of the Point3D values are used; Z is ignored.
    /// </summary>
    public static double InterpolateYAtXIn3D(in Point3D first, in Point3D second, double x)
    {
        double result;
        if (GeometryMath.AlmostEqual(first.X, x))
        {
            result = first.Y;
        }
        else
        {
            if (GeometryMath.AlmostEqual(second.X, x))
            {
                result = second.Y;
            }
            else
            {
                if (GeometryMath.AlmostEqual(first.X, second.X))
                {
                    result = second.Y;
                }
                else
                {
                    result = (second.Y - first.Y) / (second.X - first.X) * (x - first.X) + first.Y;
                }
            }
        }
        return result;
    }

    public static double InterpolateXAtYIn3D(in Point3D first, in Point3D second, double y)
    {
        double result;
        if (GeometryMath.AlmostEqual(first.Y, y))
        {
            result = first.X;
        }
        else
        {
            if (GeometryMath.AlmostEqual(second.Y, y))
            {
                result = second.X;
            }
            else
            {
                if (GeometryMath.AlmostEqual(first.Y, second.Y))
                {
                    result = second.X;
                }
                else
                {
                    result = (second.X - first.X) / (second.Y - first.Y) * (y - first.Y) + first.X;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Interpolates Z along whichever axis the segment spans more, keeping the divisor as large as
    /// possible, and passes Z in as the y argument of InterpolateYAtX. For example, first (0,0,0)
    /// and second (10,2,5) span X more, so x = 4 gives 2.
    /// </summary>
    public static double InterpolateZ(in Point3D first, in Point3D second, double x, double y)
    {
        return (Math.Abs(second.X - first.X) > Math.Abs(second.Y - first.Y)) ? GeometryMath.InterpolateYAtX(first.X, first.Z, second.X, second.Z, x) : GeometryMath.InterpolateYAtX(first.Y, first.Z, second.Y, second.Z, y);
    }

    /// <summary>
    /// When the angle is non-zero, the point is treated as a vector: its Angle plus the given angle
    /// gives the new direction. X and Y are rebuilt from that direction's DeltaX and DeltaY scaled
    /// by the point's Length, then offset by origin. A zero angle only adds origin.
    /// </summary>
    public static Point2D MoveByAngle(Point2D point, in Point2D origin, in MAngle angle)
    {
        MAngle rotation = angle;
        if (rotation.Degree != 0.0)
        {
            MAngle direction = point.Angle;
            direction += angle;
            double length = point.Length;
            point.X = direction.DeltaX * length + origin.X;
            point.Y = direction.DeltaY * length + origin.Y;
        }
        else
        {
            point += origin;
        }
        return point;
    }

    /// <summary>
    /// In the rotating branch only X and Y are rewritten, using Length2D, so Z keeps the value it
    /// came in with.
    /// </summary>
    public static Point3D MoveByAngle3D(Point3D point, in Point3D origin, in MAngle angle)
    {
        MAngle rotation = angle;
        if (rotation.Degree != 0.0)
        {
            MAngle direction = point.Angle;
            direction += angle;
            double length2D = point.Length2D;
            point.X = direction.DeltaX * length2D + origin.X;
            point.Y = direction.DeltaY * length2D + origin.Y;
        }
        else
        {
            point += origin;
        }
        return point;
    }

    public static double RoundHalfAwayFromZero(double value, int decimals)
    {
        return Math.Round(value, decimals, MidpointRounding.AwayFromZero);
    }

    /// <summary>
    /// Truncate moves toward zero and RoundUp moves away from zero, each choosing Floor or Ceiling
    /// by sign. With 2 decimals, Truncate turns 1.239 into 1.23 and -1.239 into -1.23, and RoundUp
    /// turns 1.231 into 1.24 and -1.231 into -1.24. Any other mode rounds midpoints away from zero.
    /// Zero takes the else branches and stays zero.
    /// </summary>
    public static double RoundToDecimals(double value, int decimals, CoordinateFormat mode)
    {
        double result;
        if (mode == CoordinateFormat.Truncate)
        {
            double factor = Math.Pow(10.0, (double)decimals);
            if (value > 0.0)
            {
                result = Math.Floor(value * factor) / factor;
            }
            else
            {
                result = Math.Ceiling(value * factor) / factor;
            }
        }
        else if (mode == CoordinateFormat.RoundUp)
        {
            double factor = Math.Pow(10.0, (double)decimals);
            if (value > 0.0)
            {
                result = Math.Ceiling(value * factor) / factor;
            }
            else
            {
                result = Math.Floor(value * factor) / factor;
            }
        }
        else
        {
            result = Math.Round(value, decimals, MidpointRounding.AwayFromZero);
        }
        return result;
    }

    /// <summary>
    /// Builds a format such as "{0:F3}" for decimals = 3 and prints with the invariant culture, so
    /// the decimal separator does not follow the current culture. The value is rounded by
    /// RoundToDecimals before F formats it.
    /// </summary>
    public static string FormatDecimals(double value, int decimals)
    {
        return string.Format(CultureInfo.InvariantCulture, string.Concat(new object[]
        {
            "{0:F",
            decimals,
            "}"
        }), GeometryMath.RoundToDecimals(value, decimals, CoordinateFormat.Round));
    }

    /// <summary>
    /// Same as FormatDecimals, but the caller chooses the mode, so truncated or rounded-up values
    /// print with exactly the requested number of decimals.
    /// </summary>
    public static string FormatDecimalsWithMode(double value, int decimals, CoordinateFormat mode)
    {
        return string.Format(CultureInfo.InvariantCulture, string.Concat(new object[]
        {
            "{0:F",
            decimals,
            "}"
        }), GeometryMath.RoundToDecimals(value, decimals, mode));
    }
}
