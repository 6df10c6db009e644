using System;
using System.Runtime.InteropServices;

/// <summary>
/// This class provides the view parameters.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public class ViewParameters2
{
    /// <summary>
    /// Passed by reference to SetViewParameters, so the field order and types form the native
    /// layout.
    /// </summary>
    private readonly Masks viewFlags;
    private readonly Int32 rows;
    private readonly double hourAngle;

    /// <summary>
    /// Creates a ViewParameters2 instance.
    /// </summary>
    /// <param name="viewFlags">specifies special display constraints.</param>
    /// <param name="rows">number of scan lines</param>
    /// <param name="hourAngle">hour angle in degrees</param>
    public ViewParameters2(Masks viewFlags, Int32 rows, double hourAngle)
    {
        this.viewFlags = viewFlags;
        this.rows = rows;
        this.hourAngle = hourAngle;
    }

    /// <summary>
    /// The default uses Masks.HourHand, 999 rows and an hour angle of 0.
    /// </summary>
    public ViewParameters2()
        : this(Masks.HourHand, 999, 0.0)
    {
    }
}
