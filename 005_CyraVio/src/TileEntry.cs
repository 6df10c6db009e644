using System.Drawing;
using CyraVio;

/// <summary>
/// A tile the tile cache hands out: the image that covers it (its own or a parent zoom level's) and
/// the part of that image, 0 to 1 on both axes, that covers the tile. The cache sets that part as
/// Bounds; the map component reads it as TextureBounds.
/// </summary>
internal class TileEntry
{
    internal Bitmap Image;
    internal Bounds2D TextureBounds;

    internal Bounds2D Bounds
    {
        get { return TextureBounds; }
        set { TextureBounds = value; }
    }
}
