/// <summary>
/// Elements of a circular curve, filled by CurveGeometry.ComputeCurveTangents from the deflection
/// angle and the radius.
/// </summary>
internal struct CurveTangentData
{
    /// <summary>Deflection angle.</summary>
    internal MAngle eaa;
    /// <summary>Radius.</summary>
    internal double eab;
    /// <summary>Tangent length.</summary>
    internal double eac;
    /// <summary>External distance.</summary>
    internal double ead;
    /// <summary>Arc length.</summary>
    internal double eae;
    /// <summary>Middle ordinate.</summary>
    internal double eaf;
    /// <summary>Long chord.</summary>
    internal double eag;

    internal MAngle ArcAngle => eaa;
    internal double ArcLength => eae;
}
