using CyraVio;

/// <summary>
/// Crossings of line segments in plan (X, Y).
/// </summary>
internal static class Intersection
{
    /// <summary>
    /// True when segment a1-a2 and segment b1-b2 cross (ends included); crossing is then the point
    /// on a1-a2 where they do, its Z taken along a1-a2. Parallel segments never cross.
    /// </summary>
    internal static bool TryGetCrossPoint(ref MXYZ a1, ref MXYZ a2, ref MXYZ b1, ref MXYZ b2, ref MXYZ crossing)
    {
        double ax = a2.X - a1.X, ay = a2.Y - a1.Y;
        double bx = b2.X - b1.X, by = b2.Y - b1.Y;
        double denominator = ax * by - ay * bx;
        if (denominator == 0.0)
            return false;
        double t = ((b1.X - a1.X) * by - (b1.Y - a1.Y) * bx) / denominator;
        double u = ((b1.X - a1.X) * ay - (b1.Y - a1.Y) * ax) / denominator;
        if (t < 0.0 || t > 1.0 || u < 0.0 || u > 1.0)
            return false;
        crossing = new MXYZ(a1.X + ax * t, a1.Y + ay * t, a1.Z + (a2.Z - a1.Z) * t);
        return true;
    }
}
