/*
 * Immutable sample of a color, a Quality2 kind and a weight, packed without padding; only the
 * weight is exposed.
 */
using System.Drawing;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct WeightedSample
{
    readonly RgbColor color;

    readonly Quality2 kind;

    readonly double radio;

    public WeightedSample(double radio, Color col, Quality2 k)
    {
        this.color = new RgbColor(col);
        this.kind = k;
        this.radio = radio;
    }

    public double Weight
    {
        get
        {
            return radio;
        }
    }
}
