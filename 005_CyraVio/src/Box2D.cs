/*
 * Holds an axis-aligned 2D box as two corner points, Min and Max, and derives sizes, edges,
 * diagonal, angle and center from them. The corners are not normalized: Width and Height are
 * signed differences, while Left, Right, Top and Bottom use Math.Min and Math.Max so they stay
 * correct when the corners are swapped. Equality compares corners through the operators, Equals
 * and the protected HasSameCorners helper.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using CyraVio;

[StructLayout(LayoutKind.Sequential)]
public class Box2D
{
    /// <summary>
    /// Min and Max are public fields rather than properties, which lets the diagonal helpers below
    /// pass them by ref.
    /// </summary>
    public Point2D Min;
    public Point2D Max;

    public Box2D()
    {
    }

    public Box2D(double l, double t, double r, double b)
    {
        Min = new Point2D(l, t);
        Max = new Point2D(r, b);
    }

    public Box2D(in Point2D lt, in Point2D rb)
    {
        Min = lt;
        Max = rb;
    }

    public Box2D(Box2D src)
    {
        Min = src.Min;
        Max = src.Max;
    }

    /// <summary>
    /// IsEmpty relies on Point2D's == on whole corners, while HasZeroSize compares each coordinate
    /// with GeometryMath.AlmostEqual. Nearly coincident corners can therefore have zero size
    /// without being empty.
    /// </summary>
    public bool IsEmpty => Min == Max;

    public bool HasZeroSize => GeometryMath.AlmostEqual(Min.X, Max.X) && GeometryMath.AlmostEqual(Min.Y, Max.Y);
    /// <summary>
    /// Width is signed. A box built as (10, 0, 4, 5) has Width -6, while Left is 4 and Right is 10.
    /// </summary>
    public double Width => Max.X - Min.X;

    public double Height => Max.Y - Min.Y;

    public double Left => Math.Min(Min.X, Max.X);

    /// <summary>
    /// Top is the larger Y and Bottom the smaller. With Min (10,0) and Max (4,5), Top is 5 and
    /// Bottom is 0.
    /// </summary>
    public double Top => Math.Max(Min.Y, Max.Y);

    public double Right => Math.Max(Min.X, Max.X);

    public double Bottom => Math.Min(Min.Y, Max.Y);

    public double DiagonalLength => Point2D.Distance(ref Min, ref Max);

    public double DiagonalLengthSquared => Point2D.SquaredDistance(ref Min, ref Max);

    public MAngle Angle
    {
        get
        {
            Point2D lt2rb = Max - Min;
            return MAngle.FromPoint(ref lt2rb);
        }
    }

    public Point2D Center => (Min + Max) / 2.0;

    /// <summary>
    /// Index 0 reads or writes Min and index 1 reads or writes Max; any other index throws
    /// ArgumentException.
    /// </summary>
    public Point2D this[int index]
    {
        get
        {
            switch (index)
            {
                case 0:
                    return Min;
                case 1:
                    return Max;
                default:
                    throw new ArgumentException("wrong value in index");
            }
        }
        set
        {
            switch (index)
            {
                case 0:
                    Min = value;
                    break;
                case 1:
                    Max = value;
                    break;
                default:
                    throw new ArgumentException("wrong value in index");
            }
        }
    }
    /// <summary>
    /// Two nulls compare equal and exactly one null compares unequal; otherwise both corners must
    /// match.
    /// </summary>
    public static bool operator ==(Box2D l, Box2D r)
    {
        if ((object)l == null && (object)r == null)
        {
            return true;
        }
        if ((object)l != null && (object)r != null)
        {
            if (l.Min == r.Min)
            {
                return l.Max == r.Max;
            }
            return false;
        }
        return false;
    }

    public static bool operator !=(Box2D l, Box2D r)
    {
        if ((object)l == null && (object)r == null)
        {
            return false;
        }
        if ((object)l != null && (object)r != null)
        {
            if (!(l.Min != r.Min))
            {
                return l.Max != r.Max;
            }
            return true;
        }
        return true;
    }

    /// <summary>
    /// Unlike ==, Equals also requires the same runtime type, so a subclass instance never equals a
    /// plain Box2D with the same corners.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj == null)
        {
            return false;
        }
        if (ReferenceEquals(this, obj))
        {
            return true;
        }
        if (obj.GetType() != GetType())
        {
            return false;
        }
        return HasSameCorners((Box2D)obj);
    }

    /// <summary>
    /// XOR is symmetric, so swapping Min and Max gives the same hash even though the two boxes are
    /// not equal.
    /// </summary>
    public override int GetHashCode()
    {
        return Min.GetHashCode() ^ Max.GetHashCode();
    }

    public override string ToString()
    {
        return "LRTB[" + Min + "," + Max + "]";
    }

    /// <summary>
    /// other != null goes through the overloaded != operator, which returns false when other is
    /// null.
    /// </summary>
    protected bool HasSameCorners(Box2D other)
    {
        if (other != null)
        {
            if (Min == other.Min)
            {
                return Max == other.Max;
            }
            return false;
        }
        return false;
    }
}
