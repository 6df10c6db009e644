/*
 * Value key that compares all four fields; equal keys give equal hashes because the hash XORs the
 * same four field hashes.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
public class PointKey
{
    readonly Capabilities wh;

    readonly double iit;

    readonly double ij;

    readonly Range bbh;

    public PointKey(Capabilities key, double radio, double l, Range box)
    {
        this.wh = key;
        this.iit = radio;
        this.ij = l;
        this.bbh = box;
    }

    public override int GetHashCode()
    {
        return 0 ^ wh.GetHashCode() ^ iit.GetHashCode() ^ ij.GetHashCode() ^ bbh.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        var other = obj as PointKey;
        // The two doubles are compared with double.Equals, so NaN equals NaN here, unlike with the
        // == operator.
        return other != null && object.Equals(wh, other.wh) && iit.Equals(other.iit) && ij.Equals(other.ij) && object.Equals(bbh, other.bbh);
    }
}
