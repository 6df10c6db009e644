/*
 * Stores one point's color, state byte and position; IsActive reads the 0x80 primary bit, and
 * IsEnabled is the inverse of the hidden bit.
 */
using System.Drawing;

public struct SurfacePoint
{
    RgbColor color;

    StateFlags kind;

    Point3D tile_pos_d;

    public Point3D Position
    {
        get
        {
            return tile_pos_d;
        }
        set
        {
            tile_pos_d = value;
        }
    }

    public Color Color 
    {
        get
        {
            return color.ToColor();
        }
        set
        {
            color = new RgbColor(value);
        }
    }

    public bool IsActive
    {
        get { return kind.IsPrimary; }
    }

    public bool IsEnabled
    {
        get { return !kind.IsHidden; }
        // kind is a field, so this changes the stored flags in place rather than a copy.
        set { kind.IsHidden = !value; }
    }
}
