/*
 * Tracks a closed interval of doubles that widens as values are included. Empty is encoded as Min
 * = double.MaxValue and Max = double.MinValue, the most negative double, so the first Include sets
 * both bounds. Expand and the setters change the instance in place, while * and / return new
 * ranges.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
    
/// <summary>
/// Sequential layout keeps minValue before maxValue when marshaled.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public class Range
{
    /// <summary>
    /// A single shared instance, mutable like any other Range.
    /// </summary>
    public static readonly Range EmptyRange = new Range(double.MaxValue, double.MinValue);
    private double minValue;
    private double maxValue;
    public Range()
    {
        Reset();
    }
    public Range(IEnumerable<double> x)
    {   
        // An empty sequence leaves the range empty.
        Min = double.MaxValue;
        Max = double.MinValue;
        foreach(double x2 in x)
        {
            Include(x2);
        }
    }

    public Range(Range rhs) {
        Min = rhs.Min;
        Max = rhs.Max;
    }

    public Range(double min, double max) {
        Min = min;
        Max = max;
    }


    public double Min
    {
        get
        {
            return minValue;
        }
        set
        {
            minValue = value;
        }
    }

    public double Max
    {
        get
        {
            return maxValue;
        }
        set
        {
            maxValue = value;
        }
    }
    public bool IsEmpty
    {
        get {
            // Tests only Min.
            return Min == double.MaxValue;
        }
    }

    public static Range operator* (Range lhs , double rhs)
    {
        // Each endpoint is scaled separately and not reordered, so a negative factor leaves Min
        // above Max.
        return new Range(lhs.Min *rhs , lhs.Max * rhs);
    }

    public static Range operator/ (Range lhs , double rhs)
    {
        return new Range(lhs.Min / rhs , lhs.Max / rhs);
    }
    //  Set to nothing
    public void Reset()
    {
        Min = double.MaxValue;
        Max = double.MinValue;
    }
    // Set   to a (-100 , 100) range
    public void SetDefaultRange()
    {
        Min = -(100.0);
        Max = 100.0;
    }

    public void Include(double x)
    {
        // extend the lower bound to this value
        if(x < Min)
        {
            Min = x;
        }
        // extend the upper bound to this value
        if(x > Max)
        {
            Max = x;
        }
    }

    public void IncludeRange(Range x)
    {
        Include(x.Min);
        Include(x.Max);
    }

    public Range Expand(double x)
    {
        if(!IsEmpty)
        {
            // x is a percentage of the width split over both ends: x = 10 on [0,100] gives 5, so
            // [-5,105]. Returns this, not a copy.
            double num = (Max - Min) * x / 200.0;
            Min -= num;
            Max += num;
        }
        return this;
    }

    public bool Contains(double x)
    {
        // Inclusive at both ends; an empty range contains nothing, because its Min exceeds its
        // Max.
        return  x >= Min && x <= Max;   
    }
    public bool IsEqualTo(Range x)
    {
        if(x == null)
        {
            return false;
        }
        if(this == x)
        {
            return true;
        }
        double num = x.Max;
        // double.Equals treats NaN as equal to NaN, unlike ==.
        if(!num.Equals(Max))
        {
            return false;
        }
        num = x.Min;
        return num.Equals(Min);
    }

    public override bool Equals(object obj)
    {
        if(obj == null)
        {
            return false;
        }
        if(this == obj)
        {
            return true;
        }
        // Requires the exact type, so a derived instance never equals a Range.
        if(obj.GetType() != typeof(Range))
        {
            return false;
        }
        return IsEqualTo((Range)obj);
    }
    public override int  GetHashCode()
    {
        return Max.GetHashCode() ^ Min.GetHashCode();
    }
    public override string ToString()
    {
        return Formatter.Format(this);
    }
}
