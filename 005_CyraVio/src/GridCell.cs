/// <summary>
/// One map tile: zoom level and tile column and row. A value type, so equal cells are one key in
/// the tile cache's dictionaries. Level, TileX and TileY are the names the region exporter uses.
/// </summary>
internal struct GridCell
{
    internal int Zoom;
    internal int X;
    internal int Y;

    internal int Level
    {
        get { return Zoom; }
        set { Zoom = value; }
    }

    internal int TileX
    {
        get { return X; }
        set { X = value; }
    }

    internal int TileY
    {
        get { return Y; }
        set { Y = value; }
    }
}
