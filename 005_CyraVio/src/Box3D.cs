/*
 * Holds a 3D box as two Point3D corners, Min and Max, and derives signed Width, Height and Depth,
 * full and projected diagonal lengths, an XY-plane angle and a center from them. Origin and Target
 * read and write the same two fields, so setting a ray end also moves a box corner. Equality
 * compares corners through the operators, Equals and HasSameCorners, following the same rules as
 * the 2D box.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using CyraVio;

public class Box3D
{
    /// <summary>
    /// Min and Max are public fields so they can be passed by ref to the Point3D distance helpers.
    /// </summary>
    public Point3D Min;
    public Point3D Max;

    /// <summary>Min read as the start of a ray (the cameras' eye).</summary>
    public Point3D Origin { get => Min; set => Min = value; }

    /// <summary>Max read as the end of a ray.</summary>
    public Point3D Target { get => Max; set => Max = value; }

    public Box3D()
    {
    }

    public Box3D(Box3D src)
    {
        Min = src.Min;
        Max = src.Max;
    }

    /// <summary>
    /// Only X and Y are given here; Z is whatever Point3D's two-argument constructor sets.
    /// </summary>
    public Box3D(double LEFT, double TOP, double RIGHT, double BOTTOM)
    {
        Min = new Point3D(LEFT, TOP);
        Max = new Point3D(RIGHT, BOTTOM);
    }

    public Box3D(double LEFT, double TOP, double FRONT, double RIGHT, double BOTTOM, double BACK)
    {
        Min = new Point3D(LEFT, TOP, FRONT);
        Max = new Point3D(RIGHT, BOTTOM, BACK);
    }

    /// <summary>
    /// Each 2D corner goes through the explicit Point2D-to-Point3D conversion.
    /// </summary>
    public Box3D(in Point2D lt, in Point2D rb)
    {
        Min = (Point3D)lt;
        Max = (Point3D)rb;
    }

    public Box3D(in Point3D lt, in Point3D rb)
    {
        Min = lt;
        Max = rb;
    }

    public bool IsEmpty => Min == Max;

    /// <summary>
    /// All three coordinate pairs must be almost equal here, while IsEmpty relies on Point3D's ==
    /// on whole corners.
    /// </summary>
    public bool HasZeroVolume => GeometryMath.AlmostEqual(Min.X, Max.X) && GeometryMath.AlmostEqual(Min.Y, Max.Y) && GeometryMath.AlmostEqual(Min.Z, Max.Z);

    public double Width => Max.X - Min.X;

    public double Height => Max.Y - Min.Y;

    /// <summary>
    /// Depth is signed like Width and Height. For example, Min.Z 5 and Max.Z 2 give a Depth of -3.
    /// </summary>
    public double Depth => Max.Z - Min.Z;

    public double DiagonalLength => Point3D.Distance(ref Min, ref Max);

    public double DiagonalLengthSquared => Point3D.SquaredDistance(ref Min, ref Max);

    /// <summary>
    /// The projected forms call Point3D's 2D distance helpers instead of the full ones used above.
    /// </summary>
    public double ProjectedDiagonalLength => Point3D.Distance2D(ref Min, ref Max);

    public double ProjectedDiagonalLengthSquared => Point3D.SquaredDistance2D(ref Min, ref Max);

    /// <summary>
    /// PlanarAngle is built from the X and Y deltas only, so Z never affects it. Corners (0,0,z1)
    /// and (1,1,z2) give the angle of the vector (1,1) for any z values.
    /// </summary>
    public MAngle PlanarAngle => MAngle.FromComponents(Max.X - Min.X, Max.Y - Min.Y);

    public Point3D Center => (Min + Max) / 2.0;

    /// <summary>
    /// Index 0 is Min and index 1 is Max; any other value throws ArgumentException on both get and
    /// set.
    /// </summary>
    public Point3D this[int index]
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
    public static bool operator ==(Box3D l, Box3D r)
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

    public static bool operator !=(Box3D l, Box3D r)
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
    /// Equals requires the same runtime type as well as equal corners; the == operator does not
    /// check the type.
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
        return HasSameCorners((Box3D)obj);
    }

    /// <summary>
    /// Swapping Min and Max leaves this XOR hash unchanged.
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
    /// The cast to object makes this a plain reference check instead of a call into the overloaded
    /// != operator.
    /// </summary>
    protected bool HasSameCorners(Box3D other)
    {
        if ((object)other != null)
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
