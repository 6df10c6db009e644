/// <summary>
/// Elements of a circular curve, filled by CurveGeometry.ComputeCurveTangents from the deflection
/// angle and the radius.
/// </summary>
internal struct CurveTangentData
{
    /// <summary>Deflection angle.</summary>
    internal MAngle ArcAngle;
    /// <summary>Radius.</summary>
    internal double Radius;
    /// <summary>Tangent length.</summary>
    internal double TangentLength;
    /// <summary>External distance.</summary>
    internal double ExternalDistance;
    /// <summary>Arc length.</summary>
    internal double ArcLength;
    /// <summary>Middle ordinate.</summary>
    internal double MiddleOrdinate;
    /// <summary>Long chord.</summary>
    internal double LongChord;
}
