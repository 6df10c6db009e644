using System;
using System.Drawing;
using System.Runtime.InteropServices;

using UInt32 = System.UInt32;

/// <summary>
/// This struct provides color difference parameters.
/// </summary>
public struct ContourStyle
{
    /// <summary>
    /// Field order and types define the native layout of this struct; keep them in step with the
    /// native declaration.
    /// </summary>
    private readonly RgbColor endColor;
    private readonly RgbColor transitionColor;
    private readonly float hillShade;
    private readonly float slopeBase;
    /// <summary>
    /// Marshalled as a single byte; without the attribute a bool marshals as a four-byte value and
    /// every following field shifts.
    /// </summary>
    [MarshalAs(UnmanagedType.I1)]
    private readonly bool slope;
    [MarshalAs(UnmanagedType.I1)]
    private readonly bool transparencyControlsColor;
    private readonly Join mode;
    private readonly int difference;

    /// <summary>
    /// Creates a ContourStyle instance.
    /// </summary>
    /// <param name="endColor">Transition end color.</param>
    /// <param name="transitionColor">Transition color.</param>
    /// <param name="hillShade">Hillshade factor.</param>
    /// <param name="slopeBase">Slope control</param>
    /// <param name="slope">Enable slopes.</param>
    /// <param name="trasparencyControlsColor">Transparency control flag.</param>
    /// <param name="mode">The mode.</param>
    /// <param name="difference">The difference.</param>
    public ContourStyle(Color endColor, Color transitionColor, float hillShade, float slopeBase,
        bool slope, bool trasparencyControlsColor, Join mode, int difference)
    {
        // Colors are converted to RgbColor so the struct carries only the marshalled color layout,
        // not System.Drawing.Color.
        this.endColor = new RgbColor(endColor);
        this.transitionColor = new RgbColor(transitionColor);
        this.hillShade = hillShade;
        this.slopeBase = slopeBase;
        this.slope = slope;
        this.transparencyControlsColor = trasparencyControlsColor;
        this.mode = mode;
        this.difference = difference;
    }
}
